// Stand-in for the Android native dialog and rate-us pop-up plug-in: a pop-up prints its title
// and text, and the host's answer command closes the newest open one with a result, dispatched
// as the "complete" event with the result boxed in CEvent.data.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum AndroidDialogResult { YES, NO, RATED, REMIND, DECLINED }

public class CEvent
{
	public object dispatcher;
	public object data;
}

public class EventDispatcher
{
	readonly List<KeyValuePair<string, Action<CEvent>>> listeners = new List<KeyValuePair<string, Action<CEvent>>>();

	public void addEventListener(string eventName, Action<CEvent> handler)
	{
		listeners.Add(new KeyValuePair<string, Action<CEvent>>(eventName, handler));
	}

	public void removeEventListener(string eventName, Action<CEvent> handler)
	{
		listeners.Remove(new KeyValuePair<string, Action<CEvent>>(eventName, handler));
	}

	protected void dispatch(string eventName, object data)
	{
		foreach (var l in listeners.ToArray())
			if (l.Key == eventName) l.Value(new CEvent { dispatcher = this, data = data });
	}
}

public abstract class AndroidPopUp : EventDispatcher
{
	static readonly List<AndroidPopUp> open = new List<AndroidPopUp>();

	protected void Show(string title, string message, string answers)
	{
		open.Add(this);
		EngineHost.Print("[dialog] " + title + ": " + message + " (" + answers + ")");
	}

	protected virtual void OnAnswer(AndroidDialogResult result) { }

	/// <summary>
	/// Host hook: answers the newest open pop-up; false when none is open.
	/// </summary>
	public static bool Answer(AndroidDialogResult result)
	{
		if (open.Count == 0) return false;
		AndroidPopUp popUp = open[open.Count - 1];
		open.Remove(popUp);
		popUp.OnAnswer(result);
		popUp.dispatch("complete", result);
		return true;
	}
}

public class AndroidDialog : AndroidPopUp
{
	public static AndroidDialog Create(string title, string message)
	{
		var dialog = new AndroidDialog();
		dialog.Show(title, message, "YES or NO");
		return dialog;
	}
}

/// <summary>
/// Rating opens the store page the pop-up was given.
/// </summary>
public class AndroidRateUsPopUp : AndroidPopUp
{
	string url;

	public static AndroidRateUsPopUp Create(string title, string message, string url)
	{
		var popUp = new AndroidRateUsPopUp { url = url };
		popUp.Show(title, message, "RATED, REMIND or DECLINED");
		return popUp;
	}

	protected override void OnAnswer(AndroidDialogResult result)
	{
		if (result == AndroidDialogResult.RATED) Application.OpenURL(url);
	}
}
