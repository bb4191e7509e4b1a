/*
 * Drives the boost meter UI from a ShipBooster: each frame both bar images are filled to the
 * booster's energy ratio, and an Animator on the same object is steered through four bool
 * parameters. Enabling and disabling the component both put the images back to one starting look,
 * with the plain bars shown and the blue ones hidden, while the animator is switched on or off to
 * match. Outside callers start effects through the public methods, which only set animator bools,
 * and Update derives IsMax from On and the energy ratio.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoostBars : MonoBehaviour
{
    public PPUIImage leftBooster;
    public PPUIImage rightBooster;
    public PPUIImage leftBoosterBlue;
    public PPUIImage rightBoosterBlue;

    public ShipBooster boostscript;

    private int m_IsMaxID;
    private int m_OnID;
    private int m_UnlimitedBoostID;
    private int m_DisabledID;

    private Animator m_animator;

    /// <summary>
    /// Looks up the Animator on first use and caches it, so later reads skip the component search.
    /// </summary>
    private Animator Animator
    {
        get
        {
            if(m_animator == null)
            {
                m_animator = GetComponent<Animator>();
            }

            return m_animator;
        }
    }

    private void OnEnable()
    {
        leftBooster.gameObject.SetActive(true);
        rightBooster.gameObject.SetActive(true);
        leftBoosterBlue.gameObject.SetActive(false);
        rightBoosterBlue.gameObject.SetActive(false);
        if (Animator != null)
        {
            Animator.enabled = true;
        }
        // The parameter hashes are filled in here, so Update and the public methods depend on
        // OnEnable having run first.
        m_IsMaxID = Animator.StringToHash("IsMax");
        m_OnID = Animator.StringToHash("On");
        m_UnlimitedBoostID = Animator.StringToHash("UnlimitedBoost");
        m_DisabledID = Animator.StringToHash("Disabled");
    }

    private void OnDisable()
    {
        if(Animator != null)
        {
            Animator.enabled = false;
        }

        leftBooster.gameObject.SetActive(true);
        rightBooster.gameObject.SetActive(true);
        leftBoosterBlue.gameObject.SetActive(false);
        rightBoosterBlue.gameObject.SetActive(false);
    }

    private void Update()
    {
        leftBooster.fillAmount = boostscript.EnergyRatio;
        rightBooster.fillAmount = boostscript.EnergyRatio;

        // IsMax holds only while On is set and the ratio is exactly 1; a ratio of 0.999 leaves it
        // false even with On set.
        Animator.SetBool(m_IsMaxID, Animator.GetBool(m_OnID) && boostscript.EnergyRatio == 1f);
    }

    /// <summary>
    /// Clears all four bools, returning the bars to their off state in the animator.
    /// </summary>
    public void Reset()
    {
        Animator.SetBool(m_OnID, false);
        Animator.SetBool(m_UnlimitedBoostID, false);
        Animator.SetBool(m_DisabledID, false);
        Animator.SetBool(m_IsMaxID, false);
    }

    public void AnimateIn()
    {
        Animator.SetBool(m_OnID, true);
    }

    public void EnableUnlimitedBoost()
    {
        Animator.SetBool(m_UnlimitedBoostID, true);
    }

    public void DisableUnlimitedBoost()
    {
        Animator.SetBool(m_UnlimitedBoostID, false);
    }

    public void ShowBoostDisabledEffect()
    {
        Animator.SetBool(m_DisabledID, true);
    }

    public void HideBoostDisabledEffect()
    {
        Animator.SetBool(m_DisabledID, false);
    }
}
