// Stand-in for the UI PageView plug-in: a shelf whose content scrolls by whole pages of pageWidth.
using DG.Tweening;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class PageView : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public RectTransform content;
		public float pageWidth;
		public int pageCount = 1;
		public int currentPage;

		public void GotoPage(int page, bool animated)
		{
			currentPage = Mathf.Clamp(page, 0, pageCount - 1);
			float x = -currentPage * pageWidth;
			content.DOKill();
			if (animated) content.DOAnchorPosX(x, 0.3f);
			else content.anchoredPosition = new Vector2(x, content.anchoredPosition.y);
		}

		public void OnBeginDrag(PointerEventData eventData) { content.DOKill(); }

		public void OnDrag(PointerEventData eventData)
		{
			content.anchoredPosition = content.anchoredPosition + new Vector2(eventData.delta.x, 0);
		}

		// A move of more than 50 px from the page turns one page that way; less snaps back.
		public void OnEndDrag(PointerEventData eventData)
		{
			float moved = content.anchoredPosition.x + currentPage * pageWidth;
			GotoPage(moved < -50 ? currentPage + 1 : moved > 50 ? currentPage - 1 : currentPage, true);
		}
	}
}
