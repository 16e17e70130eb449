/*
 * Creates and configures GameObjects for the rest of the scene-building code. make is the base
 * call that every other builder goes through: it names the object, sets its layer and, when a
 * parent is given, resets the local transform. at, sprite, text and button each add one layer of
 * setup on top of it. set assigns a field through reflection when the field can't be reached
 * directly.
 */
using System.Reflection;
using UnityEngine;

static class Build
{
	/// <summary>
	/// With a parent, localPosition, localRotation and localScale are reset so the child starts at
	/// the parent's origin with unit scale. Without a parent, the new object keeps Unity's default
	/// world transform.
	/// </summary>
	public static GameObject make(string name, Transform parent = null, int layer = 0)
	{
		GameObject go = new GameObject(name);
		go.layer = layer;
		if (parent != null)
		{
			go.transform.parent = parent;
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = Vector3.one;
		}
		return go;
	}

	/// <summary>
	/// The layer is taken from the parent, or 0 when the parent is null. Only localPosition is
	/// overwritten afterwards, and z defaults to 0.
	/// </summary>
	public static GameObject at(string name, Transform parent, float x, float y, float z = 0f)
	{
		GameObject go = make(name, parent, parent != null ? parent.gameObject.layer : 0);
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	/// <summary>
	/// w and h go into localScale, so they multiply the sprite's own size. The sprite is cut from a
	/// new 1x1 texture with its pivot at the centre.
	/// </summary>
	public static GameObject sprite(string name, Transform parent, float w, float h, int layer = 0)
	{
		GameObject go = make(name, parent, layer);
		go.transform.localScale = new Vector3(w, h, 1f);
		SpriteRenderer r = go.AddComponent<SpriteRenderer>();
		r.sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f));
		r.material = new Material(Shader.Find("Sprites/Default"));
		return go;
	}

	public static GameObject text(string name, Transform parent, string text, int layer = 0)
	{
		GameObject go = make(name, parent, layer);
		go.AddComponent<MeshRenderer>().material = new Material(Shader.Find("GUI/Text Shader"));
		go.AddComponent<TextMesh>().text = text;
		return go;
	}

	/// <summary>
	/// Adding the BoxCollider2D lets 2D physics queries hit the sprite.
	/// </summary>
	public static GameObject button(string name, Transform parent, float w, float h, int layer)
	{
		GameObject go = sprite(name, parent, w, h, layer);
		go.AddComponent<BoxCollider2D>();
		return go;
	}

	/// <summary>
	/// Searches public and non-public instance fields on the runtime type. If no field has that
	/// exact name, GetField returns null and the SetValue call throws.
	/// </summary>
	public static void set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}
}
