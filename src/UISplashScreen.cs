using UnityEngine;
using MelriLor.Core;

public class UISplashScreen : UIScreen
{
    private bool 					m_complete;
	public float 					SkipDelay      = 1.0f;

	public void _OnButtonClick_TransitionToGarage()
	{
		if( m_complete )
		{
			return;
		}

        // SkipDelay counts down each frame, so clicks before it drops below zero (1 second by
        // default) do nothing. m_complete blocks any later clicks.
        if (SkipDelay < 0.0f && !Singleton<NUFManager>.Instance.ShouldSkipGarage())
		{
			UIController.Animator.SetBool("SkipSplash", true);

			HangarController.Instance.EnterHangar();

			UIController.GarageScreen.gameObject.SetActive(true);
			UIController.Transitioner.CurrentScreen = UIController.GarageScreen;
			
			if(UIController.GarageScreen.IsClientOutOfDate())
			{
				UIController.GarageScreen.ProcessOutOfDateClient();
			}
			Singleton<AudioManager>.Instance.PlayManagedSFX(Singleton<FRAudioLibrary>.Instance.StartButtonPress);
			Game.Instance.SetState(Game.GameState.Hangar);
			
			m_complete = true;
			
			// In case conflict happens this is the only time user can see popup before doing anything else
			// don't show popup if we have kiip popup, or if in NUF
			if (Singleton<CloudSaveManager>.Instance.HasConflict && !Singleton<AdvertisingManager>.Instance.KiipPopupActive &&
				Singleton<NUFManager>.Instance.State != NUFManager.NUFState.NameEntry)
			{
				Singleton<CloudSaveManager>.Instance.ShowConflictPopup();
			}
		}
		
	}

	private void Update()
	{
        // Keeps falling after it passes zero; only its sign is read.
        SkipDelay -= Time.deltaTime;
	}
}
