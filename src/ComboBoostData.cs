using System;
using System.Collections.Generic;

/// <summary>
/// Holds all informations about upgrades level/descriptions/cost for the combo boost.
/// </summary>
public class ComboBoostData : PowerUpData
{
  /// <summary>
  /// Upgrades is indexed by level - 1; level 0 means none.
  /// </summary>
  [Serializable]
  public class ComboBoostUpgrade : PowerUpData.PowerUpUpgradeCost
  {
    public float Duration;
    public float BoostMultipler;
  }

  public List<ComboBoostUpgrade> Upgrades;
  public float BoostingCostWhileChargingMultiplier = 0.5f;

  private float m_defaultChargePerSecond;

  /// <summary>
  /// The cached rate is cleared before the base setup, so a stale rate from a previous run is never
  /// used.
  /// </summary>
  protected override void OnEnable()
  {
    m_defaultChargePerSecond = 0.0f;
    base.OnEnable();
  }

  public float GetDuration()
  {
    float result = 0.0f;
    if (IsValidUpgradeLevel(CurrentLevel)) {
      result = GetUpgrade(CurrentLevel).Duration;
    }

    return result;
  }

  public float GetMultiplier()
  {
    float result = 0.0f;
    if (IsValidUpgradeLevel(CurrentLevel)) {
      result = GetUpgrade(CurrentLevel).BoostMultipler;
    }

    return result;
  }

  /// <summary>
  /// Caches the booster's cost at activation. Max level uses it as the base rate for extra charge.
  /// </summary>
  public override void Apply()
  {
    m_duration = GetDuration();
    m_timer = m_duration;
    Ship.Instance.Movement.ComboBoostMultipler = GetMultiplier();
    m_defaultChargePerSecond = Ship.Instance.Booster.EnergyCostPerSecond;
  }

  /// <summary>
  /// Only at max level and while active, the booster gains extra charge per second. While charging
  /// it gets the cost times the multiplier (10 * 0.5 = 5), otherwise the full cost.
  /// </summary>
  public override bool Update()
  {
    bool result = base.Update();
    if (result && AtMaxLevel)
    {
      if (Ship.Instance.Booster.IsCharging) {
        Ship.Instance.Booster.AdditionalEnergyChargePerSecond = m_defaultChargePerSecond * BoostingCostWhileChargingMultiplier;
      } else {
        Ship.Instance.Booster.AdditionalEnergyChargePerSecond = m_defaultChargePerSecond;
      }
    }

    return result;
  }

  /// <summary>
  /// Extra charge is cleared only at max level, the only case where Update sets it.
  /// </summary>
  public override void Disable()
  {
    m_timer = 0.0f;
    Ship.Instance.Movement.ComboBoostMultipler = 1.0f;
    if (AtMaxLevel)
    {
      Ship.Instance.Booster.AdditionalEnergyChargePerSecond = 0.0f;
    }
  }

  public override CostType GetUpgradeCostType()
  {
    CostType result = CostType.None;
    // A locked powerup checks level 0, which is never valid, so it reports no type and a cost of
    // 0.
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
    return Unlocked ? UILocalise.GetLocalizedString(StatDescriptionA, GetMultiplier()) : string.Empty;
  }

  public override string GetStatDescriptionB()
  {
    return Unlocked ? UILocalise.GetLocalizedString(StatDescriptionB, GetDuration()) : string.Empty;
  }

  /// <summary>
  /// Returns the localized upgrade description for this powerup at the next level.
  /// The data used to determine the description is the difference between the stats of the next level and the current level.
  /// The string will be empty if max level.
  /// </summary>
  /// <returns></returns>
  public override string GetUpgradeDescription()
  {
    // Shows the next level's absolute value, not the gain, and only the first stat that rises.
    // Duration is checked before the multiplier.
    ComboBoostUpgrade currentUpgrade = GetUpgrade(CurrentLevel);
    ComboBoostUpgrade nextUpgrade = GetUpgrade(NextLevel);

    if (currentUpgrade == null || nextUpgrade == null) {
      return string.Empty;
    }

    if (nextUpgrade.Duration > currentUpgrade.Duration) {
      return UILocalise.GetLocalizedString(StatDescriptionB + "_UPGRADE", nextUpgrade.Duration);
    }

    if (nextUpgrade.BoostMultipler > currentUpgrade.BoostMultipler) {
      return UILocalise.GetLocalizedString(StatDescriptionA + "_UPGRADE", nextUpgrade.BoostMultipler);
    }

    return string.Empty;
  }

  /// <summary>
  /// Returns the upgrade level for the level specified (value entered cannot exceed the maximum level for this powerup).
  /// Returns null if beyond the range.
  /// </summary>
  /// <param name="level"></param>
  private ComboBoostUpgrade GetUpgrade(int level)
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
