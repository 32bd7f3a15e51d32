using System;
using System.IO;
using System.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the host's session on a fresh data folder with the engine's output captured, and drives
/// it as a player would: frames, taps on what the scene shows, presses.
/// </summary>
public abstract class HostTest : IDisposable
{
	readonly StringWriter output = new StringWriter();
	readonly TextWriter console = Console.Out;
	protected readonly string data = Path.Combine(Path.GetTempPath(), "pearl-test-" + Guid.NewGuid().ToString("N"));
	protected Session session;

	protected HostTest()
	{
		Console.SetOut(output);
	}

	protected string Output { get { return output.ToString(); } }

	/// <summary>
	/// A session whose prefs can be set before Start; Random is seeded so every run draws alike.
	/// </summary>
	protected Session New(bool offline = true, RuntimePlatform platform = RuntimePlatform.Android, string newestGame = null)
	{
		session = new Session(platform, data, offline, newestGame);
		UnityEngine.Random.seed = 7;
		return session;
	}

	protected void Open(string scene)
	{
		New().Start(scene);
	}

	protected static T Find<T>() where T : Component
	{
		return FindAll<T>().FirstOrDefault();
	}

	protected static T[] FindAll<T>() where T : Component
	{
		return EngineHost.ActiveObjects().Select(go => go.GetComponent<T>()).Where(c => c != null).ToArray();
	}

	protected void Tap(Component target)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(target.transform.position);
		session.Execute(FormattableString.Invariant($"tap {p.x} {p.y}"));
	}

	protected int Count(string line)
	{
		return Output.Split('\n').Count(l => l.TrimEnd() == line);
	}

	public void Dispose()
	{
		Console.SetOut(console);
		session.Dispose();
		if (Directory.Exists(data)) Directory.Delete(data, true);
	}
}
