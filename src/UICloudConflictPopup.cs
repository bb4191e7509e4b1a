/*
 * Lets the player pick which of up to three conflicting saves to keep (the local client save, the
 * PCubed save or the cloud save) in two steps, choose then confirm. UpdateInfo stores the PCubed
 * and cloud snapshots, builds the local one, and shows the conflict view. Each choice button
 * records m_resolveWithLocation and switches to a confirmation view showing that save. Going back
 * restores the conflict view, and confirming hands the recorded source to CloudSaveManager. A null
 * PCubed or cloud save hides its panel.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MelriLor.Core;
using Profile;

public class UICloudConflictPopup : UIPopup
{
    public GameObject ConflictObj;
    public GameObject ConfirmationObj;
    public GameObject ConfirmationButton;
    public GameObject LocalInfo;
    public GameObject PCubedInfo;
    public GameObject CloudInfo;
    public GameObject ConfirmationInfo;

    public string LevelKey = "ID_LEVEL";

    private ConflictedCloudSave m_pcubedData;
    private ConflictedCloudSave m_cloudData;
    private ConflictedCloudSave m_localData;

    private CloudSaveDataSource m_resolveWithLocation;

    public void UpdateInfo(ConflictedCloudSave pcubedSave, ConflictedCloudSave cloudSave)
    {
        // The local snapshot is rebuilt from the current client state each time, so it is never
        // null, unlike the two passed-in saves.
        m_localData = CloudSaveHelper.GenerateClientConflictInfo();

        m_pcubedData = pcubedSave;
        m_cloudData = cloudSave;

        ShowConflictInformation();
    }

    public void ShowConflictInformation()
    {
        UpdateConflictInfo();

        SetActive(ConfirmationObj, false);
        SetActive(ConflictObj, true);

        SelectDefaultObject();
    }

    /// <summary>
    /// Each panel is skipped when its reference is unset. A panel that is set is assumed to carry a
    /// UIConflictedCloudSave component.
    /// </summary>
    public void UpdateConflictInfo()
    {
        if (LocalInfo != null)
        {
            UIConflictedCloudSave local = LocalInfo.GetComponent<UIConflictedCloudSave>();
            local.UpdateText(m_localData);
        }

        if (PCubedInfo != null)
        {
            if (m_pcubedData == null)
            {
                PCubedInfo.SetActive(false);
            }
            else
            {
                PCubedInfo.SetActive(true);

                UIConflictedCloudSave pcubed = PCubedInfo.GetComponent<UIConflictedCloudSave>();
                pcubed.UpdateText(m_pcubedData);
            }
        }

        if (CloudInfo != null)
        {
            if (m_cloudData == null)
            {
                CloudInfo.SetActive(false);
            }
            else
            {
                CloudInfo.SetActive(true);

                UIConflictedCloudSave cloud = CloudInfo.GetComponent<UIConflictedCloudSave>();
                cloud.UpdateText(m_cloudData);
            }
        }
    }

    public void ShowConfirmInformation()
    {
        if (ConfirmationButton != null)
        {
            SetSelected(ConfirmationButton);
        }

        ConflictedCloudSave saveData = null;
        // Maps the chosen source to its snapshot. An unexpected value falls back to the local
        // save, so the confirmation view always has data to show.
        switch (m_resolveWithLocation)
        {
            case CloudSaveDataSource.Client:
                saveData = m_localData;
                break;
            case CloudSaveDataSource.PCubed:
                saveData = m_pcubedData;
                break;
            case CloudSaveDataSource.Cloud:
                saveData = m_cloudData;
                break;
            default:
                saveData = m_localData;
                break;
        }

        if (ConfirmationInfo != null)
        {
            UIConflictedCloudSave local = ConfirmationInfo.GetComponent<UIConflictedCloudSave>();
            local.UpdateText(saveData);
        }

        SetActive(ConflictObj, false);
        SetActive(ConfirmationObj, true);
    }

    #region Buttons

    public void _OnButtonClick_UseLocal()
    {
        m_resolveWithLocation = CloudSaveDataSource.Client;
        ShowConfirmInformation();
    }

    public void _OnButtonClick_UseServer()
    {
        m_resolveWithLocation = CloudSaveDataSource.PCubed;
        ShowConfirmInformation();
    }

    public void _OnButtonClick_UseCloud()
    {
        m_resolveWithLocation = CloudSaveDataSource.Cloud;
        ShowConfirmInformation();
    }

    public void _OnButtonClick_GoBackToConflict()
    {
        ShowConflictInformation();
    }

    public void _OnButtonClick_ConfirmedChoice()
    {
        // Uses whatever source the last choice button stored. This button is only reachable from
        // the confirmation view that a choice opens.
        CloudSaveManager.Instance.ResolveConflictWith(m_resolveWithLocation);
    }

    #endregion

    #region UI Utils

    /// <summary>
    /// Null-tolerant helper, so view objects left unassigned in the scene are skipped rather than
    /// throwing.
    /// </summary>
    private static void SetActive(GameObject obj, bool active)
    {
        if (obj != null)
        {
            obj.SetActive(active);
        }
    }

    private static void SetText(Text obj, string text)
    {
        if (obj != null)
        {
            obj.text = text;
        }
    }
    #endregion
}
