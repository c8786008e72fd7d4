// Stand-in for Unity UI (UnityEngine.UI): Graphic, Image and Button. A graphic's screen area is its
// RectTransform's size around its position; taps reach it through the input driver's raycast.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color { get; set; } = Color.white;
		public bool raycastTarget { get; set; } = true;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
	}

	public class Image : Graphic
	{
		public Sprite sprite { get; set; }
		public float fillAmount { get; set; } = 1f;

		public void SetNativeSize()
		{
			if (sprite != null)
			{
				rectTransform.sizeDelta = sprite.rect.size;
			}
		}
	}

	public class Button : Behaviour, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent { }

		public bool interactable { get; set; } = true;
		public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

		public void OnPointerClick(PointerEventData eventData)
		{
			if (interactable && isActiveAndEnabled)
			{
				onClick.Invoke();
			}
		}
	}
}
