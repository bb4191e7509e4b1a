using System;
using System.Collections.Generic;

/// <summary>
/// Gem powerup. Applying pays shards at once.
/// </summary>
public class GemData : PowerUpData
{
  [Serializable]
  public class GemUpgrade : PowerUpData.PowerUpUpgradeCost
  {
    public int GemQuantity;
    public float SpawnChance;
  }

  public List<GemUpgrade> Upgrades;
  public float ModDuration = 5.0f;  

  public int GetQuantity()
  {
    int result = 0;
    if (IsValidUpgradeLevel(CurrentLevel)) {
      result = GetUpgrade(CurrentLevel).GemQuantity;
    }

    return result;
  }

  public float GetSpawnChance()
  {
    float result = 0.0f;
    if (IsValidUpgradeLevel(CurrentLevel))
    {
      result = GetUpgrade(CurrentLevel).SpawnChance;
    }

    return result;
  }

  /// <summary>
  /// Shards are paid immediately at every level. Only max level also starts a timed phase in which
  /// coins pay shards.
  /// </summary>
  public override void Apply()
  {
    int gemQuantity = GetQuantity();
    Game.Instance.RunStatTracker.UpdateShardCollectedCount(gemQuantity);
    GameEventManager.Instance.GemPickedUp(gemQuantity);

    if (AtMaxLevel)
    {
      // The timer is set only at max level, so lower levels have no timed phase.
      m_timer = ModDuration;
      CoinPickUp.IsGemEffectOn = true;
    }
  }

  /// <summary>
  /// The flag is cleared regardless of level, which also ends any shard-for-coin phase.
  /// </summary>
  public override void Disable()
  {
    CoinPickUp.IsGemEffectOn = false;
  }

  public override CostType GetUpgradeCostType()
  {
    CostType result = CostType.None;
    // A locked powerup checks level 0, which is invalid, so it reports no type and a cost of 0.
    int upgradeLevel = Unlocked ? NextLevel : 0;
    if (IsValidUpgradeLevel(upgradeLevel))
    {
      result = GetUpgrade(upgradeLevel).Type;
    }

    return result;
  }

  public override int GetUpgradeCost()
  {
    int upgradeLevel = Unlocked ? NextLevel : 0;

    int result = 0;
    if (IsValidUpgradeLevel(upgradeLevel))
    {
      result = GetUpgrade(upgradeLevel).CostAmount;
    }

    return result;
  }

  public override string GetStatDescriptionA()
  {
    return Unlocked ? UILocalise.GetLocalizedString(StatDescriptionA, Utilities.FormatCurrency(GetQuantity())) : string.Empty;
  }

  public override string GetStatDescriptionB()
  {
    return string.Empty;
  }

  /// <summary>
  /// Returns the localized upgrade description for this powerup at the next level.
  /// The data used to determine the description is the difference between the stats of the next level and the current level.
  /// The string will be empty if max level.
  /// </summary>
  /// <returns></returns>
  public override string GetUpgradeDescription()
  {
    // A locked powerup previews level 1. The text shows the next level's full quantity, not the
    // gain.
    if (!AtMaxLevel) {
      int nextLevel = Unlocked ? NextLevel : 1;
      int quantity = 0;
      if (IsValidUpgradeLevel(nextLevel)) {
        quantity = GetUpgrade(nextLevel).GemQuantity;
      }

      return UILocalise.GetLocalizedString(StatDescriptionA + "_UPGRADE", Utilities.FormatCurrency(quantity));
    }
    return string.Empty;
  }

  /// <summary>
  /// Returns the upgrade level for the level specified (value entered cannot exceed the maximum level for this powerup).
  /// Returns null if beyond the range.
  /// </summary>
  /// <param name="level"></param>
  private GemUpgrade GetUpgrade(int level)
  {
    return IsValidUpgradeLevel(level) ? Upgrades[level - 1] : null;
  }

  /// <summary>
  /// Determines whether the upgrade level is valid and within bounds.
  /// </summary>
  /// <param name="level"></param>
  public bool IsValidUpgradeLevel(int level)
  {
    if (Upgrades == null) {
      return false;
    }

    return (level > 0 && level <= Upgrades.Count);
  }
}
