// Stand-in for UnityEngine.UI.ScrollRect: a drag moves the content along the allowed axes; no inertia or clamping.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		[SerializeField] RectTransform m_Content;
		[SerializeField] bool m_Horizontal = true;
		[SerializeField] bool m_Vertical = true;

		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
		public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
		public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
		public Vector2 velocity { get; set; }

		public virtual void OnBeginDrag(PointerEventData eventData) { velocity = Vector2.zero; }

		public virtual void OnDrag(PointerEventData eventData)
		{
			if (m_Content == null || !IsActive())
				return;
			Vector2 delta = new Vector2(m_Horizontal ? eventData.delta.x : 0f, m_Vertical ? eventData.delta.y : 0f);
			m_Content.anchoredPosition += delta;
			if (Time.unscaledDeltaTime > 0f)
				velocity = delta / Time.unscaledDeltaTime;
		}

		public virtual void OnEndDrag(PointerEventData eventData) { }
	}
}
