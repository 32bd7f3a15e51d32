// Stand-in for the ad network's script on the admob object: it receives the game's messages and
// prints what a player would see. No ad is fetched or shown.
using UnityEngine;

public class AdsStandIn : MonoBehaviour
{
	public void Init() { EngineHost.Print("[ads] initialised"); }
	public void RequestInterstitial() { EngineHost.Print("[ads] interstitial requested"); }
	public void ShowInterstitial() { EngineHost.Print("[ads] interstitial shown"); }
	public void CreateBanner() { EngineHost.Print("[ads] banner shown"); }
	public void DestroyBanner() { EngineHost.Print("[ads] banner removed"); }
}
