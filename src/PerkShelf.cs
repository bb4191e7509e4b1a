using System.Collections.Generic;
using MelriLor.Core;
using UnityEngine;
using UnityEngine.UI;

// The equipped perks shown during a run; a perk's icon plays when it takes effect, or loops while it lasts.
public class PerkShelf : MonoBehaviour
{
    public const string PlayTrigger = "Play";
    public const string LoopingBool = "Looping";

    [SerializeField]
    private List<Image> m_slotIcons = new List<Image>();

    private readonly List<PerkData> m_shownPerks = new List<PerkData>();

    public void Show()
    {
        gameObject.SetActive(true);
        m_shownPerks.Clear();

        List<PerkSlot> slots = Singleton<PerkManager>.Instance.PerkSlots;
        for (int i = 0; i < m_slotIcons.Count; ++i)
        {
            PerkData perk = i < slots.Count && !slots[i].IsEmpty ? slots[i].Perk : null;
            m_shownPerks.Add(perk);
            m_slotIcons[i].gameObject.SetActive(perk != null);
            if (perk != null)
            {
                m_slotIcons[i].sprite = perk.Icon;
            }
        }
    }

    public void Hide()
    {
        for (int i = 0; i < m_shownPerks.Count; ++i)
        {
            StopPerk(m_shownPerks[i]);
        }
        gameObject.SetActive(false);
    }

    public void PlayPerk(PerkType type)
    {
        PlayPerk(PerkDatabase.Instance.GetPerkByEnum(type));
    }

    public void PlayPerk(PerkData perk)
    {
        Animator animator = GetAnimator(perk);
        if (animator != null)
        {
            animator.SetTrigger(PlayTrigger);
        }
    }

    public void PlayLooped(PerkType type, float timeOffset)
    {
        PlayLooped(PerkDatabase.Instance.GetPerkByEnum(type), timeOffset);
    }

    public void PlayLooped(PerkData perk, float timeOffset = 0f)
    {
        Animator animator = GetAnimator(perk);
        if (animator != null && !animator.GetBool(LoopingBool))
        {
            animator.SetBool(LoopingBool, true);
            animator.Play(LoopingBool, 0, timeOffset);
        }
    }

    public void StopPerk(PerkType type)
    {
        StopPerk(PerkDatabase.Instance.GetPerkByEnum(type));
    }

    public void StopPerk(PerkData perk)
    {
        Animator animator = GetAnimator(perk);
        if (animator != null)
        {
            animator.SetBool(LoopingBool, false);
        }
    }

    private Animator GetAnimator(PerkData perk)
    {
        int index = perk != null ? m_shownPerks.IndexOf(perk) : -1;
        return index >= 0 ? m_slotIcons[index].GetComponent<Animator>() : null;
    }
}
