/*
 * Perk asset that gives the pursuer extra time when applied and resets that extra time when
 * removed. The ship argument is not used.
 */
using UnityEngine;

public class ExtraTimePerk : PerkData
{
    [Space(5.0f)]
    [Header("Perk Specific Fields")]
    [SerializeField]
    float m_bonusTime = 5.0f;

    public override void AddToShip(Ship ship)
    {
        Game.Instance.Pursuer.AddExtraTime(m_bonusTime);
    }

    public override void RemoveFromShip(Ship ship)
    {
        Game.Instance.Pursuer.ResetExtraTime();
    }
}
