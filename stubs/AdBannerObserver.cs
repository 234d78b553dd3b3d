// Stand-in for the ad plug-in's banner: it asks for no ad anywhere; it keeps the request and
// reports it in one line, so that the player can show it.
using UnityEngine;

public class AdBannerObserver
{
	public static string request;

	public static void Initialize(string publisherId, string testDevice, float refreshRate)
	{
		request = "publisher " + publisherId + ", test device " + testDevice + ", refresh " + refreshRate + " s";
		Engine.Tell("ad banner requested: " + request);
	}
}
