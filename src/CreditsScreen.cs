/*
 * Builds the credits text from the database's credits entries each time the screen is enabled, and
 * goes back to the settings screen when asked.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreditsScreen : UIScreen
{
    [SerializeField]
    private Text m_creditsText;

    protected override void Awake()
    {
        base.Awake();
        InitialiseButtonSFX();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        Data.CreditsData credits = Data.Database.Instance.GetData<Data.CreditsData>();
        // The text is cleared first so that enabling the screen again rebuilds the list instead of
        // adding to the old text.
        m_creditsText.text = string.Empty;
        for (int i = 0; i < credits.Count; ++i)
        {
            // Each entry becomes one line ending in a newline. Entries of type Version also get a
            // space and the application version added.
            m_creditsText.text += credits[i].Text + (credits[i].Type == Data.CreditsEntry.EntryType.Version ? " " + Application.version : string.Empty) + "\n";
        }
    }

    public void _TransitionBack()
    {
        SetPreviousSelection();
        HangarController.Instance.EnterSettings();
        UIController.Transitioner.Transition(UITransitioner.TransitionType.Backward, this, UIController.SettingsScreen);
    }
}
