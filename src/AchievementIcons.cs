/*
 * Serializable set of sprite references filled in the Unity Inspector; the alert manager picks one
 * per character, race speed or track achievement.
 */
using System;
using UnityEngine;

[Serializable]
public class AchievementIcons
{
    public Sprite BabooIcon;
    public Sprite IonIcon;
    public Sprite PitaIcon;
    public Sprite MigoIcon;
    public Sprite kw150Icon;
    public Sprite kw200Icon;
    public Sprite AlpineRacingIcon;
    public Sprite DownTheHillcon;
    public Sprite NightFoothillsIcon;
    public Sprite CoastCityRacingIcon;
    public Sprite NeonHighwayIcon;
    public Sprite BabooNightlifeIcon;
}
