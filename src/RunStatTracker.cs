/*
 * Collects the statistics of one run and reports them. Public Update methods each bump a counter,
 * fire the matching event with the new total and log when LogEvents is set. Awake subscribes to
 * the game-state, origin-move, section-end and pause events, and OnDestroy removes the same
 * handlers. Distance is the ship's z position plus the length banked from origin shifts, and
 * Update counts the tiles entered. ResetForFreshRun starts a run, OnShipCrashed pushes results to
 * the leaderboard and profile, and ResetForRetry rolls the run back to the last section start.
 */
using UnityEngine;
using System;
using Profile;
using MelriLor.Core;
using UnityEngine.Events;

public class RunStatTracker : MonoBehaviour
{
    public bool LogEvents = false;
    /// <summary>
    /// Rounded sum of the ship's current z and the distance banked by OnOriginReset, so the value
    /// keeps growing after the level is shifted back toward the origin. Example: 350.4 banked plus
    /// z 120.3 gives 471.
    /// </summary>
    public int DistanceTravelled
    {
        get
        {
            return Mathf.RoundToInt(Ship.Instance.BodyTransform.position.z + (float)m_distanceTravelled);
        }
    }
    public int ZoneReached = 0;
    public int JumpCount = 0;
    public int ObstaclesHitInSection = 0;
    public int FullBoostBarUsedCount = 0;
    public int PursuerEvadedCount = 0;
    public int PerfectZoneCount = 0;
    public int MysteryObjectsPickedUpCount = 0;
    public int PowerUpsPickedUpCount = 0;
    public int CoinsCollectedWithMagnetCount = 0;
    public int BoostInAirCount = 0;
    public bool WasVideoRetry = false;
    public int FirstPursuerEvade = 0;
    public int LastPursuerEvade = 0;
    public Vector3 DeathLocalTileOffset = Vector3.zero;
    public string DeathTileName = string.Empty;
    public Vector3 DeathGlobalPosition = Vector3.zero;
    public bool DeathByPursuer = false;
    public int DeathSection = 0;

    /// <summary>
    /// Raised by UpdateDistanceTravelled with the whole-unit step of that call and the current
    /// DistanceTravelled.
    /// </summary>
    public event Action<int, int> DistanceTravelledEvent;
    public event Action<int> DistanceTravelledInAirEvent;


    public event Action<int> ZoneReachedEvent;
    public event Action<int> JumpEvent;
    public event Action<int> ObstaclesHitEvent;
    public event Action<int> FullBoostBarUsedEvent;
    public event Action<int> PursuerEvadedEvent;
    public event Action<int> PerfectZoneEvent;
    public event Action<int> BoostInAirEvent;
    public event Action<int,int> CoinCollectedEvent;
    public event Action<int,int> CoinCollectedWithMagnetEvent;
    public event Action<int,int> ShardCollectedEvent;
    public event Action<int, int> PowerUpCollectedEvent;
    public event Action<int,int> MysteryObjectCollectedEvent;

    /// <summary>
    /// Run distance banked by AccumulateDistance; ResetForRetry takes the banked origin shift back
    /// out of it.
    /// </summary>
    public ObfuscatedInt TotalDistanceTravelled
    {
        get;
        set;
    }
    public ObfuscatedInt SoftCurrencyAccumulated
    {
        get;
        set;
    }
    public ObfuscatedInt HardCurrencyAccumulated
    {
        get;
        set;
    }

    // Run Summary
    // On Death Report, these are acquired.
    private float m_totalPlayTime = 0.0f;
    /// <summary>
    /// m_totalPlayTime counts while m_trackPlayTime is set and restarts at zero on each reset.
    /// m_currentRunTime only starts in the Run game state and is rewound to m_timeAtStartOfSection
    /// on retry.
    /// </summary>
    private float m_currentRunTime = 0.0f;
    private float m_timeAtStartOfSection = 0.0f;
    private bool m_trackPlayTime = false;
    private bool m_trackRunTime = false;

    private int m_greatestDistance = 0;
    private int m_retryCount = 0;
    private int m_bestDistanceThisPlayThrough = 0;

    /// <summary>
    /// Booster energy recorded at each section end and restored by ResetForRetry.
    /// </summary>
    private float m_boostChargeAtStartOfSection = 0.0f;

