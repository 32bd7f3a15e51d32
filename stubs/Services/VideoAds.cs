// Stand-in for the video-ad service's script on the menu object. No video is fetched or shown.
using UnityEngine;

public class VideoAdsStandIn : MonoBehaviour
{
	public void InitVungle() { EngineHost.Print("[video ads] initialised"); }
}
