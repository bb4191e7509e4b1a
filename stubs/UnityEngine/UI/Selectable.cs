// Stand-in for UnityEngine.UI.Selectable: interactable state, selection through the EventSystem,
// and the Animation transition's triggers.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour, ISelectHandler, IDeselectHandler
	{
		public enum Transition { None, ColorTint, SpriteSwap, Animation }

		protected enum SelectionState { Normal, Highlighted, Pressed, Disabled }

		[SerializeField] Transition m_Transition = Transition.ColorTint;
		[SerializeField] AnimationTriggers m_AnimationTriggers = new AnimationTriggers();
		[SerializeField] bool m_Interactable = true;
		bool m_hasSelection;

		public Transition transition { get { return m_Transition; } set { m_Transition = value; } }
		public AnimationTriggers animationTriggers { get { return m_AnimationTriggers; } set { m_AnimationTriggers = value; } }
		public Animator animator { get { return GetComponent<Animator>(); } }

		public bool interactable
		{
			get { return m_Interactable; }
			set
			{
				if (m_Interactable == value)
					return;
				m_Interactable = value;
				if (!m_Interactable && m_hasSelection)
					EventSystem.current.SetSelectedGameObject(null);
				if (isActiveAndEnabled)
					DoStateTransition(currentSelectionState, false);
			}
		}

		protected SelectionState currentSelectionState
		{
			get
			{
				if (!IsInteractable())
					return SelectionState.Disabled;
				return m_hasSelection ? SelectionState.Highlighted : SelectionState.Normal;
			}
		}

		// Interactable, and so are the CanvasGroups above it.
		public virtual bool IsInteractable()
		{
			if (!m_Interactable)
				return false;
			for (Transform t = transform; t != null; t = t.parent)
			{
				CanvasGroup group = t.GetComponent<CanvasGroup>();
				if (group == null)
					continue;
				if (!group.interactable)
					return false;
				if (group.ignoreParentGroups)
					break;
			}
			return true;
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			DoStateTransition(currentSelectionState, true);
		}

		protected override void OnDisable()
		{
			m_hasSelection = false;
			base.OnDisable();
		}

		public virtual void Select()
		{
			if (EventSystem.current.alreadySelecting)
				return;
			EventSystem.current.SetSelectedGameObject(gameObject);
		}

		public virtual void OnSelect(BaseEventData eventData)
		{
			m_hasSelection = true;
			DoStateTransition(currentSelectionState, false);
		}

		public virtual void OnDeselect(BaseEventData eventData)
		{
			m_hasSelection = false;
			DoStateTransition(currentSelectionState, false);
		}

		// No navigation is set up here, so there is nothing to move to.
		public virtual Selectable FindSelectableOnLeft() { return null; }
		public virtual Selectable FindSelectableOnRight() { return null; }
		public virtual Selectable FindSelectableOnUp() { return null; }
		public virtual Selectable FindSelectableOnDown() { return null; }

		protected virtual void DoStateTransition(SelectionState state, bool instant)
		{
			if (m_Transition != Transition.Animation || !gameObject.activeInHierarchy)
				return;
			Animator anim = animator;
			if (anim == null || !anim.isActiveAndEnabled || anim.runtimeAnimatorController == null)
				return;
			string trigger = state == SelectionState.Highlighted ? m_AnimationTriggers.highlightedTrigger
				: state == SelectionState.Pressed ? m_AnimationTriggers.pressedTrigger
				: state == SelectionState.Disabled ? m_AnimationTriggers.disabledTrigger
				: m_AnimationTriggers.normalTrigger;
			if (string.IsNullOrEmpty(trigger))
				return;
			anim.ResetTrigger(m_AnimationTriggers.normalTrigger);
			anim.ResetTrigger(m_AnimationTriggers.pressedTrigger);
			anim.ResetTrigger(m_AnimationTriggers.highlightedTrigger);
			anim.ResetTrigger(m_AnimationTriggers.disabledTrigger);
			anim.SetTrigger(trigger);
		}
	}
}