    /// <summary>
    /// Two thousand units per counted tile minus one thousand. Three tiles give 5000 and zero tiles
    /// give -1000. This value is sent in the leaderboard tag on crash.
    /// </summary>
    public float GetMaxPossibleDistance()
    {
        return (tileCount * ( 2000 )) - 1000;
    }

    public int GreatestDistance
    {
        get { return m_greatestDistance; }
        set { m_greatestDistance = value; }
    }

    /// <summary>
    /// Total of the absolute z offsets of all origin shifts this run. It is the part of
    /// DistanceTravelled that the ship's position no longer holds.
    /// </summary>
    private ObfuscatedFloat m_distanceTravelled = (ObfuscatedFloat)0f;

    public int BestDistanceThisPlayThrough
    {
        get { return m_bestDistanceThisPlayThrough; }
        // Keeps the larger of the old and new value, so assigning a lower distance has no effect;
        // ResetForFreshRun writes the field directly to zero instead.
        set
        {
            m_bestDistanceThisPlayThrough = value > m_bestDistanceThisPlayThrough ? value : m_bestDistanceThisPlayThrough;
        }
    }

    public bool IsRetry
    {
        get { return m_retryCount > 0; }
    }

    public float RunDuration
    {
        get { return m_totalPlayTime; }
    }

    public float AccumRunDuration
    {
        get { return m_currentRunTime; }
    }

    public int AchievementsCompleted
    { 
        get;
        private set;
    }

    public int DailyMissionsCompleted
    {
        get;
        private set;
    }

    public int PerkSetUsed
    {
        get;
        set;
    }

    /// <summary>
    /// Bit mask of power-up types used. PowerUpUsed sets bit (int)type, so types 0 and 3 give 9.
    /// </summary>
    public int PowerUpsUsed
    {
        get;
        private set;
    }

    /// <summary>
    /// Zone number a fresh run starts in; SetStatsForGlideIn only skips zones while the run is
    /// still in this zone.
    /// </summary>
    private const int m_defaultSection = 1;

    // this constructor makes sure that runStatTracker cannot be
    // initialised outside of this class (private)
    private RunStatTracker() 
    {
        TotalDistanceTravelled = (ObfuscatedInt)0;
        SoftCurrencyAccumulated = (ObfuscatedInt)0;
        HardCurrencyAccumulated = (ObfuscatedInt)0;

        // We don't want to save these how many times we have played, just use the profile value for presentation.
        m_completedRuns = 0;
    }

    /// <summary>
    /// The singleton managers must already exist when this component wakes, and each handler added
    /// here is removed again in OnDestroy.
    /// </summary>
    private void Awake()
    {
        GameEventManager.Instance.StateChanged += OnGameStateChange;
        GameEventManager.Instance.LevelOriginMoved += OnOriginReset;
        GameEventManager.Instance.EndSection.AddListener(OnSectionEnd);
        PauseManager.PauseToggled += OnPauseToggled;
    }

    private void OnDestroy()
    {
        GameEventManager.Instance.StateChanged -= OnGameStateChange;
        GameEventManager.Instance.LevelOriginMoved -= OnOriginReset;
        GameEventManager.Instance.EndSection.RemoveListener(OnSectionEnd);
        PauseManager.PauseToggled -= OnPauseToggled;
    }

    /// <summary>
    /// Each timer advances by frame time only while its flag is set, so pausing stops both. Tile
    /// counting runs every frame regardless of the flags.
    /// </summary>
    private void Update()
    {
        if (m_trackPlayTime)
        {
            m_totalPlayTime += Time.deltaTime;
        }
        if (m_trackRunTime)
        {
            m_currentRunTime += Time.deltaTime;
        }
        UpdateTileCount();
    }

