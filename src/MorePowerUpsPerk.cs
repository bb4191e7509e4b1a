/*
 * Perk asset that replaces the level generator's tiles-per-power-up setting while active and
 * writes back the value it replaced when removed.
 */
using UnityEngine;

public class MorePowerUpsPerk : PerkData
{
    /// <summary>
    /// Holds the generator value captured in the last AddToShip. It stays 0 if no generator existed
    /// at that point, and RemoveFromShip writes it back unchanged.
    /// </summary>
    int m_originalValue;

    [Space(5.0f)]
    [Header("Perk Specific Fields")]
    [SerializeField]
    [Tooltip("Replaces the previous value on the LevelGenerator.")]
    int m_powerUpsPerTile = 1;

    public override void AddToShip(Ship ship)
    {
        LevelGenerator level = Game.Instance.LevelGenerator;
        if (level != null)
        {
            m_originalValue = level.TilesPerPowerUp;
            level.TilesPerPowerUp = m_powerUpsPerTile;
        }
    }

    public override void RemoveFromShip(Ship ship)
    {
        LevelGenerator level = Game.Instance.LevelGenerator;
        if (level != null)
        {
            level.TilesPerPowerUp = m_originalValue;
        }
    }
}
