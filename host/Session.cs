using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Does the engine host's part: starts the server stand-in (or points the game at a closed
/// loopback port when offline), registers the scene builders, loads the first scene and turns
/// typed commands into touches, key presses, button presses and dialog answers, running frames
/// of 1/60 s.
/// </summary>
public class Session : IDisposable
{
	public const float FrameTime = 1 / 60f;
	public readonly GameServerStandIn Server;

	public Session(RuntimePlatform platform = RuntimePlatform.Android, string dataPath = null, bool offline = false, string newestGame = null)
	{
		EngineHost.Reset();
		EngineHost.SetPlatform(platform);
		EngineHost.SetDataPath(dataPath ?? Path.Combine(Directory.GetCurrentDirectory(), "playerdata"));
		string baseUrl;
		if (offline)
			baseUrl = "http://127.0.0.1:" + GameServerStandIn.FreePort() + "/";
		else
		{
			Server = new GameServerStandIn(newestGame, Path.Combine(Application.persistentDataPath, "server.txt"));
			baseUrl = Server.Start();
		}
		MenuScene.MainUrl = baseUrl + "main.php?";
		OtherScenes.LatestGameUrl = baseUrl + "latestgame.php";
		EngineHost.RegisterScene("splashScene", OtherScenes.BuildSplash);
		EngineHost.RegisterScene("menuScene", MenuScene.Build);
		EngineHost.RegisterScene("gameScene", GameScene.Build);
		EngineHost.RegisterScene("tutorialScene", OtherScenes.BuildTutorial);
	}

	/// <summary>
	/// With no scene named, loads the splash scene and fires the logo animation's event;
	/// otherwise loads that scene, with the splash scene's persistent analytics object.
	/// </summary>
	public void Start(string scene = null)
	{
		if (scene != null)
		{
			OtherScenes.BuildAnalytics();
			EngineHost.LoadScene(scene);
			return;
		}
		EngineHost.LoadScene("splashScene");
		Frames(1);
		GameObject.Find("logo").SendMessage("ActivateOtherGO");
	}

	public void Frames(int count)
	{
		for (int i = 0; i < count && !Application.quitRequested; i++)
			EngineHost.RunFrame(FrameTime);
	}

	public void Wait(float seconds)
	{
		Frames((int)Math.Round(seconds / FrameTime));
	}

	/// <summary>
	/// Runs one typed command; false once the session should end.
	/// </summary>
	public bool Execute(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return true;
		switch (words[0])
		{
			case "tap":
				EngineHost.Touch(Number(words[1]), Number(words[2]));
				Frames(1);
				break;
			case "back":
				EngineHost.PressKey(KeyCode.Escape);
				Frames(1);
				break;
			case "press":
				if (EngineHost.Press(words[1], words.Length > 2 ? string.Join(" ", words, 2, words.Length - 2) : null) == 0)
					Console.WriteLine("nothing active answers " + words[1]);
				Frames(1);
				break;
			case "answer":
				if (!AndroidPopUp.Answer((AndroidDialogResult)Enum.Parse(typeof(AndroidDialogResult), words[1], true)))
					Console.WriteLine("no dialog is open");
				Frames(1);
				break;
			case "apppause":
				EngineHost.ApplicationPause(words[1] == "on");
				Frames(1);
				break;
			case "wait":
				Wait(Number(words[1]));
				break;
			case "show":
				Show();
				break;
			case "quit":
				return false;
			default:
				Console.WriteLine("commands: tap X Y, back, press METHOD [ARG], answer RESULT, apppause on|off, wait SECONDS, show, quit");
				break;
		}
		return !Application.quitRequested;
	}

	static float Number(string word)
	{
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Lists each active tappable object with the screen point to tap (a lit pearl marked
	/// shining), each active text, and on one line the names of the other active objects, leaving
	/// out the camera and the parts of tappable objects.
	/// </summary>
	public static void Show()
	{
		Camera camera = Camera.main;
		var others = new System.Collections.Generic.List<string>();
		foreach (GameObject go in EngineHost.ActiveObjects())
		{
			var mesh = go.GetComponent<tk2dTextMesh>();
			if (go.GetComponent<SphereCollider>() != null && camera != null)
			{
				Vector3 p = camera.WorldToScreenPoint(go.transform.position);
				var pearl = go.GetComponent<TargetScript>();
				Console.WriteLine("tap " + Math.Round(p.x) + " " + Math.Round(p.y) + "  " + go.name + " (" + go.tag + ")" + (pearl != null && pearl.shining ? " shining" : ""));
			}
			else if (mesh == null && go.GetComponent<Camera>() == null && !UnderTappable(go.transform))
				others.Add(go.name);
			if (mesh != null)
				Console.WriteLine("text " + go.name + ": " + mesh.text.Replace("\n", "\\n"));
		}
		Console.WriteLine("on: " + string.Join(" ", others));
	}

	static bool UnderTappable(Transform t)
	{
		for (Transform p = t.parent; p != null; p = p.parent)
			if (p.GetComponent<SphereCollider>() != null) return true;
		return false;
	}

	public void Dispose()
	{
		if (Server != null) Server.Stop();
	}
}
