/*
 * Animates the shard part of the results screen. Initialise stores the shards earned and reads the
 * starting total from the HUD text. Play counts the earned figure down to 0 and the HUD total up
 * to start plus earned. Stop and ShowSummary jump both figures to their final values.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using MelriLor.Core;


public class ResultsCurrencyShardPhase : MonoBehaviour
{
    public UnityEngine.UI.Text ShardHUD;
    public UnityEngine.UI.Text ShardsEarned;
    public CanvasGroup Group;

	private float m_countUpDuration;
	private int m_shards;
    private int m_totalShards;
    private int m_startShards;
	private bool m_playAudio;

	public bool EarnedMoreThanZero { get; set; }
	
	private string ShardValue 
	{
		get
		{
			return ShardsEarned.text;
		}
		set
		{
			ShardsEarned.text = value;
		}
    }
    private string ShardHUDValue
    {
        get
        {
            return ShardHUD.text;
        }
        set
        {
            ShardHUD.text = value;
        }
    }

    SmoothingUtilities.Smoother m_countDown;
    SmoothingUtilities.Smoother m_countUp;

    public void Enable()
	{
		
	}
	
	public void Initialise(int shardsEarned, float duration)
	{		
		EarnedMoreThanZero = shardsEarned > 0;
		
		// With nothing earned, the earlier counts are left as they were.
		if(!EarnedMoreThanZero)
		{
			return;
		}
		
		m_shards = shardsEarned;
		m_countUpDuration = duration;
		
		ShardValue = m_shards.ToString();
		
		int shardsAsInt = 0;		
		// HUD text that does not parse as a plain integer starts the count from 0.
		int.TryParse(ShardHUDValue, out shardsAsInt);
		
		m_totalShards = shardsAsInt + m_shards;
        m_startShards = shardsAsInt;

        ShardHUDValue = Utilities.FormatCurrency(shardsAsInt);
	}
	
	public void Play(bool playAudio = true)
	{
		if(m_shards == 0)
		{
			ShardValue = "0";
			return;
		}
		
		m_playAudio = playAudio;
		
		// The countdown begins 0.65 s in and the count-up 0.85 s in, over the same duration.
		m_countDown = SmoothingUtilities.FloatLerp(this, m_shards, 0f, m_countUpDuration, OnValueChanged);
		m_countDown.Delay = 0.65f;
		
		m_countDown.Play();
		
		m_countUp = SmoothingUtilities.FloatLerp(this, m_startShards, m_totalShards, m_countUpDuration, OnCountUpValueChanged);
		m_countUp.Delay = 0.85f;
		
		m_countUp.Play();
	}
	
	
	void OnValueChanged(float value)
	{	
		if(m_playAudio)
		{
			AudioManager.Instance.PlayManagedSFX(FRAudioLibrary.Instance.CoinCounting, true);
		}
		
		ShardValue = ((int)value).ToString();
		
		// The counting sound is stopped only when the value is exactly 0.
		if(value == 0f)
		{
			AudioManager.Instance.StopManagedSFX(FRAudioLibrary.Instance.CoinCounting, false);
		}
	}

    void OnCountUpValueChanged(float value)
    {
        ShardHUDValue = ((int)value).ToString("N0");
    }

    public void Reset()
	{
		Group.alpha = 0f;
		ShardValue = "0";	
	}

	public void Stop()
	{
		if(m_countDown != null)
		{
			m_countDown.Stop();
			m_countDown = null;
			
			// The HUD is set to the final total before both counters are stopped.
			OnCountUpValueChanged(m_countUp.MaxValue);
			
			m_countUp.Stop();
			m_countUp = null;
		}
	}

    public void ShowSummary()
    {
        ShardValue = m_shards.ToString();
        ShardHUDValue = m_totalShards.ToString();
    }
}
