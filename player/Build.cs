using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Helpers that make scene and prefab objects as a scene file would hold them: an object at a place in the
/// hierarchy with its components, UI rectangles with images, buttons wired to handlers.
/// </summary>
public static class Build
{
	public static GameObject Go(string name, Transform parent, params Type[] components)
	{
		GameObject go = new GameObject(name, components);
		go.transform.SetParent(parent, false);
		return go;
	}

	public static T Add<T>(string name, Transform parent) where T : Component
	{
		return Go(name, parent, typeof(T)).GetComponent<T>();
	}

	public static Camera Camera()
	{
		GameObject go = new GameObject("Main Camera", typeof(Camera));
		go.transform.localPosition = new Vector3(0, 0, -10);
		return go.GetComponent<Camera>();
	}

	/// <summary>A screen-space canvas: 1 canvas pixel = 0.01 world units, so canvas pixels are screen pixels.</summary>
	public static RectTransform Canvas(string name, int sortingOrder = 0)
	{
		GameObject go = new GameObject(name, typeof(RectTransform), typeof(Canvas));
		go.transform.localScale = new Vector3(0.01f, 0.01f, 1);
		go.GetComponent<Canvas>().sortingOrder = sortingOrder;
		((RectTransform)go.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
		return (RectTransform)go.transform;
	}

	/// <summary>A UI rectangle; with a sprite path (or "" for none) it gets an Image that takes no taps.</summary>
	public static RectTransform Rect(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100, string sprite = null)
	{
		RectTransform rt = (RectTransform)Go(name, parent, typeof(RectTransform)).transform;
		if (sprite != null)
		{
			Image image = rt.gameObject.AddComponent<Image>();
			image.sprite = sprite == "" ? null : Sprite(sprite);
			image.raycastTarget = false;
		}
		rt.anchoredPosition = new Vector2(x, y);
		rt.sizeDelta = new Vector2(w, h);
		return rt;
	}

	/// <summary>A tappable image wired to a handler.</summary>
	public static RectTransform Button(string name, Transform parent, float x, float y, float w, float h, string sprite, UnityAction onClick)
	{
		RectTransform rt = Rect(name, parent, x, y, w, h, sprite);
		rt.GetComponent<Image>().raycastTarget = true;
		rt.gameObject.AddComponent<Button>().onClick.AddListener(onClick);
		return rt;
	}

	public static Image Image(RectTransform rt) { return rt.GetComponent<Image>(); }

	public static Sprite Sprite(string path) { return Resources.Load<Sprite>(path); }

	public static AudioClip Clip(string path) { return Resources.Load<AudioClip>(path); }

	/// <summary>A world object with a sprite.</summary>
	public static SpriteRenderer SpriteAt(string name, Transform parent, float x, float y, string sprite)
	{
		SpriteRenderer sr = Add<SpriteRenderer>(name, parent);
		sr.transform.localPosition = new Vector3(x, y, 0);
		sr.sprite = sprite == null ? null : Sprite(sprite);
		return sr;
	}
}
