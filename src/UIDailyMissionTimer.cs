/*
 * Copies the daily reset timer's text into this object's Text every frame in LateUpdate;
 * RequireComponent guarantees that the Text exists.
 */
using UnityEngine;
using UnityEngine.UI;
using MelriLor.Core;

[RequireComponent(typeof(Text))]
public class UIDailyMissionTimer : MonoBehaviour
{
    #region Private Members
    private Text m_textLabel;
    #endregion

    #region Public Methods
    private void Awake()
    {
        m_textLabel = GetComponent<Text>();
    }

    public void LateUpdate()
    {
        m_textLabel.text = Singleton<DailyResetTimer>.Instance.GetTimeString();
    }
    #endregion
}
