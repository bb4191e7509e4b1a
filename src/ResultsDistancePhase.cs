/*
 * Shows the distance travelled on the results screen. Initialise chooses the title and whether the
 * previous best is visible. Play counts the distance up from 0 over the given duration with a
 * counting sound, and Stop or ShowSummary jump straight to the final figure.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using MelriLor.Core;


public class ResultsDistancePhase : MonoBehaviour
{
	private SmoothingUtilities.Smoother m_smoother;
	
	public UnityEngine.UI.Text DistanceTraveled;
    public TextMeshProUGUI DistanceTraveledGlow;
	public UnityEngine.UI.Text BestDistance;
    public UnityEngine.UI.Text PreviousBestText;
	public CanvasGroup Group;
	public UnityEngine.UI.Text Title;
	
	[Header("Localise")]
	public string YouTravelledID = "YOU TRAVELLED";
	public string NewBestID = "NEW BEST";
	
	private float m_distanceTravelled;
	private float m_bestDistance;
	private float m_countUpDuration;
	
	public string DistanceTravelledValue 
	{
		get
		{ 
			return DistanceTraveled.text; 
		}
		set
		{ 
			DistanceTraveled.text = value;
            DistanceTraveledGlow.text = DistanceTraveled.text;
		}
	}
	
	public void Initialise(float distanceTravelled, float bestDistance, float countUpDuration)
	{	
		if(NetworkState.CurrentState == NetworkState.Status.Online)
		{
			// The "new best" title is used only online and only when this run beats the stored
			// best; otherwise the title reads "you travelled".
			if(distanceTravelled > bestDistance)
			{
				Title.text = UILocalise.GetLocalizedString(NewBestID);
			}
			else
			{
				Title.text = UILocalise.GetLocalizedString(YouTravelledID);
			}
		}
		else
		{
			Title.text = UILocalise.GetLocalizedString(YouTravelledID);
		}
		
		if(NetworkState.CurrentState == NetworkState.Status.Online) 
		{
			// The previous best is shown only online and only once one exists.
			BestDistance.gameObject.SetActive (bestDistance > 0);
			PreviousBestText.gameObject.SetActive(bestDistance > 0);
		}
		else
		{
			BestDistance.gameObject.SetActive(false);
			PreviousBestText.gameObject.SetActive(false);
		}
		
		m_distanceTravelled = distanceTravelled;
		m_bestDistance = bestDistance;
		m_countUpDuration = countUpDuration;
	}
	
	public void Play()
	{
		if(NetworkState.CurrentState == NetworkState.Status.Online)
		{
			if(DistanceTraveled != null) {
				DistanceTraveled.text = string.Empty;
			}

			if(BestDistance != null) {
				// Offline, both texts are cleared instead, so no best figure appears.
				BestDistance.text = Utilities.FormatDistanceWithMeasurement((int)m_bestDistance);	
			}
			
		}
		else
		{
			DistanceTraveled.text = string.Empty;
			BestDistance.text = string.Empty;
		}
		
		// Counts from 0 to the distance; each step reformats the text through OnValueChanged.
		m_smoother = SmoothingUtilities.FloatLerp(this, 0f, m_distanceTravelled, m_countUpDuration, OnValueChanged);
		m_smoother.Play();
		
		AudioManager.Instance.PlayManagedSFX(FRAudioLibrary.Instance.DistanceCounting, false);
	}
	
	private void OnValueChanged(float value)
	{
		DistanceTravelledValue = Utilities.FormatDistanceWithMeasurement((int)value);
		
		// The counting sound stops when the value equals the distance exactly, which also happens
		// when Stop or ShowSummary pass the final value.
		if(value == m_distanceTravelled)
		{
			AudioManager.Instance.StopManagedSFX(FRAudioLibrary.Instance.DistanceCounting, false);
		}
	}
	
	public void Reset()
	{
		Group.alpha = 0f;
	}
	
	public void Stop()
	{
		if(m_smoother != null)
		{
			// Jumps the text to the final value, which also stops the sound, before the smoother
			// is dropped.
			OnValueChanged(m_smoother.MaxValue);
			
			m_smoother.Stop();
			m_smoother = null;
		}
	}

    public void ShowSummary()
    {
        OnValueChanged(m_distanceTravelled);
    }
}
