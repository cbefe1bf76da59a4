/*
 * Initializes DOTween and makes new tweens ignore Time.timeScale by default.
 */
using UnityEngine;
using DG.Tweening;

public class DOTweenSetup : MonoBehaviour
{
    private void Awake()
    {
        DOTween.Init();
        DOTween.defaultTimeScaleIndependent = true;
    }
}
