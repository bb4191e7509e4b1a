/*
 * Perk asset that makes the level generator skip sections at the start of a run and tells the run
 * stat tracker how many were skipped.
 */
using UnityEngine;

public class GlideInPerk : PerkData
{
    [Space(5.0f)]
    [Header("Perk Specific Fields")]
    [SerializeField]
    [Tooltip("Player will start in this section.")]
    int m_sectionsToSkip = 1;

    public override void AddToShip(Ship ship)
    {
        LevelGenerator level = Game.Instance.LevelGenerator;
        // The skip count is set only when a level generator exists, but the stat tracker is told
        // in every case. Removing the perk puts the skip count back to 0.
        if (level != null)
        {
            level.SectionsToSkip = m_sectionsToSkip;
        }
        Game.Instance.RunStatTracker.SetStatsForGlideIn(m_sectionsToSkip);
    }

    public override void RemoveFromShip(Ship ship)
    {
        LevelGenerator level = Game.Instance.LevelGenerator;
        if (level!=null)
            level.SectionsToSkip = 0;
    }
}