    /// <summary>
    /// Clears every per-run counter and starts the play timer. GreatestDistance takes the
    /// leaderboard score when that is nonzero, with -1 treated as no score, and otherwise the
    /// profile's greatest distance. currentTileZ is set to -1 so the first tile seen is counted.
    /// </summary>
    public void ResetForFreshRun()
    {
        TotalDistanceTravelled = (ObfuscatedInt)0;
        m_distanceTravelled = (ObfuscatedFloat)0f;
        m_previousDeltaDistanceFraction = 0;
        SoftCurrencyAccumulated = (ObfuscatedInt)0;
        HardCurrencyAccumulated = (ObfuscatedInt)0;
        ZoneReached = m_defaultSection;
        JumpCount = 0;
        ObstaclesHitInSection = 0;
        FullBoostBarUsedCount = 0;
        PursuerEvadedCount = 0;
        PerfectZoneCount = 0;
        MysteryObjectsPickedUpCount = 0;
        PowerUpsPickedUpCount = 0;
        CoinsCollectedWithMagnetCount = 0;
        BoostInAirCount = 0;

        AchievementsCompleted = 0;
        DailyMissionsCompleted = 0;
        PowerUpsUsed = 0;
        FirstPursuerEvade = 0;
        LastPursuerEvade = 0;

        int leaderboardScore = LeaderboardManager.Instance.PlayersScore == -1 ? 0 : LeaderboardManager.Instance.PlayersScore;
        int personalBest = PlayerProfile.GameStatistics.GreatestDistance;
        GreatestDistance = leaderboardScore != 0 ? leaderboardScore : personalBest;
        m_bestDistanceThisPlayThrough = 0;
        
        m_totalPlayTime = 0.0f;
        m_trackPlayTime = true;

        m_retryCount = 0;
        WasVideoRetry = false;

        DeathLocalTileOffset = Vector3.zero;
        DeathTileName = string.Empty;
        DeathGlobalPosition = Vector3.zero;
        DeathByPursuer = false;
        DeathSection = 0;

        tileCount = 0;
        currentTileZ = -1;

        m_currentRunTime = 0.0f;
        m_timeAtStartOfSection = 0.0f;
        m_boostChargeAtStartOfSection = 0.0f;
    }

    public void ResetForRetry()
    {
        // remove retry progress from distance travelled.
        TotalDistanceTravelled = (ObfuscatedInt)((int)TotalDistanceTravelled - (int)((float)m_distanceTravelled));

        // retryTileCount holds the tiles entered since the last origin shift, so those are removed
        // from the count. The play timer then restarts and run time returns to the value recorded
        // at the last section end.
        tileCount -= retryTileCount;

        m_totalPlayTime = 0.0f;
        m_trackPlayTime = true;

        m_currentRunTime = m_timeAtStartOfSection;

        // With the PreCharged perk the booster keeps its current energy; otherwise it gets back
        // the charge it had when the section began.
        if (!PerkManager.Instance.IsPerkEquipped(PerkType.PreCharged) )
        {
            Game.Instance.Ship.Booster.Energy = m_boostChargeAtStartOfSection;
        }
    }

    /// <summary>
    /// Adds the current DistanceTravelled to the banked total on every call.
    /// </summary>
    public void AccumulateDistance()
    {
        // When death, usually. 
        TotalDistanceTravelled = (ObfuscatedInt)((int)TotalDistanceTravelled + DistanceTravelled);
    }

    /// <summary>
    /// Only entering the Run state has an effect here: it starts the run timer. Other states leave
    /// both timers as they are.
    /// </summary>
    public void OnGameStateChange(Game.GameState state)
    {
        switch (state)
        {
            case Game.GameState.Run:
            {
                m_trackRunTime = true;
                break;
            }
            default:
                break;
        }
    }

