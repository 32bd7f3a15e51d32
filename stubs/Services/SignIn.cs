// Stand-in for the social sign-in service's script on the menu object. Nobody is signed in.
using UnityEngine;

public class SignInStandIn : MonoBehaviour
{
	public void CallFBInit() { EngineHost.Print("[sign-in] initialised, not signed in"); }
	public void SetExcludeIds(string ids) { EngineHost.Print("[sign-in] friends left out of invites: " + ids); }
}
