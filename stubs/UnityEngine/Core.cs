// Stand-in for Unity's value types and static services that the scripts call: vectors, random
// numbers, time, input, physics raycasts against sphere colliders, the camera's screen rays and
// Application. Only the members that the scripts and the host call.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
	}

	public struct Quaternion
	{
		public static Quaternion identity { get { return new Quaternion(); } }
	}

	public static class Mathf
	{
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
	}

	public static class Random
	{
		static System.Random generator = new System.Random();

		public static int seed { set { generator = new System.Random(value); } }

		/// <summary>
		/// The int form excludes max; the float form may give max.
		/// </summary>
		public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)generator.NextDouble() * (max - min); }
	}

	public static class Time
	{
		public static float timeScale = 1;
		public static float deltaTime { get; internal set; }
	}

	public static class Debug
	{
		public static void Log(object message) { EngineHost.Print("[log] " + message); }
	}

	/// <summary>
	/// Waits in scaled time, so a time scale of 0 holds it.
	/// </summary>
	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction * (1 / direction.magnitude); }
	}

	public struct RaycastHit
	{
		public Transform transform;
		public float distance;
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
	}

	/// <summary>
	/// The collider the host puts on tappable objects; it does not scale with the transform.
	/// </summary>
	public class SphereCollider : Component
	{
		public float radius = 0.5f;
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			List<RaycastHit> hits = Cast(ray, distance, layerMask);
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
			return hits.Count > 0;
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance)
		{
			return Cast(new Ray(origin, direction), distance, ~4).ToArray();
		}

		/// <summary>
		/// Active sphere colliders on the mask's layers that the ray enters within the distance; a
		/// collider the ray starts inside is not hit, as in Unity.
		/// </summary>
		static List<RaycastHit> Cast(Ray ray, float distance, int layerMask)
		{
			var hits = new List<RaycastHit>();
			foreach (GameObject go in EngineHost.ActiveObjects())
			{
				var col = go.GetComponent<SphereCollider>();
				if (col == null || (layerMask & (1 << go.layer)) == 0) continue;
				Vector3 toCentre = go.transform.position - ray.origin;
				float along = Vector3.Dot(toCentre, ray.direction);
				float square = col.radius * col.radius - (Vector3.Dot(toCentre, toCentre) - along * along);
				if (square < 0) continue;
				float enter = along - (float)Math.Sqrt(square);
				if (enter >= 0 && enter <= distance)
					hits.Add(new RaycastHit { transform = go.transform, distance = enter });
			}
			return hits;
		}
	}

	/// <summary>
	/// One screen pixel is one world unit; the screen's centre looks down the camera's z axis.
	/// </summary>
	public class Camera : Behaviour
	{
		public int pixelWidth = 1024;
		public int pixelHeight = 768;

		public static Camera main
		{
			get
			{
				GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
				return go == null ? null : go.GetComponent<Camera>();
			}
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 p = transform.position;
			return new Ray(new Vector3(p.x + position.x - pixelWidth / 2f, p.y + position.y - pixelHeight / 2f, p.z), new Vector3(0, 0, 1));
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return new Vector3(position.x - transform.position.x + pixelWidth / 2f, position.y - transform.position.y + pixelHeight / 2f, position.z);
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { None, Escape }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}

	/// <summary>
	/// Holds the touches and keys of the current frame, set by the host; a touch that begins also
	/// counts as the mouse button going down there.
	/// </summary>
	public static class Input
	{
		internal static readonly List<Touch> touches = new List<Touch>();
		internal static readonly List<KeyCode> keysDown = new List<KeyCode>();

		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return button == 0 && touches.Count > 0; }
		public static Vector3 mousePosition { get { return touches.Count > 0 ? (Vector3)touches[0].position : Vector3.zero; } }

		internal static void EndFrame()
		{
			touches.Clear();
			keysDown.Clear();
		}
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

	public static class Application
	{
		public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.Android;
		public static string persistentDataPath { get; internal set; } = ".";
		public static int targetFrameRate;

		public static void LoadLevel(string name) { EngineHost.RequestLoad(name, false); }
		public static void LoadLevelAdditive(string name) { EngineHost.RequestLoad(name, true); }
		public static void OpenURL(string url) { EngineHost.Print("[url] open " + url); }

		public static void Quit()
		{
			quitRequested = true;
			EngineHost.Print("[quit] the application quits");
			PlayerPrefs.Save();
		}

		/// <summary>
		/// Host hook, not Unity API: set once Quit is called.
		/// </summary>
		public static bool quitRequested { get; internal set; }
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return Environment.MachineName.ToLowerInvariant() + "-device"; } }
	}
}
