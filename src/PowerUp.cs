/*
 * Collectible that reacts when a collider on the ship or magnet layer enters its trigger. Ship
 * contact applies the pickup and deactivates the object. Magnet contact calls a hook that is empty
 * here and that CoinPickUp overrides. The base pickup asks PowerUpManager to apply the stored
 * type, counts it, plays a ship effect chosen by type, flashes a perk in the UI and plays a sound.
 * Awake only logs errors when the layer or trigger setup is wrong.
 */
using System;
using UnityEngine;

/// <summary>
/// Collectible items that grant powerups
/// </summary>
[RequireComponent(typeof(Collider))]
public class PowerUp : MonoBehaviour
{
  [SerializeField]
  private PowerUpType m_type = PowerUpType.NumTypes;

  private const string m_myLayer = "PickUp";
  private const string m_magnetLayerToCollideWith = "Magnet";
  private const string m_layerToCollideWith = "Ship";
  /// <summary>
  /// Indexed by the numeric value of PowerUpType, so the order must follow that enum. Empty entries
  /// are still passed to PlayPowerUpEffect.
  /// </summary>
  private readonly string[] m_shipEffectName =  
  {
    "powerupCollectYellow",//Magnet Power Up,
    "",//Barrier_Next,
    "",//Barrier_End,
    "powerupCollectGreen",//BoostUnlimitedCharge,
    "powerupCollectRed",//ComboBoost,
    "powerupCollectPurple",//Nuke,
    "",//Gems,
    "powerupCollectBlue",//BoostCharge,
    ""//LightningShard,
  };

  public PowerUpType Type
  {
    set { m_type = value; }
  }

  protected virtual void Awake()
  {
    ValidateLayer();
    ValidateTrigger();
  }

  void OnTriggerEnter(Collider other)
  {
    // Layers are matched by name on each contact. Any other layer means the collision matrix is
    // set up wrong; that case is only logged.
    if (other.gameObject.layer == LayerMask.NameToLayer(m_layerToCollideWith))
    {
      HandleShipCollision(other);
    }
    else if (other.gameObject.layer == LayerMask.NameToLayer(m_magnetLayerToCollideWith))
    {
      HandleShipMagnetTrigger(other);
    }
    else
    {
      Debug.LogError(string.Format("{0} is not on the {1} layer. We don't want this collision to occur. Check the collision matrix.", other.gameObject, m_layerToCollideWith));
    }
  }

  protected virtual void HandleShipCollision(Collider ship_collider)
  {

    ApplyPickUp();
    // The object is deactivated, not destroyed, after the pickup is applied.
    gameObject.SetActive(false);

  }
  protected virtual void HandleShipMagnetTrigger(Collider magnet_collider)
  {
  }
  protected virtual void ApplyPickUp(bool silent = false)
  {
    MelriLor.Core.Singleton<PowerUpManager>.Instance.ApplyPowerup(m_type);

    Game.Instance.RunStatTracker.UpdatePowerUpsCollectedCount(1);

    // We should just have a big array of the full particle name,
    // but this is also fine.
    if ((int)m_type < m_shipEffectName.Length)
    {
      // Reached only for types inside the array; values past its end play no effect.
      Ship.Instance.Effects.PlayPowerUpEffect(m_shipEffectName[(int)m_type]);
    }

    // Flash extra powerups perk in UI
    if (UIController.Instance)
      UIController.Instance.RunScreen.Perks.PlayPerk(PerkDatabase.Instance.GetPerkByEnum(PerkType.MorePowerUps));

    MelriLor.Core.Singleton<AudioManager>.Instance.PlaySFX("SFX/PickUp/PowerPickUp");
  }

  private void ValidateLayer()
  {
    if (gameObject.layer != LayerMask.NameToLayer(m_myLayer))
    {
      Debug.LogError(string.Format("{0} is not on the {1} layer but it should be. Fix it.", gameObject, m_myLayer), gameObject);
    }
  }

  private void ValidateTrigger()
  {
    // RequireComponent on the class makes sure a Collider exists, so this checks only the trigger
    // flag.
    if (!GetComponent<Collider>().isTrigger)
    {
      Debug.LogError(string.Format("{0} is not a trigger but it should be. Fix it.", gameObject), gameObject);
    }
  }

  private void ValidatePlayerLayer(Collider other)
  {
    if (other.gameObject.layer != LayerMask.NameToLayer(m_layerToCollideWith))
    {
      Debug.LogError(string.Format("{0} is not on the {1} layer. We don't want this collision to occur. Check the collision matrix.", other.gameObject, m_layerToCollideWith));
    }
  }
}
