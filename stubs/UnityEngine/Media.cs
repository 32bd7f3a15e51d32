// Stand-in for Unity's sound, animation, rendering, web and saved-preference services. Nothing is
// heard or drawn: each played sound and animation prints one line. WWW does a real HTTP GET, and
// PlayerPrefs keeps its values in a file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;

namespace UnityEngine
{
	public class AudioClip : Object
	{
	}

	/// <summary>
	/// Enabling a source that holds a clip plays it, as a source set to play on awake does.
	/// </summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1;

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			EngineHost.Print("[sound] " + (clip == null ? "(no clip)" : clip.name) + (pitch != 1 ? " at pitch " + pitch.ToString("0.00") : ""));
		}

		protected override void OnEnabledChanged()
		{
			if (enabled && clip != null && gameObject.activeInHierarchy)
				EngineHost.Print("[sound] " + clip.name);
		}
	}

	public class Animation : Behaviour
	{
		string Who { get { return (transform.parent != null ? transform.parent.name + "/" : "") + name; } }

		public void Play() { EngineHost.Print("[animation] " + Who + " plays"); }
		public void Play(string animation) { EngineHost.Print("[animation] " + Who + " plays " + animation); }
		public void PlayQueued(string animation) { EngineHost.Print("[animation] " + Who + " queues " + animation); }
	}

	public class Texture : Object
	{
		public int width, height;
	}

	/// <summary>
	/// LoadImage reads the size of a PNG image; pixels are not kept.
	/// </summary>
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }

		public bool LoadImage(byte[] data)
		{
			byte[] signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
			if (data.Length < 24 || !data.Take(8).SequenceEqual(signature)) return false;
			width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			return true;
		}
	}

	public class Material
	{
		public Texture mainTexture;
	}

	public class Renderer : Component
	{
		public Material material = new Material();
	}

	/// <summary>
	/// The request is made when the object is made, so it is done by the time a coroutine waits on
	/// it. A failed connection or an HTTP error status sets error.
	/// </summary>
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		public string text = "";
		public string error;
		public bool isDone { get { return true; } }

		public WWW(string url)
		{
			try
			{
				using (HttpResponseMessage response = client.Send(new HttpRequestMessage(HttpMethod.Get, url)))
				{
					text = new StreamReader(response.Content.ReadAsStream()).ReadToEnd();
					if (!response.IsSuccessStatusCode)
						error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				error = e.Message;
			}
		}

		public static string EscapeURL(string s)
		{
			return WebUtility.UrlEncode(s);
		}
	}

	/// <summary>
	/// Values live in memory and are written to prefs.txt under persistentDataPath on Save.
	/// </summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, string> values = new Dictionary<string, string>();

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs.txt"); } }

		internal static void Load()
		{
			values.Clear();
			if (!File.Exists(FilePath)) return;
			foreach (string line in File.ReadAllLines(FilePath))
			{
				int tab = line.IndexOf('\t');
				if (tab > 0) values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
			}
		}

		public static int GetInt(string key, int defaultValue)
		{
			string s;
			int i;
			return values.TryGetValue(key, out s) && int.TryParse(s, out i) ? i : defaultValue;
		}

		public static string GetString(string key, string defaultValue)
		{
			string s;
			return values.TryGetValue(key, out s) ? s : defaultValue;
		}

		public static void SetInt(string key, int value) { values[key] = value.ToString(); }
		public static void SetString(string key, string value) { values[key] = value; }

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	/// <summary>
	/// Imported by initScene; nothing in it is called.
	/// </summary>
	public interface ISocialPlatform
	{
	}
}
