using UnityEngine;

/// <summary>
/// Small builders for the scenes: Unity would load them from scene files; here each object is
/// made in code with a name, a tag, a parent and the components the scripts reach. Art and sound
/// are blank placeholders: named clips, empty objects.
/// </summary>
static class SceneKit
{
	public const int TapLayer = 8;

	public static GameObject Obj(string name, Transform parent = null, string tag = null, bool active = true, float x = 0, float y = 0)
	{
		var go = new GameObject(name);
		if (tag != null) go.tag = tag;
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, 0);
		go.SetActive(active);
		return go;
	}

	public static GameObject Animated(string name, Transform parent = null, bool active = true, float x = 0, float y = 0)
	{
		GameObject go = Obj(name, parent, null, active, x, y);
		go.AddComponent<Animation>();
		return go;
	}

	public static tk2dTextMesh Text(string name, string text, Transform parent = null, bool active = true, float x = 0, float y = 0)
	{
		tk2dTextMesh mesh = Obj(name, parent, null, active, x, y).AddComponent<tk2dTextMesh>();
		mesh.text = text;
		return mesh;
	}

	public static AudioClip Clip(string name)
	{
		return new AudioClip { name = name };
	}

	public static AudioClip[] Clips(params string[] names)
	{
		return System.Array.ConvertAll(names, Clip);
	}

	/// <summary>
	/// Makes an object tappable: a sphere collider of the given diameter on the layer the game's
	/// ray mask takes.
	/// </summary>
	public static void Tappable(GameObject go, float size)
	{
		go.layer = TapLayer;
		go.AddComponent<SphereCollider>().radius = size / 2;
	}

	public static void Camera()
	{
		Obj("Main Camera", null, "MainCamera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -100);
	}

	public static PathologicalGames.SpawnPool Pool(string name)
	{
		PathologicalGames.SpawnPool pool = Obj(name).AddComponent<PathologicalGames.SpawnPool>();
		pool.poolName = name;
		return pool;
	}

	/// <summary>
	/// Prefabs live under an inactive parent, so the scene neither finds nor updates them.
	/// </summary>
	public static Transform PrefabFolder()
	{
		return Obj("prefabs", null, null, false).transform;
	}

	/// <summary>
	/// The parts of a pearl below its animated target: the face, and the particles and diamond
	/// face that diamond mode switches on.
	/// </summary>
	public static void PearlParts(TargetScript pearl, GameObject target)
	{
		pearl.target = target;
		pearl.face = Animated("face", target.transform);
		pearl.particles = Obj("particles", target.transform, null, false);
		pearl.diamondFace = Obj("diamondFace", target.transform, null, false);
	}

	public static GameObject Effect(string name, Transform prefabs)
	{
		GameObject go = Obj(name, prefabs);
		go.AddComponent<DespawnParticleScript>();
		return go;
	}
}
