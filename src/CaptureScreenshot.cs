/*
 * Saves a screenshot as a PNG named after the current local date and time, and logs the path.
 */
using System;
using UnityEngine;

public class CaptureScreenshot : MonoBehaviour
{
    [ContextMenu("Capture")]
	public void Capture()
    {
		string screenshotPath = $"N:/Helium/Screenshots/{DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss")}.png";
		Debug.Log(screenshotPath);
		ScreenCapture.CaptureScreenshot(screenshotPath);
	}
}
