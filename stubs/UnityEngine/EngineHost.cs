// Stand-in for the Unity player loop: scene loading with deferred Awake/Start, the frame order
// (Start, Update, coroutines, LateUpdate, destroys and level loads), the coroutine scheduler and
// SendMessage. The members under "host hooks" are not Unity API: they let the console host do
// the part the engine's own host does (build scenes, run frames, feed input).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static bool loading;
		internal static int frame;
		internal static double time;
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static string pendingLevel;
		static bool pendingAdditive;

		internal static void Print(string line)
		{
			Console.WriteLine(line);
		}

		internal static void RequestLoad(string name, bool additive)
		{
			Print("[level] load " + name + (additive ? " (additive)" : ""));
			pendingLevel = name;
			pendingAdditive = additive;
		}

		static void Load(string name, bool additive)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build))
			{
				Print("[error] level '" + name + "' is not in the build");
				return;
			}
			if (!additive)
			{
				foreach (GameObject go in objects)
					if (!go.transform.Root().gameObject.keepOnLoad) go.destroyed = true;
				objects.RemoveAll(go => go.destroyed);
				StopInactiveCoroutines();
			}
			loading = true;
			try { build(); }
			finally { loading = false; }
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null) AwakeTree(go);
		}

		internal static void AwakeTree(GameObject go)
		{
			if (loading || !go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour) Awake((MonoBehaviour)c);
			foreach (Transform child in go.transform.children.ToArray())
				AwakeTree(child.gameObject);
		}

		internal static void Awake(MonoBehaviour b)
		{
			if (b.awoken) return;
			b.awoken = true;
			// Only Awake is sent here; Unity sends OnEnable to each enabled script right after its
			// Awake.
			Call(b, "Awake");
		}

		static bool Live(MonoBehaviour b)
		{
			return b.enabled && b.go.activeInHierarchy;
		}

		static void Call(MonoBehaviour b, string name)
		{
			MethodInfo m = FindMessageMethod(b.GetType(), name);
			if (m != null && m.GetParameters().Length == 0) Invoke(b, m, new object[0]);
		}

		/// <summary>
		/// Calls a script method; an exception is printed and the frame goes on, as in Unity.
		/// </summary>
		static void Invoke(MonoBehaviour b, MethodInfo m, object[] args)
		{
			try
			{
				var routine = m.Invoke(b, args) as IEnumerator;
				if (routine != null) StartCoroutine(b, routine, null);
			}
			catch (TargetInvocationException e)
			{
				PrintException(e.InnerException, b.GetType().Name + "." + m.Name);
			}
		}

		static void PrintException(Exception e, string where)
		{
			Print("[exception] " + e.GetType().Name + ": " + e.Message + " (in " + where + ")");
		}

		/// <summary>
		/// A method by name, public or private, taking no argument or one, as SendMessage finds it.
		/// </summary>
		public static MethodInfo FindMessageMethod(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
			methods[key] = found;
			return found;
		}

		internal static void SendMessage(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
		{
			bool received = false;
			if (go.activeInHierarchy)
			{
				foreach (Component c in go.components.ToArray())
				{
					var b = c as MonoBehaviour;
					MethodInfo m = b == null ? null : FindMessageMethod(b.GetType(), name);
					if (m == null) continue;
					received = true;
					if (m.GetParameters().Length == 0)
						Invoke(b, m, new object[0]);
					else if (hasValue)
						Invoke(b, m, new[] { value });
					else
						Print("[error] failed to call function " + name + " of class " + b.GetType().Name + ": calling function " + name + " with no parameters but the function requires 1.");
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Print("SendMessage " + name + " has no receiver!");
		}

		/// <summary>
		/// Runs the body at once up to its first yield.
		/// </summary>
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			var c = new Coroutine { owner = owner, routine = routine, methodName = name };
			if (!owner.go.activeInHierarchy)
			{
				Print("[error] coroutine couldn't be started because '" + owner.name + "' is inactive");
				return c;
			}
			routines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			c.lastStepFrame = frame;
			try
			{
				if (!c.routine.MoveNext())
				{
					c.done = true;
					return;
				}
				c.waiting = c.routine.Current;
				var wait = c.waiting as WaitForSeconds;
				if (wait != null) c.resumeAt = time + wait.seconds;
			}
			catch (Exception e)
			{
				c.done = true;
				PrintException(e, c.owner.GetType().Name + " coroutine");
			}
		}

		internal static void StopInactiveCoroutines()
		{
			foreach (Coroutine c in routines)
				if (!c.owner.go.activeInHierarchy) c.done = true;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine c in routines.ToArray())
			{
				if (c.done || c.lastStepFrame == frame) continue;
				var www = c.waiting as WWW;
				// In this stub a yielded Coroutine, like any value other than WaitForSeconds or
				// WWW, resumes the routine on the next frame, unlike Unity, which waits until the
				// yielded Coroutine has finished.
				if (c.waiting is WaitForSeconds ? time >= c.resumeAt - 1e-6 : www == null || www.isDone)
					Step(c);
			}
			routines.RemoveAll(c => c.done);
		}

		static void DestroyTree(GameObject go)
		{
			go.destroyed = true;
			foreach (Transform child in go.transform.children.ToArray())
				DestroyTree(child.gameObject);
		}

		// ---- host hooks: not Unity API ----

		/// <summary>
		/// Starts afresh, as a newly started player: no objects, no coroutines, no input, time 0.
		/// </summary>
		public static void Reset()
		{
			objects.Clear();
			destroyQueue.Clear();
			routines.Clear();
			pendingLevel = null;
			frame = 0;
			time = 0;
			Time.timeScale = 1;
			Application.quitRequested = false;
			Input.EndFrame();
		}

		public static void RegisterScene(string name, Action build)
		{
			scenes[name] = build;
		}

		/// <summary>
		/// Loads a scene at once, as the player does with the first scene.
		/// </summary>
		public static void LoadScene(string name)
		{
			Load(name, false);
		}

		public static void RunFrame(float deltaTime)
		{
			frame++;
			Time.deltaTime = deltaTime * Time.timeScale;
			time += Time.deltaTime;
			MonoBehaviour[] behaviours = objects.Where(go => go.activeInHierarchy)
				.SelectMany(go => go.components.OfType<MonoBehaviour>()).ToArray();
			foreach (MonoBehaviour b in behaviours)
			{
				if (b.started || !Live(b)) continue;
				b.started = true;
				Call(b, "Start");
			}
			foreach (MonoBehaviour b in behaviours)
				if (b.started && Live(b)) Call(b, "Update");
			RunCoroutines();
			foreach (MonoBehaviour b in behaviours)
				if (b.started && Live(b)) Call(b, "LateUpdate");
			// Nothing in this loop sends OnDestroy, unlike Unity, which sends it to the scripts of
			// a destroyed object or a destroyed script.
			foreach (Object o in destroyQueue.ToArray())
			{
				var go = o as GameObject;
				if (go != null)
				{
					DestroyTree(go);
					go.transform.SetParentLocal(null);
				}
				else if (o is Component)
					((Component)o).go.components.Remove((Component)o);
			}
			destroyQueue.Clear();
			objects.RemoveAll(go => go.destroyed);
			StopInactiveCoroutines();
			Input.EndFrame();
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				Load(level, pendingAdditive);
			}
		}

		public static GameObject[] ActiveObjects()
		{
			return objects.Where(go => go.activeInHierarchy).ToArray();
		}

		/// <summary>
		/// A UI button press: the message goes to each active object that has the method. A text
		/// argument is read as the method's parameter type. Gives the number of receivers.
		/// </summary>
		public static int Press(string methodName, string argument)
		{
			int receivers = 0;
			foreach (GameObject go in ActiveObjects())
			{
				MethodInfo m = go.components.OfType<MonoBehaviour>().Select(b => FindMessageMethod(b.GetType(), methodName)).FirstOrDefault(x => x != null);
				if (m == null) continue;
				receivers++;
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0 || argument == null)
					go.SendMessage(methodName);
				else
					go.SendMessage(methodName, Convert.ChangeType(argument, ps[0].ParameterType, CultureInfo.InvariantCulture));
			}
			return receivers;
		}

		public static void ApplicationPause(bool paused)
		{
			foreach (GameObject go in ActiveObjects())
				go.SendMessage("OnApplicationPause", paused, SendMessageOptions.DontRequireReceiver);
		}

		public static void Touch(float x, float y)
		{
			Input.touches.Add(new Touch { phase = TouchPhase.Began, position = new Vector2(x, y) });
		}

		public static void PressKey(KeyCode key)
		{
			Input.keysDown.Add(key);
		}

		public static void SetPlatform(RuntimePlatform platform)
		{
			Application.platform = platform;
		}

		public static void SetDataPath(string path)
		{
			Application.persistentDataPath = path;
			PlayerPrefs.Load();
		}
	}
}
