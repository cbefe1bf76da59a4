/*
 * Holds the text, image and icon objects that make up one level selection button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class LevelSelectionButtonData : MonoBehaviour
{
	public Text boldNamePart;

	public Text italicNamePart;

	public Image trackImage;

	public GameObject stars;

	public GameObject timetrialClock;

	public GameObject pointsIcon;

	public Text bestTimeText;
}
