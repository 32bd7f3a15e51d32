// Stand-in for the Google Analytics plug-in: tracking starts a client, and each hit prints one
// line instead of going to the analytics service.
using UnityEngine;

public class GoogleAnalytics
{
	public static GoogleAnalytics Client { get; private set; }

	public static void StartTracking()
	{
		Client = new GoogleAnalytics();
		EngineHost.Print("[analytics] tracking started");
	}

	public void SendScreenHit(string screenName)
	{
		EngineHost.Print("[analytics] screen hit " + screenName);
	}

	public void SendEventHit(string category, string action, string label, int value)
	{
		EngineHost.Print("[analytics] event hit " + category + "/" + action + "/" + label + " " + value);
	}
}
