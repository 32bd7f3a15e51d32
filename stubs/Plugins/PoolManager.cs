// Stand-in for the PathologicalGames object pool plug-in: a SpawnPool component in the scene
// registers under its poolName; Spawn reuses a despawned copy of the prefab or makes a new one.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManager
	{
		public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
	}

	public class SpawnPool : MonoBehaviour
	{
		public string poolName = "";
		readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();
		readonly List<Transform> despawned = new List<Transform>();
		int made;

		public void Awake()
		{
			PoolManager.Pools[poolName] = this;
		}

		/// <summary>
		/// A new copy gets a unique name; the instance is placed and activated before it is sent
		/// OnSpawned.
		/// </summary>
		public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
		{
			Transform instance = despawned.Find(t => prefabOf[t] == prefab);
			if (instance != null)
				despawned.Remove(instance);
			else
			{
				instance = ((GameObject)Object.Instantiate(prefab.gameObject)).transform;
				instance.name = prefab.name + (++made).ToString("000");
				prefabOf[instance] = prefab;
			}
			instance.position = pos;
			instance.gameObject.SetActive(true);
			instance.gameObject.SendMessage("OnSpawned", null, SendMessageOptions.DontRequireReceiver);
			return instance;
		}

		/// <summary>
		/// OnDespawned is sent at once, then the instance is deactivated.
		/// </summary>
		public void Despawn(Transform instance)
		{
			instance.gameObject.SendMessage("OnDespawned", null, SendMessageOptions.DontRequireReceiver);
			instance.gameObject.SetActive(false);
			if (prefabOf.ContainsKey(instance) && !despawned.Contains(instance))
				despawned.Add(instance);
		}
	}
}
