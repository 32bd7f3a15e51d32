// Stand-in for the 2D Toolkit (tk2d) text mesh, sprite and scrollable area: they hold what the
// scripts set, and a sprite prints the sprite it shows.
using System;
using System.Linq;
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
}

/// <summary>
/// collection holds the sprite names of the sprite's collection; a sprite id is an index in it.
/// </summary>
public class tk2dSprite : MonoBehaviour
{
	public string[] collection = new string[0];
	int id;

	public int spriteId
	{
		get { return id; }
		set { id = value; EngineHost.Print("[sprite] " + name + " shows " + (id >= 0 && id < collection.Length ? collection[id] : id.ToString())); }
	}

	public int GetSpriteIdByName(string name)
	{
		return Array.IndexOf(collection, name);
	}
}

/// <summary>
/// The content length is the height the active entries of contentContainer span.
/// </summary>
public class tk2dUIScrollableArea : MonoBehaviour
{
	public GameObject contentContainer;
	public float ContentLength;

	public void CalculateContentLength()
	{
		float[] ys = contentContainer.transform.children.Where(t => t.gameObject.activeInHierarchy)
			.Select(t => t.localPosition.y).ToArray();
		ContentLength = ys.Length == 0 ? 0 : ys.Max() - ys.Min();
	}
}
