/*
 * Drives the hangar scene's Animator through one screen bool at a time. Each Enter method clears
 * all of them through DisableAllTriggers, then sets its own. The hangar and leaderboard screens
 * also switch on the noise and environment objects, and SetRunState switches them off. Instance
 * resolves lazily to the scene's HangarController and logs an error if none exists.
 */
using UnityEngine;

public class HangarController : MonoBehaviour
{
	protected static HangarController s_instance;
	
	[SerializeField]
	private Animator m_animator;
	[SerializeField]
	private Camera m_camera;
	[SerializeField]
	private GameObject m_noiseObject;
	[SerializeField]
	private GameObject m_environment;
	
	public static HangarController Instance
	{
		get
		{
			if (s_instance == null) 
			{
				s_instance = FindObjectOfType(typeof(HangarController)) as HangarController;
				if (s_instance == null)
				{
					Debug.LogError("An instance of " + typeof(HangarController) +
					               " is needed in the scene, but there is none.");
				}
			}
			return s_instance;
		}
	}
	
	public Animator Animator
	{
		get
		{
			return m_animator;
		}
	}
	
	public Camera Camera
	{
		get
		{
			return m_camera;
		}
	}
	
	
	void Awake()
	{			
		if (s_instance == null) 
		{
			// Only the first instance is stored; a later one does not replace it.
			s_instance = this;
		} 
	}

	public void EnterHangar()
	{
		DisableAllTriggers();
		
		m_animator.SetBool("Hangar", true);
		
		m_noiseObject.gameObject.SetActive(true);
		m_environment.gameObject.SetActive(true);
	}
	
	public void EnterPowerUps()
	{
		DisableAllTriggers();
		
		m_animator.SetBool("PowerUps", true);
	}

	public void EnterPerks()
	{
		DisableAllTriggers();
		
		m_animator.SetBool("Perks", true);
	}
	
	public void EnterLeaderboard()
	{
		DisableAllTriggers();
		
		m_animator.SetBool("Leaderboard", true);
		
		m_noiseObject.gameObject.SetActive(true);
		m_environment.gameObject.SetActive(true);
	}
	public void EnterAchievements()
	{
		DisableAllTriggers();
		
		m_animator.SetBool("Achievements", true);
	}
	public void EnterSkins()
	{
		DisableAllTriggers();
		
		m_animator.SetBool("Skins", true);
	}
	public void EnterInbox()
	{
		DisableAllTriggers();
		
		m_animator.SetBool("Inbox", true);
	}
	public void EnterSettings()
	{
		DisableAllTriggers();
		
		m_animator.SetBool("Settings", true);
	}
	
	public void SetRunState()
	{
		// Skipped while layer 0 is already in the Run state, so repeated calls don't reset the
		// parameters mid-run.
		if (!Animator.GetCurrentAnimatorStateInfo (0).IsName ("Run")) 
		{
			DisableAllTriggers();
			
			m_animator.SetBool("Run", true);
			
			m_noiseObject.gameObject.SetActive(false);
			m_environment.gameObject.SetActive(false);
		}
	}
	
	public void StartRun()
	{
		DisableAllTriggers();
		
		m_animator.SetBool("StartRun", true);
	}
	
	/// <summary>
	/// Every bool the Enter methods set must be cleared here, or two screens could be true at once.
	/// A new screen needs its parameter added.
	/// </summary>
	private void DisableAllTriggers()
	{
		m_animator.SetBool("Hangar", false);
		m_animator.SetBool("PowerUps", false);
		m_animator.SetBool("Perks", false);
		m_animator.SetBool("StartRun", false);
		m_animator.SetBool("Run", false);
		m_animator.SetBool("Leaderboard", false);
		m_animator.SetBool("Achievements", false);
		m_animator.SetBool("Skins", false);
		m_animator.SetBool("Inbox", false);
		m_animator.SetBool("Settings", false);
	}
	
}
