/*
 * Passes the inspector-set publisher ID, test device and refresh rate to
 * AdBannerObserver.Initialize once at startup.
 */
using System;
using UnityEngine;

[Serializable]
public class AdmobBanner : MonoBehaviour
{
	public string publisherId = "YOUR_ADMOB_PUBLISHER_ID";
	public float refreshRate = 60f;
	public string testDevice = "test_device_code_here";

	public virtual void Start()
	{
		AdBannerObserver.Initialize(publisherId, testDevice, refreshRate);
	}
}