    /// <summary>
    /// Stops the run timer and posts the distance to the leaderboard with a tag of zone, tile count
    /// and maximum distance, for example "4,7,13000" for zone 4 and seven tiles. It then updates
    /// and saves the profile statistics, passes play time to daily missions and finally records
    /// where the ship died. The death fields are set only when the level generator exists and the
    /// current tile has a root.
    /// </summary>
    public void OnShipCrashed()
    {
        // fix timer on the run.
        m_trackRunTime = false;
        BestDistanceThisPlayThrough = DistanceTravelled;

        // Track leaderboards

        string tagText = string.Format("{0},{1},{2}", ZoneReached, tileCount, GetMaxPossibleDistance());
        LeaderboardManager.Instance.PostScore(DistanceTravelled, tagText, true);

        // increment game stats
        PlayerProfile.GameStatistics.PreviousDistance = DistanceTravelled;
        PlayerProfile.GameStatistics.GameCount++;
        PlayerProfile.GameStatistics.UpdateDaysPlayed();
        PlayerProfile.GameStatistics.TotalPlayTime += m_totalPlayTime;
        AchievementsManager.Instance.OnGameEnd();
        PlayerProfile.Save();

        // Push play time to daily missions
        DailyMissionManager.Instance.MissionTracker.AccumulateTime(m_totalPlayTime);

        // this needs to be last
        var levelGen = Game.Instance.LevelGenerator;
        if (levelGen != null)
        {
            DeathSection = levelGen.CurrentSection;

            Vector3 offset;
            var currentTile = levelGen.m_tiles.GetCurrentTile(out offset);
            var root = currentTile.GetRoot();
            if (root)
            {
                DeathLocalTileOffset = offset;
                DeathTileName = currentTile.GetTileData().name;
                DeathGlobalPosition = Ship.Instance.BodyTransform.position;
            }
        }
    }

    /// <summary>
    /// Runs when the level is moved back toward the origin. The shift length is banked so
    /// DistanceTravelled stays continuous. retryTileCount restarts, so ResetForRetry only removes
    /// tiles entered after this shift.
    /// </summary>
    void OnOriginReset(Vector3 offset)
    {
        m_distanceTravelled = (ObfuscatedFloat)((float)m_distanceTravelled + Mathf.Abs(offset.z));
        retryTileCount = 0;
    }

    /// <summary>
    /// currentTileZ holds the m_Y of the last tile seen. tileCount counts every change of it during
    /// the run, and retryTileCount counts the changes since the last origin shift.
    /// </summary>
    private int currentTileZ = -1;
    private int tileCount = 0;
    private int retryTileCount = 0;
    /// <summary>
    /// Counts a tile when the current tile's m_Y differs from the last one. A missing generator or
    /// tile skips the frame without changing anything.
    /// </summary>
    void UpdateTileCount()
    {
        var levelGen = Game.Instance.LevelGenerator;
        if (levelGen == null)
        {
            return;
        }

        Vector3 offset;
        Tile currentTile = levelGen.m_tiles.GetCurrentTile(out offset);

        if (currentTile == null)
        {
            return;
        }

        if (currentTileZ != currentTile.m_Y)
        {
            currentTileZ = currentTile.m_Y;
            tileCount++;
            retryTileCount++;
        }
    }

    /// <summary>
    /// Fraction of a unit left over from the last UpdateDistanceTravelled call and carried into the
    /// next one.
    /// </summary>
    float m_previousDeltaDistanceFraction = 0.0f;

    /// <summary>
    /// Adds the carried fraction, reports only whole units and keeps the rest. Example: 2.7 reports
    /// 2 and carries 0.7; a following 1.5 becomes 2.2, reports 2 and carries 0.2. The profile
    /// distance and the one-run achievement check are updated on every call.
    /// </summary>
    public void UpdateDistanceTravelled(float deltaDistance)
    {

        deltaDistance += m_previousDeltaDistanceFraction;
        float deltaDistanceInt = Mathf.Floor(deltaDistance);
        m_previousDeltaDistanceFraction = deltaDistance - deltaDistanceInt;

        if(DistanceTravelledEvent != null)
        {
            DistanceTravelledEvent((int)deltaDistanceInt, DistanceTravelled);
        }

        PlayerProfile.GameStatistics.AddDistance((int)deltaDistance);
        AchievementsManager.Instance.UpdateSubset(AchievementsManager.AchievementType.TravelOneRun);
    }

    /// <summary>
    /// Reports the air distance truncated to int and adds this frame's time, not the distance, to
    /// the profile's time in air.
    /// </summary>
    public void UpdateDistanceTravelledInAir( float deltaDistance)
    {
        if (DistanceTravelledInAirEvent != null)
        {
            DistanceTravelledInAirEvent((int)deltaDistance);
        }
        PlayerProfile.GameStatistics.AddTimeInAir( Time.deltaTime );
    }

