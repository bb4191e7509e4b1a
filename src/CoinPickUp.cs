/*
 * Moves a coin toward the ship in one of two animated modes and credits it when it is collected. A
 * magnet trigger starts the homing mode, and EnableCoinCacheEffect starts a scripted burst that
 * moves around the ship along animation curves. Each mode advances by one fixed step per call of
 * UpdateMagnetEffect or UpdateCoinCacheEffect, and the two flags exposed as properties tell which
 * mode is running. ApplyPickUp turns the coin into coins or shards through statics shared by every
 * coin, plays effects and audio, clears both flags and deregisters the coin from CoinManager.
 */
using UnityEngine;

public class CoinPickUp : PowerUp
{
  [SerializeField]
  private int m_currencyValue = 1;
  [SerializeField]
  private float m_coinCacheMovementPeriod = 0.6f;
  [SerializeField]
  private AnimationCurve m_coinCacheOffsetMovementRatioY;
  [SerializeField]
  private AnimationCurve m_coinCacheOffsetMovementRatioZ;
  [SerializeField]
  private AnimationCurve m_coinCacheExpansionMovementRatio;
  [SerializeField]
  private float m_coinCacheExpansionDistance = 30.0f;
  /// <summary>
  /// Current orientation of the cache burst. Every update pre-multiplies it by the change below, so
  /// the burst spins by that step each call and the expansion vector turns with it.
  /// </summary>
  Quaternion coin_cache_expansion_rotation = Quaternion.identity;
  Quaternion coin_cache_expansion_rotation_change = Quaternion.identity;
  bool coin_cache_effect_active = false;
  /// <summary>
  /// When false, the final pickup of a cache coin is silent, so only coins flagged at enable time
  /// play the ship effect.
  /// </summary>
  bool coin_cache_trigger_effect = false;
  float coin_cache_effect_timer = 0;
  float coin_cache_effect_period = 0;
  float coin_cache_max_expansion_distance = 0;
  bool magnet_effect_active = false;
  GameObject ship_object;
  [SerializeField]
  private float m_coinCacheOffsetY = 10.0f;
  [SerializeField]
  private float m_coinCacheOffsetZ = 100.0f;
  [SerializeField]
  private float m_coinCacheMinScale = 2.0f;
  [SerializeField]
  private float m_coinCacheMaxScale = 5.0f;

  /// <summary>
  /// Shared by all coins. It is used as the multiplier unless both managers are cached and the coin
  /// doubler is inactive; in that case the feature manager's value replaces it.
  /// </summary>
  public static int CoinMultipler = 1;
  /// <summary>
  /// Bonus coins added to each pickup, only while the fast money perk conditions hold.
  /// </summary>
  public static int AdditionalCoinageFromPerk = 0;

  /// <summary>
  /// Looked up once by the first coin to wake, then reused by every coin.
  /// </summary>
  static PremiumManager premium_manager;
  static FeatureManager feature_manager;

  /// <summary>
  /// While true (GemData sets it for its max-level duration), a pickup counts m_currencyValue as
  /// shards and skips multipliers and perks.
  /// </summary>
  public static bool IsGemEffectOn;

  /// <summary>
  /// Added to the booster energy on every pickup when positive, in both coin and shard mode.
  /// </summary>
  public static float ChargeEnergy = 0;

  public bool CoinCacheEffectActive { get { return coin_cache_effect_active; } }
  public bool MagnetEffectActive { get { return magnet_effect_active; } }

  protected override void Awake()
  {
    base.Awake();
    magnet_effect_active = false;
    coin_cache_effect_active = false;
    if (premium_manager == null)
    {
      premium_manager = MelriLor.Core.Singleton<PremiumManager>.Instance;
    }
    if (feature_manager == null)
    {
      feature_manager = FeatureManager.Instance;
    }
  }

