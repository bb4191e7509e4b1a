/*
 * Holds the sound event paths used across the game in one singleton, grouped under inspector
 * headers by screen or system. Every entry is a public serialized field, so each string written
 * here is only a default: a value saved on the scene or prefab instance replaces it. The class
 * itself only stores these values and runs no logic.
 */
using MelriLor.Core;
using UnityEngine;

public class FRAudioLibrary : Singleton<FRAudioLibrary>
{
    /// <summary>
    /// Header only adds a label above the following fields in the inspector and leaves their values
    /// unchanged.
    /// </summary>
    [Header("UI Splash")]
    public string StartButtonPress = "SFX/UI/TapToBegin";

    [Header("UI Pops")]
    public string OpenPopupSFX = "SFX/UI/PopUpOpen";
    public string ClosePopupSFX = "SFX/UI/PopUpClose";

    [Header("UI Daily Missions")]
    public string MissionsComplete = "SFX/UI/MissionsComplete";
    public string CollectButtonPress = "SFX/UI/SelectPerk";

    [Header("UI LevelUp")]
    public string LevelUp = "SFX/UI/LevelUp";
    public string LevelUpContinue = "SFX/UI/LevelUpContinue";
    
    [Header("UI Misc")]
    public string MailCollect = "SFX/UI/Mail";
    /// <summary>
    /// Has the same default path as MailCollect, so both play one sound unless either is changed in
    /// the inspector.
    /// </summary>
    public string CurrencyConvertButton = "SFX/UI/Mail";
    public string EquipSkin = "SFX/UI/EquipSkin";
    public string SkinPreview = "SFX/UI/SFX/UI/SkinPreviewButton";
    public string SweepSFX = "SFX/UI/Sweep";
    public string ButtonMove = "SFX/UI/ButtonMove";
    public string ButtonMoveNegative = "SFX/UI/ButtonMoveNegative";

    [Header("UI Store")]
    public string Purchase = "SFX/UI/Purchase";
    public string CantAfford = "SFX/UI/CantAfford";

    [Header("UI Results Flow")]
    public string ExperienceCounting = "SFX/Results/ExperienceCountUp";
    public string DistanceCounting = "SFX/Results/DistanceCountUp";
    public string CoinCounting = "SFX/Results/CoinCountLoop";
    public string CoinFlash = "SFX/Results/CoinFlash";
    public string Continue = "SFX/UI/Continue";
    public string CancelContinue = "SFX/Results/Close";
    public string RetryFlash = "SFX/UI/RetryFlash";

    [Header("UI Powerup Screen")]
    public string PowerupUnlock = "SFX/PickUp/Unlock";
    public string PowerUpPurchased = "SFX/UI/PowerUpPurchased";

    [Header("Ship")]
    public string EngineWhineLayer = "SFX/EngineLayers/Engine";
    public string EngineBassLayer = "SFX/EngineLayers/EngineB";
    public string ShipScrapeSFX = "SFX/Impact/Scrape";
    public string ShipImpactSFX = "SFX/Impact/Impact";

    /// <summary>
    /// The charge entries sit beside a plain integer setting whose default is 7; like the paths, it
    /// can be replaced per instance in the inspector.
    /// </summary>
    [Header("Boost")]
    public string ChargeSFX = "SFX/WallPowerUp/WallPowerUp";
    public int ChargeSFXSegments = 7;
    public string SparkSFX = "SFX/WallPowerUp/Sparks";
    public string BarEmpty = "SFX/EngineBoost/BarEmpty";
    public string BarMax = "SFX/EngineBoost/BarMax";
    public string BoostSFX = "SFX/EngineBoost/Boost";
    /// <summary>
    /// Range limits the inspector control for BoostPan to 0 through 1; code that assigns the field
    /// directly is not held to this range.
    /// </summary>
    [Range(0f, 1f)]
    public float BoostPan = 0.85f;

    [Header("World")]
    public string Diamond = "SFX/World/Diamond";
    public string Spike = "SFX/World/Spike";
    public string ZoneEnd = "SFX/World/ZoneBeep1";
    public string WindLayerA = "SFX/Wind/WindA";
    public string WindLayerB = "SFX/Wind/WindB";
    public string LaserShot = "SFX/World/LaserShot";
    public string LaserImpact = "SFX/World/LaserImpact";
    public string ContainerImpact = "SFX/World/ContainerImpact";
    public string DoorOpen = "SFX/World/DoorOpen";
    public string DoorClose = "SFX/World/DoorClose";
    public string TowerFalling = "SFX/World/TowerFalling";
    public string TowerImpact = "SFX/World/TowerImpact";
    public string MissileImpact = "SFX/World/MissileImpact";
}