    /// <summary>
    /// Passes the pause state to the tracker held by Game.Instance, which stops or restarts both
    /// timers.
    /// </summary>
    private void OnPauseToggled(bool isPaused)
    {
        if (isPaused)
        {
            Game.Instance.RunStatTracker.PausePlayTimeTracking();
        }
        else
        {   
            Game.Instance.RunStatTracker.ResumePlayTimeTracking();
        }
    }

    /// <summary>
    /// Runs on the section-end event. The zone number goes up, and UpdateZoneReachedEvent checks
    /// and clears the obstacle count. The run time and boost charge stored here are what
    /// ResetForRetry restores.
    /// </summary>
    private void OnSectionEnd()
    {
        ZoneReached++;
        UpdateZoneReachedEvent( ZoneReached );

        m_timeAtStartOfSection = AccumRunDuration;
        m_boostChargeAtStartOfSection = Game.Instance.Ship.Booster.Energy;
    }

    public void UpdateZoneReachedEvent( int zoneIndex )
    {
        if(ZoneReachedEvent != null)
        {
            ZoneReachedEvent( zoneIndex );
        }

        if (LogEvents)
        {
            Debug.Log( String.Format("Zone reached: {0}", zoneIndex));
        }

        // A section with no obstacle hits counts as perfect. The counter is cleared afterwards
        // either way, so the next section starts at zero.
        if (ObstaclesHitInSection == 0)
        {
            PerfectZoneCount++;
            if (PerfectZoneEvent != null)
            {
                PerfectZoneEvent(PerfectZoneCount);
            }

            if (LogEvents)
            {
                Debug.Log( String.Format("Zone perfect: {0}", PerfectZoneCount));
            }
        }

        ObstaclesHitInSection = 0;
    }

    public void UpdateJumpCount()
    {
        JumpCount++;

        if(JumpEvent != null)
        {
            JumpEvent( JumpCount );
        }

        if (LogEvents)
        {
            Debug.Log( String.Format("Jump count: {0}", JumpCount));
        }
    }

    public void UpdateBoostInAirCount()
    {
        BoostInAirCount++;
        if (BoostInAirEvent != null)
        {
            BoostInAirEvent(BoostInAirCount);
        }

        if (LogEvents)
        {
            Debug.Log(String.Format("Boost in air count: {0}", BoostInAirCount));
        }
    }

    public void UpdateObstaclesHitCount()
    {
        ObstaclesHitInSection++;

        if(ObstaclesHitEvent != null)
        {
            ObstaclesHitEvent( ObstaclesHitInSection );
        }

        if (LogEvents)
        {
            Debug.Log( String.Format("Obstacles Hit: {0}", ObstaclesHitInSection));
        }
    }

    public void UpdateFullBoostBarUsedCount()
    {
        FullBoostBarUsedCount++;
        
        if (FullBoostBarUsedEvent != null)
        {
            FullBoostBarUsedEvent(FullBoostBarUsedCount);
        }

        if (LogEvents)
        {
            Debug.Log( String.Format("Full Boost Bar Used Count: {0}", FullBoostBarUsedCount));
        }
    }

    public void UpdatePursuerEvadedCount()
    {
        PursuerEvadedCount++;

        // Zero means no evade yet, so only the first evade of the run sets this value;
        // LastPursuerEvade follows every evade.
        if (FirstPursuerEvade == 0.0f)
        {
            FirstPursuerEvade = DistanceTravelled;
        }

        LastPursuerEvade = DistanceTravelled;
        
        if (PursuerEvadedEvent != null)
        {
            PursuerEvadedEvent(PursuerEvadedCount);
        }

        if (LogEvents)
        {
            Debug.Log( String.Format("Update Pursuer Evaded Count: {0}", PursuerEvadedCount));
        }
    }

    /// <summary>
    /// Adds a batch, and the event receives both the batch size and the new total.
    /// </summary>
    public void UpdateMysteryObjectsPickedUpCount(int count)
    {
        MysteryObjectsPickedUpCount += count;

        if (MysteryObjectCollectedEvent != null)
        {
            MysteryObjectCollectedEvent(count, MysteryObjectsPickedUpCount);
        }

        if (LogEvents)
        {
            Debug.Log( String.Format("Mystery Objects Picked Up Count: {0}", MysteryObjectsPickedUpCount));
        }
    }

