/*
 * Animates the coin part of the results screen. Initialise records the coins earned and reads the
 * starting total from the HUD text. Play then runs two timed lerps: one counts the earned figure
 * down to 0, the other counts the HUD total up to start plus earned. Stop cuts both short with the
 * HUD at its final total, and ShowSummary writes the final figures directly.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using MelriLor.Core;


public class ResultsCurrencyPhase : MonoBehaviour
{
	public UnityEngine.UI.Text CurrencyHUD;
	public UnityEngine.UI.Text CurrencyEarned;
	public UnityEngine.UI.Text PremiumHUD;
	public CanvasGroup Group;
	public GameObject coinDoublerText;
	
	private float m_countUpDuration;
	private int m_coins;
	private int m_totalCoins;
	private int m_startCoins;
	private bool m_playAudio;

	public bool EarnedMoreThanZero { get; set; }
	
	private string CoinValue 
	{
		get
		{
			return CurrencyEarned.text;
		}
		set
		{
			CurrencyEarned.text = value;
		}
	}
	private string CoinHUDValue 
	{
		get
		{
			return CurrencyHUD.text;
		}
		set
		{
			CurrencyHUD.text = value;
		}
	}
	
	SmoothingUtilities.Smoother m_countDown;
	SmoothingUtilities.Smoother m_countUp;
	
	public void Enable()
	{
		
	}
	
	public void Initialise(int coinsEarned, float duration, bool coinDoublerActive)
	{		
		EarnedMoreThanZero = coinsEarned > 0;
		
		// With nothing earned, Initialise stops here and leaves the earlier counts as they were.
		if(!EarnedMoreThanZero)
		{
			return;
		}
		
		m_coins = coinsEarned;
		m_countUpDuration = duration;
		
		CoinValue = m_coins.ToString();
		
		int coinsAsInt = 0;		
		// If the HUD text does not parse as a plain integer, counting starts from 0.
		int.TryParse(CoinHUDValue, out coinsAsInt);
		
		m_totalCoins = coinsAsInt + m_coins;
		m_startCoins = coinsAsInt;
		
		CoinHUDValue = Utilities.FormatCurrency(coinsAsInt);

        int premium = 0;
        int.TryParse(PremiumHUD.text, out premium);
		PremiumHUD.text = Utilities.FormatCurrency(premium);

		coinDoublerText.SetActive(coinDoublerActive);
    }
	
	public void Play(bool playAudio = true)
	{
		if(m_coins == 0)
		{
			CoinValue = "0";
			return;
		}
		
		m_playAudio = playAudio;
		
		// The earned figure starts counting down after 0.65 s and the total starts counting up
		// after 0.85 s, both over the same duration, so coins appear to move from one to the
		// other.
		m_countDown = SmoothingUtilities.FloatLerp(this, m_coins, 0f, m_countUpDuration, OnValueChanged);
		m_countDown.Delay = 0.65f;
		
		m_countDown.Play();
		
		m_countUp = SmoothingUtilities.FloatLerp(this, m_startCoins, m_totalCoins, m_countUpDuration, OnCountUpValueChanged);
		m_countUp.Delay = 0.85f;
		
		m_countUp.Play();
	}
	
	
	void OnValueChanged(float value)
	{	
		if(m_playAudio)
		{
			AudioManager.Instance.PlayManagedSFX(FRAudioLibrary.Instance.CoinCounting, true);
		}
		
		CoinValue = ((int)value).ToString();
		
		// The counting sound stops only when the countdown lands exactly on 0.
		if(value == 0f)
		{
			AudioManager.Instance.StopManagedSFX(FRAudioLibrary.Instance.CoinCounting, false);
		}
	}
	
	void OnCountUpValueChanged(float value)
	{
		CoinHUDValue = ((int)value).ToString("N0");
	}
	
	public void Reset()
	{
		Group.alpha = 0f;
		CoinValue = "0";	
	}

	public void Stop()
	{
		if(m_countDown != null)
		{
			m_countDown.Stop();
			m_countDown = null;
			
			// Forces the HUD to the final total before stopping; this runs only if Play started
			// the counters.
			OnCountUpValueChanged(m_countUp.MaxValue);
			
			m_countUp.Stop();
			m_countUp = null;
		}
	}

    public void ShowSummary()
    {
        CoinValue = m_coins.ToString();
        CoinHUDValue = m_totalCoins.ToString();
    }
}
