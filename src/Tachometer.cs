/*
 * Forwards text and progress to a serialized LoadingText, and activation to the DownloadScreen on
 * the same GameObject. That component is fetched in Awake, so Activate needs it present.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class Tachometer: MonoBehaviour
{
	[SerializeField]
	private LoadingText loading;

	DownloadScreen download;
	
	void Awake()
	{
		this.download = GetComponent<DownloadScreen>();
	}

	public void SetText(string text)
	{
		this.loading.SetTexts(text);
	}

	public void SetLoadStatus(float status)
	{
		this.loading.SetLoadStatus(status);
	}

	public void Activate(string text, Func<float> chargeValueFunction)
	{
		this.download.Activate(text, chargeValueFunction);
	}
}
