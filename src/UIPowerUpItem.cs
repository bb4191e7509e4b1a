/*
 * Drives one power-up tile. Initialise stores the PowerUpData, loads its icon and lock text and
 * calls ResetState. ResetState picks a display state from the data and the player profile and sets
 * animator bools, stage pips, button listener and colours to match. A power-up in the profile's
 * recently-unlocked list first shows as Locked, then plays a timed unlock sequence that holds
 * InputShield on until it ends. Initialise must run before any other method, since they read Data
 * and the cached Animator.
 */
using MelriLor.Core;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPowerUpItem : MonoBehaviour
{
    /// <summary>
    /// Reselect and LockedReselect fire animator triggers; the other values set the animator's bool
    /// parameters.
    /// </summary>
    public enum State
    {
        Available,
        Selected,
        Reselect,
        Locked,
        ComingSoon,
        LockedSelected,
        LockedReselect
    }

    public PowerUpData Data { get; set; }

    [SerializeField]
    private Image m_iconImage;

    [SerializeField]
    private Image m_iconGlowImage;

    [SerializeField]
    private UnityEngine.Color m_lockedColour = Color.grey;
    [SerializeField]
    private UnityEngine.Color m_availableColour = Color.white;

    [SerializeField]
    private Text m_unlockText;

    [SerializeField]
    private Text m_title;

    [SerializeField]
    private Button m_button;
    public Button SelectButton
    {
        get
        {
            return m_button;
        }
    }

    [SerializeField]
    private Text m_stageText;

    [SerializeField]
    private GameObject m_notification;

    [SerializeField]
    private List<UIPowerUpStage> m_powerUpStages;

    [SerializeField]
    private GameObject m_buttonParent;

    [SerializeField]
    private GameObject m_maxButtonParent;

    [SerializeField]
    private GameObject m_stagesParent;

    [SerializeField]
    private Image m_background;

    [SerializeField]
    private List<GameObject> m_changeToMainColour;

    [SerializeField]
    private List<GameObject> m_changeToMainColourMaxxed;

    [SerializeField]
    private List<GameObject> m_changeToDarkColour;

    private bool m_isUnlocking;

    private Animator m_animator;

    public void Initialise(PowerUpData data)
    {
        m_animator = GetComponent<Animator>();

        Data = data;
        // The icon is reloaded from Resources by the name of the data's sprite. Resources.Load
        // returns null if no sprite of that name exists under a Resources folder.
        m_iconImage.sprite = Resources.Load<Sprite>(Data.Icon.name);
        m_unlockText.text = Data.LockDescription;

        ResetState();
    }

    public void ResetState()
    {
        m_title.text = UILocalise.GetLocalizedString(Data.Name);

        ResetStages();

        m_stageText.text = Data.CurrentLevel.ToString();

        // Recently unlocked is checked before Data.Unlocked, so a newly unlocked power-up starts
        // Locked and animates to Available. Its button is hooked up only when that sequence
        // finishes.
        if (Profile.PlayerProfile.PowerUpProgress.RecentlyUnlocked.Contains(Data))
        {
            SetState(State.Locked);
            UnlockResetAfterTime();
            SetColorState(PowerUpUtilities.ColourState.Coloured);
        }
        else if (Data.Unlocked)
        {
            SetState(State.Available);
            HookUpButton();
            // At max level the maxxed colour list is used and the max button replaces the normal
            // one. The Maxxed bool is only ever set to true here.
            if (Data.AtMaxLevel)
            {
                SetColorState(PowerUpUtilities.ColourState.Coloured, true);
                m_maxButtonParent.SetActive(true);
                m_buttonParent.SetActive(false);
                m_animator.SetBool("Maxxed", true);
            }
            else
            {
                SetColorState(PowerUpUtilities.ColourState.Coloured);
            }

            m_stagesParent.SetActive(true);

        }
        else
        {
            // An empty lock description marks the power-up as coming soon, and SetState then
            // deactivates the whole tile. One with a description stays visible as Locked with a
            // live button so it can still be selected.
            if (string.IsNullOrEmpty(Data.LockDescription))
            {
                SetState(State.ComingSoon);
            }
            else
            {
                SetState(State.Locked);
                HookUpButton();
            }

            m_stagesParent.SetActive(false);
        }
    }

    private void ResetStages()
    {
        // The first CurrentLevel stages are lit. For example, level 2 of 5 lights stages 0 and 1
        // and, when unlocked, turns off stages 2 to 4. For locked data the later stages are left
        // as they were. CurrentLevel must not exceed the stage count, or the first loop indexes
        // past the list.
        if (m_powerUpStages != null && m_powerUpStages.Count > 0)
        {
            for (int i = 0; i < Data.CurrentLevel; ++i)
            {
                if (m_powerUpStages[i] != null)
                {
                    m_powerUpStages[i].SetActiveState();
                }
            }
            if (Data.Unlocked)
            {
                for (int i = Data.CurrentLevel; i < m_powerUpStages.Count; ++i)
                {
                    if (m_powerUpStages[i] != null)
                    {
                        m_powerUpStages[i].SetInactiveState();
                    }
                }
            }
        }
    }
    void Update()
    {
        // While the unlock sequence runs, InputShield is re-enabled every frame, which keeps it on
        // even if something disables it in between.
        if (m_isUnlocking)
        {
            InputShield.Instance.Enable();
        }
    }

    public void RefreshNotification()
    {
        // The notification is shown only for unlocked items the player can afford. For locked
        // items it is left untouched.
        if (Data.Unlocked)
        {
            m_notification.SetActive(PowerUpUtilities.CanAffordItem(Data));
        }
    }

    public void UnlockResetAfterTime()
    {
        m_isUnlocking = true;
        InputShield.Instance.Enable();
        StartCoroutine(UnlockResetAfterTime_co());
    }

    /// <summary>
    /// The sequence waits 0.25 s, then plays the unlock sound and sets Available. After 1 s more,
    /// the item selects itself if it is the profile's selected power-up. Finally input is released,
    /// the button is hooked up and the data is removed from recently unlocked.
    /// </summary>
    IEnumerator UnlockResetAfterTime_co()
    {
        yield return new WaitForSeconds(0.25f);
        Singleton<AudioManager>.Instance.PlayManagedSFX(Singleton<FRAudioLibrary>.Instance.PowerupUnlock);
        m_animator.SetBool("Available", true);
        yield return new WaitForSeconds(1.0f);
        if (Profile.PlayerProfile.PowerUpProgress.SelectedPowerUp == this.Data)
        {
            SelectSelf();
        }
        m_isUnlocking = false;
        InputShield.Instance.Disable();
        HookUpButton();

        Profile.PlayerProfile.PowerUpProgress.RemoveRecentlyUnlocked(Data);
    }

    /// <summary>
    /// Each bool case sets the others to false so one flag is active. Only the Locked and
    /// LockedSelected cases write the LockedSelected bool.
    /// </summary>
    public void SetState(State state)
    {
        switch (state)
        {
            case State.Available:
                {
                    m_animator.SetBool("Locked", false);
                    m_animator.SetBool("Available", true);
                    m_animator.SetBool("Selected", false);
                    m_animator.SetBool("ComingSoon", false);
                }
                break;
            case State.Selected:
                {
                    m_animator.SetBool("Locked", false);
                    m_animator.SetBool("Available", false);
                    m_animator.SetBool("Selected", true);
                    m_animator.SetBool("ComingSoon", false);
                }
                break;
            case State.Locked:
                {
                    m_animator.SetBool("Locked", true);
                    m_animator.SetBool("Available", false);
                    m_animator.SetBool("Selected", false);
                    m_animator.SetBool("ComingSoon", false);
                    m_animator.SetBool("LockedSelected", false);
                }
                break;
            case State.ComingSoon:
                {
                    m_animator.SetBool("Locked", false);
                    m_animator.SetBool("Available", false);
                    m_animator.SetBool("Selected", false);
                    m_animator.SetBool("ComingSoon", true);
                    gameObject.SetActive(false);
                }
                break;
            case State.Reselect:
                {
                    m_animator.SetTrigger("Select");
                }
                break;
            case State.LockedSelected:
                {
                    m_animator.SetBool("Locked", false);
                    m_animator.SetBool("Available", false);
                    m_animator.SetBool("Selected", false);
                    m_animator.SetBool("ComingSoon", false);
                    m_animator.SetBool("LockedSelected", true);

                }
                break;
            case State.LockedReselect:
                {
                    m_animator.SetTrigger("LockedReselect");
                }
                break;
        }
    }

    void HookUpButton()
    {
        // Clearing first means repeated ResetState or unlock completions leave a single SelectSelf
        // listener rather than stacking several.
        m_button.onClick.RemoveAllListeners();
        m_button.onClick.AddListener(() => { SelectSelf(); });
    }

    void SelectSelf()
    {
        // Selecting the item by hand also removes it from the recently-unlocked list before the
        // power-ups screen is told.
        if (Profile.PlayerProfile.PowerUpProgress.RecentlyUnlocked.Contains(Data))
        {
            Profile.PlayerProfile.PowerUpProgress.RemoveRecentlyUnlocked(Data);
        }
        UIController.Instance.PowerUpsScreen.SelectPowerUpItem(this);
    }

    /// <summary>
    /// The maxxed flag only picks which object list receives the colours; both colours come from
    /// PowerUpUtilities.GetColours.
    /// </summary>
    void SetColorState(PowerUpUtilities.ColourState state, bool maxxed = false)
    {
        Color mainColour = Color.white;
        Color darkColour = Color.white;
        List<GameObject> mainColourObjects = null;

        if(!maxxed)
            mainColourObjects = m_changeToMainColour;
        else
            mainColourObjects = m_changeToMainColourMaxxed;

        PowerUpUtilities.GetColours(state, Data, out mainColour, out darkColour);
        PowerUpUtilities.ChangeGameObjectColour(mainColourObjects, mainColour, darkColour);
    }
}
