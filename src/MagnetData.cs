using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds all informations about upgrades level/descriptions/cost for the magnet.
/// </summary>
public class MagnetData : PowerUpData
{
  [Serializable]
  public class MagnetUpgrade : PowerUpData.PowerUpUpgradeCost
  {
    public float Duration;
    public float Radius;
  }

  public List<MagnetUpgrade> Upgrades;
  public float BoostedRadius = 300f;

  bool m_isBoosted;

  /// <summary>
  /// The boost flag is cleared after base setup so each run starts on the normal radius.
  /// </summary>
  protected override void OnEnable()
  {
    base.OnEnable();
    m_isBoosted = false;
  }

  public float GetDuration()
  {
    float result = 0.0f;
    if (IsValidUpgradeLevel(CurrentLevel)) {
      result = GetUpgrade(CurrentLevel).Duration;
    }

    return result;
  }

  public float GetRadius()
  {
    float result = 0.0f;
    if (IsValidUpgradeLevel(CurrentLevel)) {
      result = GetUpgrade(CurrentLevel).Radius;
    }

    return result;
  }

  /// <summary>
  /// The magnet is reset before the level radius is added. Max level checks the full-charge boost
  /// at once, not waiting for the next Update.
  /// </summary>
  public override void Apply()
  {
    m_duration = GetDuration();
    m_timer = m_duration;
    Ship.Instance.Magnet.Reset();
    Ship.Instance.Magnet.AddRadius(GetRadius());
    if (AtMaxLevel)
    {
      ToggleMagnetRadius();
    }
  }

  public override void Disable()
  {
    m_isBoosted = false;
    Ship.Instance.Magnet.Reset();
  }

  public override bool Update()
  {
    bool result = base.Update();
    if (result && AtMaxLevel)
    {
      ToggleMagnetRadius();
    }
    return result;
  }

  /// <summary>
  /// Acts only when the full-charge state changes, so the radius is swapped once per change and not
  /// rebuilt every update. Each swap resets the magnet before adding the new radius.
  /// </summary>
  private void ToggleMagnetRadius()
  {
    if (Ship.Instance.Booster.IsFullyCharged && !m_isBoosted)
    {
      Ship.Instance.Magnet.Reset();
      Ship.Instance.Magnet.AddRadius(BoostedRadius);
      m_isBoosted = true;
    }
    else if (!Ship.Instance.Booster.IsFullyCharged && m_isBoosted)
    {
      Ship.Instance.Magnet.Reset();
      Ship.Instance.Magnet.AddRadius(GetRadius());
      m_isBoosted = false;
    }
  }

  public override CostType GetUpgradeCostType()
  {
    CostType result = CostType.None;
    // Unlike the other powerups, a locked magnet reports the cost and type of level 1, not none
    // and 0.
    int upgradeLevel = Unlocked ? NextLevel : 1;
    if (IsValidUpgradeLevel(upgradeLevel))
    {
      result = GetUpgrade(upgradeLevel).Type;
    }

    return result;
  }

    public override int GetUpgradeCost()
  {
    int upgradeLevel = Unlocked ? NextLevel : 1;

    int result = 0;
    if (IsValidUpgradeLevel(upgradeLevel))
    {
      result = GetUpgrade(upgradeLevel).CostAmount;
    }

    return result;
  }

  
  public  override string GetStatDescriptionA()
  {
    return Unlocked ? UILocalise.GetLocalizedString(StatDescriptionA, GetDuration()) : string.Empty;
  }

  public   override string GetStatDescriptionB()
  {
    return Unlocked ? UILocalise.GetLocalizedString(StatDescriptionB, GetRadius()) : string.Empty;
  }

  /// <summary>
  /// Returns the localized upgrade description for this powerup at the next level.
  /// The data used to determine the description is the difference between the stats of the next level and the current level.
  /// The string will be empty if max level.
  /// </summary>
  /// <returns></returns>
  public override string GetUpgradeDescription()
  {
    MagnetUpgrade currentUpgrade = GetUpgrade(CurrentLevel);
    MagnetUpgrade nextUpgrade = GetUpgrade(NextLevel);

    if (currentUpgrade == null || nextUpgrade == null) {
      return string.Empty;
    }

    // Shows the gain of the first stat that rises, with duration checked before radius.
    if (nextUpgrade.Duration > currentUpgrade.Duration) {
      return UILocalise.GetLocalizedString(StatDescriptionA + "_UPGRADE", nextUpgrade.Duration - currentUpgrade.Duration);
    }

    if (nextUpgrade.Radius > currentUpgrade.Radius) {
      return UILocalise.GetLocalizedString(StatDescriptionB + "_UPGRADE", nextUpgrade.Radius - currentUpgrade.Radius);
    }

    return string.Empty;
  }

  /// <summary>
  /// Returns the upgrade level for the level specified (value entered cannot exceed the maximum level for this powerup).
  /// Returns null if beyond the range.
  /// </summary>
  /// <param name="level"></param>
  private MagnetUpgrade GetUpgrade(int level)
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

  public override void PrintToScreen(float widthOffset, float heightOffset)
  {
    base.PrintToScreen(widthOffset, heightOffset);
    if (m_isBoosted)
    {
      Utils.LogToScreen("Radius: " + BoostedRadius + " (Boosted)", widthOffset, (heightOffset + 20));
    }
    else
    {
      Utils.LogToScreen("Radius: " + GetRadius(), widthOffset, (heightOffset + 20));
    }
  }
}
