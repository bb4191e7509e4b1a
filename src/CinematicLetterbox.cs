/*
 * Drives the letterbox bars through the Animator's On bool and records their state in
 * IsLetterBoxOn, so a repeated enable or disable call does nothing. Passing force jumps straight
 * to the idle on or off state instead of playing the transition. Hide only toggles the bar objects
 * and leaves IsLetterBoxOn as it is.
 */
using MelriLor.Core;
using UnityEngine;

public class CinematicLetterbox : Singleton<CinematicLetterbox>
{
    public bool IsLetterBoxOn { get; private set; }
    
    [SerializeField]
    private Animator m_animator;
    [SerializeField]
    private GameObject[] m_bars;

    /// <summary>
    /// Turns on hte letterboxing
    /// </summary>
    public void EnableLetterboxing(bool force = false)
    {
        // Enabling is skipped while the animator is inactive or the ship is dead, and
        // IsLetterBoxOn then stays false.
        if (m_animator.isActiveAndEnabled && !IsLetterBoxOn && !Ship.Instance.IsDead)
        {
            if (force)
            {
                m_animator.Play("LetterBoxIdleOn");
            }
            IsLetterBoxOn = true;
            m_animator.SetBool("On", true);
        }
    }

    /// <summary>
    /// Turns off letterboxing
    /// </summary>
    public void DisableLetterboxing(bool force = false)
    {
        if (IsLetterBoxOn)
        {
            if (force)
            {
                m_animator.SetBool("On", false);
                m_animator.Play("LetterBoxIdleOff");
            }
            else
            {
                m_animator.SetBool("On", false);
            }

            IsLetterBoxOn = false;
        }
    }

    /// <summary>
    /// Makes the letter bars hidden for zone intro
    /// </summary>
    /// <param name="hide"></param>
    public void Hide(bool hide)
    {
        for (int i = 0; i < m_bars.Length; i++)
        {
            m_bars[i].SetActive(!hide);
        }
    }
}
