/*
 * When triggered, a spike trap switches off its child ship trigger region, starts its spike
 * animation and arms a delay. When the delay runs out in FixedUpdate, it shakes the camera at the
 * trap's position and plays a spike sound whose volume falls with distance from the run camera. A
 * static frame stamp shared by all traps limits the sound to one play per frame.
 */
using UnityEngine;
using MelriLor.Core;
using Audio;

public class SpikeTrap : MonoBehaviour 
{
	public ParticleSystem	emergeDust;
    public ParticleSystem   warningEffect;
    public ParticleSystem   crackle;

    const float shakeIntensity = 10.0f;
    const float shakeDelay = 0.45f;
    /// <summary>
    /// Positive while a shake is pending; it fires once when it drops to zero or below, because the
    /// timer is then no longer positive.
    /// </summary>
    float shakeDelayTimer;

	bool m_triggered;

    /// <summary>
    /// Shared by every trap, so several traps firing in the same frame play a single sound.
    /// </summary>
    static int LastFrameSoundPlayed = 0;

	public void FixedUpdate()
	{
        if (shakeDelayTimer > 0.0f)
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so the 0.45 s delay
            // is counted in physics steps.
            shakeDelayTimer -= Time.deltaTime;
            if (shakeDelayTimer <= 0.0f)
            {
                GameEventManager.Instance.CameraShakePositional.Invoke(shakeIntensity, transform.position);

                PlaySFX();
            }
        }
	}



    public void OnTriggered()
    {
		ShipTriggerRegion trigger = transform.GetComponentInChildren<ShipTriggerRegion> (); 
		if (trigger != null) 
		{
			trigger.Active = false;
		}

		// The animator is enabled before the trigger is set; calling OnTriggered again restarts
		// the shake delay.
		GetComponent<Animator> ().enabled=true;
		GetComponent<Animator>().SetTrigger("spikeTrigger");

        shakeDelayTimer = shakeDelay;
    }

    void PlaySFX()
    {
        if ( LastFrameSoundPlayed != Time.frameCount )
        {
            Vector3 spikePos = this.transform.position;
            IPlayingAudioEvent ev = Singleton<AudioManager>.Instance.PlaySFX(Singleton<FRAudioLibrary>.Instance.Spike);

            float distance = (spikePos - Game.Instance.RunCamera.Camera.transform.position).magnitude;
            if (distance < 1000.0f)	distance = 1000.0f; // Sound from this point to 1000 away is max volume.
            if (distance < 3000.0f)
            {
                float normalisedDist = 1.0f - (distance - 1000.0f) / 2000.0f;//2000 = 3000-1000.  
                // For example, a camera 2000 units away gives 1 - 1000 / 2000 = 0.5, so a volume
                // of 0.325; at 1000 units or closer the volume is 0.65.
                ev.Volume = normalisedDist * 0.65f;
            }
            else
            {
                ev.Volume = 0.0f; // Sound from 3000 away on is silent.
            }
            LastFrameSoundPlayed = Time.frameCount;
        }
	}
}