  /// <summary>
  /// Advances the cache burst by one fixed step. Until the period runs out, the coin is placed
  /// relative to the ship on each call, so it travels with the ship. After that it is credited and
  /// destroyed.
  /// </summary>
  public void UpdateCoinCacheEffect()
  {
    coin_cache_effect_timer += Time.fixedDeltaTime;
    if (coin_cache_effect_timer >= coin_cache_effect_period)
    {
      // Silent is the inverse of the trigger flag. coin_cache_effect_active is still true at this
      // point, so a non-silent pickup plays the big effect.
      ApplyPickUp(!coin_cache_trigger_effect);
      DestroyCoin(gameObject);
    }
    else
    {
      coin_cache_expansion_rotation = coin_cache_expansion_rotation_change * coin_cache_expansion_rotation;
      // Normalised progress used to sample all three curves; a timer of 0.3 in a 0.6 period gives
      // 0.5.
      float time_ratio = coin_cache_effect_timer / coin_cache_effect_period;
      float offset_ratio_y = m_coinCacheOffsetMovementRatioY.Evaluate(time_ratio);
      float offset_ratio_z = m_coinCacheOffsetMovementRatioZ.Evaluate(time_ratio);
      float expansion_ratio = m_coinCacheExpansionMovementRatio.Evaluate(time_ratio);
      Vector3 offset = new Vector3(0, offset_ratio_y * m_coinCacheOffsetY, offset_ratio_z * m_coinCacheOffsetZ);
      Vector3 expansion = new Vector3(0, 0, expansion_ratio * coin_cache_max_expansion_distance);
      // Ship position, plus a fixed offset of 10 units forward and 0.5 down, plus the curve
      // offset, plus the expansion distance pushed out along the current spin direction.
      transform.position = ship_object.transform.position + coin_cache_ship_collision_offset + offset + ((coin_cache_expansion_rotation) * expansion);
      transform.rotation = coin_cache_expansion_rotation;
      // Scale follows the Z curve, not time. With min 2 and max 5, a Z ratio of 0.5 gives 2 + 0.5
      // * 3 = 3.5.
      transform.localScale = Vector3.one * (m_coinCacheMinScale + offset_ratio_z * (m_coinCacheMaxScale - m_coinCacheMinScale));
    }
  }

  private void DestroyCoin(GameObject gameObject)
  {
    CoinManager.Instance.DeregisterCoin(transform);
    GameObject.Destroy(gameObject);
  }