    public void UpdatePowerUpsCollectedCount(int count)
    {
        PowerUpsPickedUpCount += count;

        if (PowerUpCollectedEvent != null)
        {
            PowerUpCollectedEvent(count, PowerUpsPickedUpCount);
        }

        PlayerProfile.GameStatistics.AddPowerupsCollected(count);

        if (LogEvents)
        {
            Debug.Log(String.Format("Power Ups Picked Up Count: {0}", PowerUpsPickedUpCount));
        }
    }

    /// <summary>
    /// Soft currency is stored in a wrapped int type, so it is cast to int, summed and cast back.
    /// The coins are also added to the profile statistics.
    /// </summary>
    public void UpdateCoinsCollectedCount(int coins)
    {
        SoftCurrencyAccumulated = (ObfuscatedInt)((int)SoftCurrencyAccumulated + coins);

        if (CoinCollectedEvent != null)
        {
            CoinCollectedEvent(coins, (int)SoftCurrencyAccumulated);
        }

        PlayerProfile.GameStatistics.AddCoins(coins);

        if (LogEvents)
        {
            Debug.Log( String.Format("Soft Currency Accumulated: {0}", SoftCurrencyAccumulated));
        }
    }

    public void UpdateCoinsCollectedWithMagnetCount(int coins)
    {
        CoinsCollectedWithMagnetCount += coins;

        if (CoinCollectedWithMagnetEvent != null)
        {
            CoinCollectedWithMagnetEvent(coins, CoinsCollectedWithMagnetCount);
        }

        if (LogEvents)
        {
            Debug.Log( String.Format("Coins Collected With Magnet Count: {0}", CoinsCollectedWithMagnetCount));
        }
    }

    public void UpdateShardCollectedCount(int count)
    {
        HardCurrencyAccumulated = (ObfuscatedInt)((int)HardCurrencyAccumulated + count);

        if (ShardCollectedEvent != null)
        {
            ShardCollectedEvent(count, (int)HardCurrencyAccumulated);
        }

        if (LogEvents)
        {
            Debug.Log( String.Format("Premium Currency Accumulated: {0}", HardCurrencyAccumulated));
        }
    }

    /// <summary>
    /// Both flags change together, so pausing also halts run time, and resuming turns run-time
    /// tracking back on even outside the Run state.
    /// </summary>
    public void PausePlayTimeTracking()
    {
        m_trackPlayTime = false;
        m_trackRunTime = false;
    }

    public void ResumePlayTimeTracking()
    {
        m_trackPlayTime = true;
        m_trackRunTime = true;
    }

    public void IncrementRetryCounter(bool wasVideo)
    {
        m_retryCount++;
        WasVideoRetry = wasVideo;

        if (LogEvents)
        {
            Debug.Log( String.Format("Retry count: {0}", m_retryCount));
        }
    }

    /// <summary>
    /// Applies only while the run is still in the starting zone. ZoneReached moves ahead by
    /// zonesToSkip and the banked distance is set to 12000. UpdateDistanceTravelled(12000) then
    /// reports those units to listeners and the profile. With zonesToSkip 2, the run continues in
    /// zone 3.
    /// </summary>
    public void SetStatsForGlideIn( int zonesToSkip )
    {
        if (ZoneReached == m_defaultSection)
        {
            ZoneReached = m_defaultSection + zonesToSkip;
            m_distanceTravelled = (ObfuscatedFloat)12000.0f;
            UpdateDistanceTravelled(12000.0f);
        }
    }

    public void AchievementCompleted()
    {
        AchievementsCompleted++;
    }

    public void DailyMissionCompleted()
    {
        DailyMissionsCompleted++;
    }

    public void PowerUpUsed(PowerUpType type)
    {
        PowerUpsUsed |= (1 << (int)type);
    }

    private int m_completedRuns;

    /// <summary>
    /// Neither reset method clears m_completedRuns. The advertising moment is saved only on the
    /// call where the count equals the remote setting exactly.
    /// </summary>
    public void UpdateCompletedRuns()
    {
        m_completedRuns++;
        if ( RemoteConfigManager.Instance.Settings.NumOfCompletedRunsForKiipReward == m_completedRuns)
        {
            AdvertisingManager.Instance.SaveKiipMoment("completed_runs", m_completedRuns);
        }
    }
}
