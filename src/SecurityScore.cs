/*
 * Singleton that gathers cheat and tamper signals into one integer bit field where each
 * SecurityType value is its own bit. UpdateSecurityScore merges the stored parameter score and the
 * profile score with threshold and flag checks, then writes the result to both stores.
 * ConvertSecurityScoreToJSON reads three of those bits back out as named booleans. Nothing here
 * clears a bit once set.
 */
using UnityEngine;
using System.Collections.Generic;

public class SecurityScore : MelriLor.Core.Singleton<SecurityScore>
{
	/// <summary>
	/// Set by other code; each one turns into a bit on the next UpdateSecurityScore.
	/// </summary>
	public bool FailedIAPVerification { get; set; }
	public bool SuspiciousPerkQuantities { get; set; }
	public bool SuspiciousPayloadData { get; set; }
	public bool SuspiciousShippedData { get; set; }
	
	/// <summary>
	/// Balances at or above these limits are flagged; for example, 100,000,000 or more soft
	/// currency sets the soft-currency bit.
	/// </summary>
	public const int SoftCurrencyThreshold = 100000000;
	public const int HardCurrencyThreshold = 50000;
	public const int TokenCurrencyThreshold = 10000;

    private const string BashInstalledKey = "bash_installed";
    private const string CanCreateProcessKey = "can_create_process";
    private const string RunningRootKey = "running_root";
    private const string CydiaInstalledKey = "cydia_installed";
    private const string CopiedProfileKey = "copied_profile";
    private const string DebuggerAttachedKey = "debugger_attached";
    private const string FailedIAPVerificationKey = "debugger_attached";
    private const string StatManipulationKey = "stat_manipulated";
	private const string SusSoftCurrencyKey = "sus_soft_curr";
	private const string SusHardCurrencyKey = "sus_hard_curr";
	private const string SusShippedDataKey = "sus_shipped_data";
	private const string SusPayloadDataKey = "sus_payload_data";

	/// <summary>
	/// Values are powers of two so several can share one int. Bits 5 to 9 between CopiedProfile
	/// (16) and DebuggerAttached (1024) are left unassigned.
	/// </summary>
	public enum SecurityType
	{
        Bash = 1,
        CanCreateProcess = 2,
        RunningRoot = 4,
        Cydia = 8,
        CopiedProfile = 16,
        // Leave room for more.
        DebuggerAttached = 1 << 10,
        FailedIAPVerification = 1 << 11,
        SuspiciousGameStats = (1 << 12),
        SuspiciousHardCurrency = 1 << 13,
        SuspiciousSoftCurrency = (1 << 14),
        SuspiciousShippedData = (1 << 15),
        SuspiciousPayloadData = (1 << 16)
    }

    public void UpdateSecurityScore()
    {
        // Starts from the stored parameter score and merges in the profile's, so a bit set in
        // either source is kept.
        int securityScore = MelriLor.Core.Parameters.SecurityScore;

        securityScore |= Profile.PlayerProfile.PCubed.SecurityScore;

		// Both this token check and the hard-currency check two lines down set the
		// SuspiciousHardCurrency bit, so either balance crossing its limit sets it.
		SetFlag(ref securityScore, SecurityType.SuspiciousHardCurrency, Profile.PlayerProfile.Tokens.Current >= TokenCurrencyThreshold);
        SetFlag(ref securityScore, SecurityType.SuspiciousSoftCurrency, Profile.PlayerProfile.SoftCurrency.Current >= SoftCurrencyThreshold);
        SetFlag(ref securityScore, SecurityType.SuspiciousHardCurrency, Profile.PlayerProfile.HardCurrency.Current >= HardCurrencyThreshold);

        SetFlag(ref securityScore, SecurityType.FailedIAPVerification, FailedIAPVerification);
        // Suspicious perk quantities are recorded under the game-stats bit.
        SetFlag(ref securityScore, SecurityType.SuspiciousGameStats, SuspiciousPerkQuantities);
        SetFlag(ref securityScore, SecurityType.SuspiciousShippedData, SuspiciousShippedData);
        SetFlag(ref securityScore, SecurityType.SuspiciousPayloadData, SuspiciousPayloadData);
		
		// OR-ing into the parameter keeps its earlier bits. The profile receives the merged value,
		// which already contains its own previous bits.
		MelriLor.Core.Parameters.SecurityScore |= securityScore;
        Profile.PlayerProfile.PCubed.SecurityScore = securityScore;
    }

    public string ConvertSecurityScoreToJSON()
    {
		var data = new Dictionary<string, object>();
        int securityScore = MelriLor.Core.Parameters.SecurityScore;
        // Reads the parameter score, not the profile's, and exposes only the stats, soft-currency
        // and hard-currency bits.
        data.Add(StatManipulationKey,HasFlagSet(securityScore, SecurityType.SuspiciousGameStats));
		data.Add(SusSoftCurrencyKey,HasFlagSet(securityScore, SecurityType.SuspiciousSoftCurrency));
		data.Add(SusHardCurrencyKey,HasFlagSet(securityScore, SecurityType.SuspiciousHardCurrency));
        return MelriLor.Core.JSON.Serialise(data);
    }

    /// <summary>
    /// Only ever sets a bit; a false condition leaves data unchanged.
    /// </summary>
    public void SetFlag(ref int data, SecurityType type, bool metCondition)
    {
        if (metCondition)
        {
            data |= (int)type;
        }
    }

    public bool HasFlagSet(int data, SecurityType type)
    {
        // True if the type's bit is set; for example, data 0x6000 has both the hard (0x2000) and
        // soft (0x4000) currency bits.
        return (data & (int)type) != 0;
    }
}