  /// <summary>
  /// Steers the coin toward a point just ahead of and below the ship. The sideways move is timed so
  /// the coin arrives as the ship reaches the coin's depth.
  /// </summary>
  public void UpdateMagnetEffect()
  {
    Vector3 speed = Ship.Instance.Velocity;
    if (speed.z <= 0.0f)
    {
      return; // we only want this to happen if the ship is moving forward in Z.
      // if we do this in reverse, the magnet talks stupid math that will
      // cause us an infinite loop where we // never get to our end position
      // and actually are moving farther away from it.
    }
    Vector3 ship_position = ship_object.transform.position;
    // The target point is 5 units ahead of the ship and 0.5 below it. During the detach phase it
    // is raised 3 more units, so the coin first rises.
    ship_position += ship_collision_offset;
    if (detach_timer > 0.0f)
    {
      ship_position.y += detach_timer_target_offset_y;
    }
    Vector3 target_position_delta = ship_position - transform.position;
    // Time the ship needs to close the Z gap; a coin 30 units ahead of the target at speed 100
    // gives 0.3 seconds. The value is negative when the coin is already behind the target.
    float movement_period = -target_position_delta.z / speed.z;
    // A coin at or behind the target uses 0.1 seconds. This pulls x and y in quickly instead of
    // dividing by zero or by a negative time.
    if (movement_period <= 0.0f)
    {
      movement_period = min_detach_timer;
    }
    Vector3 goal_velocity = Vector3.zero;
    float goal_scale = initial_scale;

    goal_velocity.x = target_position_delta.x / movement_period;
    goal_velocity.y = target_position_delta.y / movement_period;
    goal_velocity.z = 0.0f; // we never want the Z position to move.

    // In the last 0.3 seconds the coin moves forward at 60% of ship speed and shrinks. With
    // initial scale 1 and 0.15 seconds left, the scale is 0.25 + 0.5 * 0.75 = 0.625, and it falls
    // toward 0.25 as the time runs out.
    if (movement_period < presentation_length)
    {
      goal_velocity.z = speed.z * presentation_z_follow_factor;
      goal_scale = initial_scale * min_presentation_scale + (movement_period / presentation_length * (initial_scale * 0.75f));
    }

    // During the detach phase x and y ease toward the goal at rate 5; afterwards the rate is 20,
    // so the coin closes in quickly once it has detached.
    if (detach_timer > 0.0f)
    {
      detach_timer -= Time.fixedDeltaTime;
      velocity.x = Mathf.Lerp(velocity.x, goal_velocity.x, x_lerp_speed * Time.fixedDeltaTime);
      velocity.y = Mathf.Lerp(velocity.y, goal_velocity.y, y_lerp_speed * Time.fixedDeltaTime);
    }
    else
    {
      velocity.x = Mathf.Lerp(velocity.x, goal_velocity.x, x_lerp_speed_fast * Time.fixedDeltaTime);
      velocity.y = Mathf.Lerp(velocity.y, goal_velocity.y, y_lerp_speed_fast * Time.fixedDeltaTime);

    }
    velocity.z = Mathf.Lerp(velocity.z, goal_velocity.z, z_lerp_speed * Time.fixedDeltaTime);


    Vector3 goal_position = transform.position + velocity * Time.fixedDeltaTime;
    // The coin's Z is never allowed below the target's, so it cannot fall behind the ship.
    if (goal_position.z < ship_position.z)
    {
      goal_position.z = ship_position.z;
    }
    transform.position = goal_position;
    transform.localScale = new Vector3(goal_scale, goal_scale, goal_scale);
  }
  /// <summary>
  /// Starts homing once. The guard leaves coins that are already homing or in a cache burst
  /// untouched.
  /// </summary>
  protected override void HandleShipMagnetTrigger(Collider magnet_collider)
  {
    if (!coin_cache_effect_active && !magnet_effect_active) // if it's already collected, we don't need to keep checking it.
    {
      magnet_effect_active = true;
      ship_object = Game.Instance.Ship.gameObject;
      initial_scale = transform.localScale.x;
      velocity = Vector3.zero;


      Vector3 ship_position = ship_object.transform.position;
      ship_position += ship_collision_offset;
      float offset_z = ship_position.z - transform.position.z;
      // Detach time grows with Z distance: 0.1 seconds plus 0.4 seconds per 300 units. A coin 150
      // units away therefore rises for 0.3 seconds.
      detach_timer = min_detach_timer + Mathf.Abs(offset_z) / max_detach_timer_distance * 0.4f;

    }
  }
  /// <summary>
  /// Credits the coin without calling the base method, so no powerup is applied. The value goes to
  /// the coin or shard stats and events instead.
  /// </summary>
  protected override void ApplyPickUp(bool silent)
  {
    if (!IsGemEffectOn)
    {
      int coinMultiplier = CoinMultipler;
      // The feature manager's multiplier applies only while both managers exist and the coin
      // doubler is off. With a value of 1 and a feature multiplier of 3, the coin is worth 3, plus
      // the perk bonus if it applies.
      if (premium_manager != null && feature_manager != null && !premium_manager.CoinDoublerActive)
      {
        coinMultiplier = feature_manager.CoinMultiplier;
      }

      int coinageAmount = m_currencyValue * coinMultiplier;

      if (IsUsingFastMoneyPerk())
      {
        ApplyFastMoneyPerk(ref coinageAmount);
      }

      Game.Instance.RunStatTracker.UpdateCoinsCollectedCount(coinageAmount);
      if (Game.Instance.Ship.Magnet.IsActive)
      {
        Game.Instance.RunStatTracker.UpdateCoinsCollectedWithMagnetCount(coinageAmount);
      }

      if (GameEventManager.Instance.CoinPickedUp != null)
        GameEventManager.Instance.CoinPickedUp(coinageAmount);
      else
        Debug.LogWarning(string.Format("Nothing is listening to {0}.", GameEventManager.Instance.CoinPickedUp), gameObject);
    }
    else
    {
      Game.Instance.RunStatTracker.UpdateShardCollectedCount(m_currencyValue);

      if (GameEventManager.Instance.GemPickedUp != null)
        GameEventManager.Instance.GemPickedUp(m_currencyValue);
      else
        Debug.LogWarning(string.Format("Nothing is listening to {0}.", GameEventManager.Instance.GemPickedUp), gameObject);
    }

    if(ChargeEnergy > 0)
      Ship.Instance.Booster.Energy += ChargeEnergy;

    // This check runs before the flags are cleared below, so a coin that ends a cache burst plays
    // the big effect.
    if (!silent)
    {
      if (coin_cache_effect_active)
      {
        Ship.Instance.Effects.PlayCoinEffectBig();
      }
      else
      {
        Ship.Instance.Effects.PlayCoinEffect();
      }

    }

    // One audio event serves all coins. It is created on the first pickup and replayed if it has
    // stopped. It restarts only after playing longer than 0.1 seconds, so pickups in quick
    // succession do not retrigger it.
    if (PickUpAudioEvent == null) {
      PickUpAudioEvent = MelriLor.Core.Singleton<AudioManager>.Instance.PlaySFX("SFX/PickUp/CoinPickUp");
    } else if (!PickUpAudioEvent.IsPlaying) {
      PickUpAudioEvent.Play(false);
    } else if (PickUpAudioEvent.PlayTime > min_detach_timer) {
      PickUpAudioEvent.Restart();
      ((Audio.AudioPlayingEvent)PickUpAudioEvent).Event.Play();
    }

    // Cleared so the properties no longer report this coin as moving.
    coin_cache_effect_active = false;
    magnet_effect_active = false;

    CoinManager.Instance.DeregisterCoin(transform);
  }

