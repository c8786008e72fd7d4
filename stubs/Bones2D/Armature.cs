// Stand-in for the Bones2D runtime: an armature whose slots are child objects with renderers,
// animated through a Unity Animator; changing a slot's sprite puts a new texture on its renderer.
using UnityEngine;

namespace Bones2D
{
	public class Armature : MonoBehaviour
	{
		public Animator animator;
		int _sortingOrder;

		public int sortingOrder
		{
			get { return _sortingOrder; }
			set { _sortingOrder = value; foreach (Renderer r in GetComponentsInChildren<Renderer>(true)) r.sortingOrder = value; }
		}

		// The renderer on the descendant named so (the whole subtree), or null.
		public Renderer GetAttachmentByName(string name) { return Find(transform, name); }

		public void ChangeSpriteFrame(string spriteFrameName, Texture texture, Material mat = null, bool useMaterialBlock = true)
		{
			SetTexture(spriteFrameName, texture);
		}

		public void ChangeSpriteMesh(string spriteMeshName, Texture texture, Material mat = null, bool useMaterialBlock = true)
		{
			SetTexture(spriteMeshName, texture);
		}

		void SetTexture(string name, Texture texture)
		{
			Renderer r = GetAttachmentByName(name);
			if (r) r.material.mainTexture = texture;
		}

		static Renderer Find(Transform t, string name)
		{
			for (int i = 0; i < t.childCount; i++)
			{
				Transform c = t.GetChild(i);
				Renderer r = c.name == name ? c.GetComponent<Renderer>() : null;
				if (r || (r = Find(c, name))) return r;
			}
			return null;
		}
	}

	// Marks a slot that shows a sprite frame (not a mesh).
	public class SpriteFrame : MonoBehaviour { }
}
