using System;
using System.Collections.Generic;

/// <summary>
/// Holds all informations about upgrades level/descriptions/cost for the unlimited charge.
/// </summary>
public class GetChargeData : PowerUpData
{
  [Serializable]
  public class GetChargeUpgrade : PowerUpData.PowerUpUpgradeCost
  {
    public float Duration;
  }

  public List<GetChargeUpgrade> Upgrades;
  private const float TestDuration = 5.0f;  

  /// <summary>
  /// Zero, whether from an invalid level or a zero entry, falls back to 5 s. This means an active
  /// charge never lasts 0 s.
  /// </summary>
  public float GetDuration()
  {
    float result = 0.0f;
    if (IsValidUpgradeLevel(CurrentLevel)) {
      result = GetUpgrade(CurrentLevel).Duration;
    }
    if (result == 0.0f)
    {
      result = TestDuration;
    }
    return result;
  }

  public override void Apply()
  {
    // Timer and duration are set together so the countdown starts full.
    m_timer = m_duration = GetDuration();
    //what we need to do here is flag the booster to never go down

    Ship.Instance.Booster.IsUsingUnlimitedChargePowerUp = true;
    Ship.Instance.Effects.EnableBatteryChargeEffect();
    Ship.Instance.BoostBars.EnableUnlimitedBoost();
  }

  /// <summary>
  /// Undoes exactly what Apply turned on; keep the two in step.
  /// </summary>
  public override void Disable()
  {
    Ship.Instance.Booster.IsUsingUnlimitedChargePowerUp = false;
    Ship.Instance.BoostBars.DisableUnlimitedBoost();
    Ship.Instance.Effects.DisableBatteryChargeEffect();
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
    return Unlocked ? UILocalise.GetLocalizedString(StatDescriptionA, GetDuration()) : string.Empty;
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
    GetChargeUpgrade currentUpgrade = GetUpgrade(CurrentLevel);
    GetChargeUpgrade nextUpgrade = GetUpgrade(NextLevel);

    if (currentUpgrade == null || nextUpgrade == null) {
      return string.Empty;
    }

    if (nextUpgrade.Duration > currentUpgrade.Duration) {
      // Shows the gain, e.g. going from 4 s to 6 s shows 2.
      return UILocalise.GetLocalizedString(StatDescriptionA + "_UPGRADE", nextUpgrade.Duration - currentUpgrade.Duration);
    }

    return string.Empty;
  }

  /// <summary>
  /// Returns the upgrade level for the level specified (value entered cannot exceed the maximum level for this powerup).
  /// Returns null if beyond the range.
  /// </summary>
  /// <param name="level"></param>
  private GetChargeUpgrade GetUpgrade(int level)
  {
    return IsValidUpgradeLevel(level) ? Upgrades[level - 1] : null;
  }

  /// <summary>
  /// Determines whether the upgrade level is valid and within bounds.
  /// </summary>
  /// <param name="level"></param>
  public bool IsValidUpgradeLevel(int level) {
    if (Upgrades == null) {
      return false;
    }

    return (level > 0 && level <= Upgrades.Count);
  }
}