  /// <summary>
  /// True only when the perk is equipped and the ship is either boosting or faster than the
  /// cruising gear's top Z speed.
  /// </summary>
  private bool IsUsingFastMoneyPerk()
  {
    bool perk_active = MelriLor.Core.Singleton<PerkManager>.Instance.IsPerkEquipped(PerkType.FastMoney);
    bool is_boosting = Ship.Instance.Booster.IsBoosting || (Ship.Instance.Velocity.z > Ship.Instance.Transmission.CruisingGear.MaxVelocityZ);
    return perk_active && is_boosting;
  }

  private void ApplyFastMoneyPerk(ref int coinsEarned)
  {
    coinsEarned = coinsEarned + AdditionalCoinageFromPerk;

    if (UIController.Instance)
      UIController.Instance.RunScreen.Perks.PlayPerk(PerkType.FastMoney);
  }

  /// <summary>
  /// Ship-relative target for magnet homing. Cache bursts use the offset below, which is 5 units
  /// further ahead.
  /// </summary>
  Vector3 ship_collision_offset = new Vector3(0, -0.5f, 5.0f);
  Vector3 coin_cache_ship_collision_offset = new Vector3(0, -0.5f, 10.0f);
  Vector3 velocity = new Vector3(0, 0, 0);
  /// <summary>
  /// Also used as the fallback magnet time and as the audio restart threshold.
  /// </summary>
  const float min_detach_timer = 0.1f;
  const float max_detach_timer = 0.5f;
  const float max_detach_timer_distance = 300.0f;
  const float detach_timer_target_offset_y = 3.0f;
  float initial_scale = 1.0f;
  float detach_timer = 0.0f;
  const float presentation_length = 0.3f;
  const float min_presentation_scale = 0.25f;
  const float presentation_z_follow_factor = 0.6f;
  const float x_lerp_speed = 5.0f;
  const float x_lerp_speed_fast = 20.0f;
  const float y_lerp_speed = 5.0f;
  const float y_lerp_speed_fast = 20.0f;
  const float z_lerp_speed = 5.0f;
  /// <summary>
  /// Starts a cache burst. It stores the spin and sets the reach to max_expansion_ratio times
  /// m_coinCacheExpansionDistance (0.5 gives 15 with the default of 30). The burst runs for the
  /// movement period plus timer_offset.
  /// </summary>
  public void EnableCoinCacheEffect(Quaternion initial_rotation, Quaternion rotation_change, float timer_offset, float max_expansion_ratio, bool trigger_effect)
  {
    coin_cache_expansion_rotation = initial_rotation;
    coin_cache_expansion_rotation_change = rotation_change;
    coin_cache_max_expansion_distance = max_expansion_ratio * m_coinCacheExpansionDistance;
    coin_cache_effect_active = true;
    coin_cache_trigger_effect = trigger_effect;
    coin_cache_effect_timer = 0.0f;
    coin_cache_effect_period = m_coinCacheMovementPeriod + timer_offset;
    ship_object = Game.Instance.Ship.gameObject;
    // The box collider is turned off so the ship cannot collect the coin by touch during the
    // burst.
    BoxCollider collider = GetComponent<BoxCollider>();
    if (collider != null)
    {
      collider.enabled = false;
    }
    CoinManager.Instance.RegisterCoin(transform);
    // Runs one step right away, so the coin is placed at its start position before the next
    // update.
    UpdateCoinCacheEffect();
  }

  /// <summary>
  /// Static, so every coin shares one pickup sound.
  /// </summary>
  private static Audio.IPlayingAudioEvent PickUpAudioEvent;

}
