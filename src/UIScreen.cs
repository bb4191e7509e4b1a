/*
 * Base for UI screens that manages which control the EventSystem selects when a screen turns on.
 * OnEnable picks a target through GetDefaultSelected, and SetSelected selects it at once. With
 * controllers enabled and no pointer over the UI, Update then selects it again after
 * SelectAfterTime and fires its "Highlighted" animation. Transition callbacks toggle the
 * GameObject's active state, and subclasses record the outgoing selection with
 * SetPreviousSelection so it can be restored.
 */
using UnityEngine;
using System.Collections.Generic;
using MelriLor.Core;
using UnityEngine.EventSystems;

public class UIScreen : MonoBehaviour
{
	public GameObject PreviousSelection { get; set; }

	/// <summary>
	/// Priority: a queued item, used once and then cleared; then PreviousSelection if it is active;
	/// then the first active m_defaultSelected entry. The last two count only if one of their
	/// MonoBehaviours is a Selectable. Returns null when none qualifies.
	/// </summary>
	public GameObject GetDefaultSelected()
	{
		if (m_nextQueuedItem != null)
		{
			GameObject nextItem = m_nextQueuedItem;
			m_nextQueuedItem = null;
			return nextItem;
		}

		if (PreviousSelection != null)
		{
			if (PreviousSelection.activeInHierarchy)
			{
				MonoBehaviour[] prevScripts = PreviousSelection.GetComponents<MonoBehaviour>();
				foreach (var script in prevScripts)
				{
					if(script is UnityEngine.UI.Selectable)
					{
						return script.gameObject;
					}
				}
			}
		}

		foreach (var go in m_defaultSelected)
		{
			if(go != null)
			{
				if (go.activeInHierarchy)
				{
					MonoBehaviour[] scripts = go.GetComponents<MonoBehaviour>();
					foreach (var script in scripts)
					{
						if(script is UnityEngine.UI.Selectable)
						{
							return script.gameObject;
						}
					}
				}
			}
		}

		return null;
	}

	// ----------------------------------

	public const string 					ButtonSFX = "SFX/UI/Button";

	protected const float 					SelectAfterTime = 0.25f;
	protected GameObject 					m_itemToSelect;
	protected GameObject 					m_nextQueuedItem;
	protected float 						m_timeElapsed;
	[SerializeField]
	protected List<GameObject> 				m_defaultSelected;


	protected UIController 					m_controller;
	protected UIController 					UIController
	{
		get
		{
			return m_controller;
		}
	}

	private bool m_playCustomAnimation = true;
	public bool PlayCustomAnimation
	{
		get
		{
			return m_playCustomAnimation;
		}
		set
		{
			m_playCustomAnimation = value;
		}
	}

	// ----------------------------------

	protected virtual void Awake()
	{
		// The controller is cached here, so _SetMainFlowTrigger and the UIController property are
		// null until Awake has run.
		m_controller = UIController.Instance;
	}

	public void _SetMainFlowTrigger( string trigger )
	{
		m_controller.SetTrigger(trigger);
	}

	protected virtual void OnEnable()
	{
		SelectDefaultObject();
	}

	public virtual void OnBeginTransitionIn()
	{
		gameObject.SetActive(true);
	}

	public virtual void OnTransitionInFinished()
	{
		gameObject.SetActive(true);
	}

	public virtual void OnBeginTransitionOut()
	{
	}

	public virtual void OnTransitionOutFinished()
	{
		gameObject.SetActive(false);
	}

	public void QueueNextDefaultObject(GameObject gameObject)
	{
		// Ignores null and objects without a Selectable, leaving any earlier queued item in place.
		if(gameObject != null && gameObject.GetComponent<UnityEngine.UI.Selectable>() != null)
			m_nextQueuedItem = gameObject;
	}

	protected virtual void SelectDefaultObject()
	{
		GameObject go = GetDefaultSelected();
		if (go)
		{
			SetSelected(go);
		}
	}

	// Set an item has selected in the given scene
	public void SetSelected(GameObject go)
	{
		// Clearing first makes the EventSystem treat go as a new selection even if it was already
		// selected.
		EventSystem.current.SetSelectedGameObject(null);
		EventSystem.current.SetSelectedGameObject(go);

		if(EventSystem.current.IsPointerOverGameObject())
		{
			//cancel the auto highlight if the mouse pointer is hovering over something
			return;
		}

		// We don't want items highlighted when using touch
		if(!IOSControllerManager.Instance.ControllersEnabled)
		{
			return;
		}

		// Arms the delayed highlight that Update handles.
		m_itemToSelect = go;
		m_timeElapsed = 0.0f;
	}

	protected virtual void Update()
	{
		if(m_itemToSelect != null)
		{
			SelectDefaultItemAfterTime();
		}
	}

	private void SelectDefaultItemAfterTime()
	{
		if (!gameObject.activeInHierarchy)
		{
			return;
		}
		
		// The timer only advances while the screen is active in the hierarchy; at 60 frames per
		// second the 0.25 second delay is about 15 frames.
		if (m_timeElapsed < SelectAfterTime)
		{
			m_timeElapsed += Time.deltaTime;
			if (m_timeElapsed >= SelectAfterTime)
			{
				EventSystem.current.SetSelectedGameObject(m_itemToSelect);
				Animator anim = m_itemToSelect.GetComponent<Animator>();
				if (anim != null)
				{
					anim.SetTrigger("Highlighted");
					anim.Play("Highlighted");
				}
				m_itemToSelect = null;
			}
		}
	}

	// Should be called by childs in OnTransitionOut
	protected void SetPreviousSelection()
	{
		// GetDefaultSelected reads this back on the next enable, if that object is still active.
		PreviousSelection = EventSystem.current.currentSelectedGameObject;
	}

	protected void InitialiseButtonSFX()
	{
		// Passing true includes inactive buttons; RemoveButtonSFX removes the same listener from
		// the same set.
		UnityEngine.UI.Button[] buttons = GetComponentsInChildren<UnityEngine.UI.Button>(true);
		foreach(var button in buttons)
		{
			button.onClick.AddListener(PlayButtonSFX);
		}
	}

	protected void RemoveButtonSFX()
	{
		UnityEngine.UI.Button[] buttons = GetComponentsInChildren<UnityEngine.UI.Button>(true);
		foreach (var button in buttons)
		{
			button.onClick.RemoveListener(PlayButtonSFX);
		}

	}

	protected void PlayButtonSFX()
	{
		Singleton<AudioManager>.Instance.PlayManagedSFX(ButtonSFX);
	}
}
