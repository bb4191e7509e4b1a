/*
 * Drives the ship's visual feedback on request from other code. Update spins the two turbine
 * objects every frame. The public methods pass charge, pickup and boost-bar state on to the child
 * charge effects, the two animators and the battery effect object. The animators only receive
 * named triggers, floats and bools here, so which clips play depends on their controllers.
 */
using UnityEngine;

public class ShipEffects : MonoBehaviour {
    public BoostChargeEffect[] BoostCharges;
	public SlipstreamEffect Slipstream;
	public ParticleSystem[]	LeftSparks;
	public ParticleSystem[]	RightSparks;
	public Animator CoinEffectAnimator;
	public Animator BoostAnimator;
	public GameObject leftTurbine;
	public GameObject rightTurbine;
	public GameObject BatteryChargeEffect;
	public GameObject Flare;
    public float turbineSpeed = 100.0f;
    [SerializeField]
    private ShipBoostSequence m_boostSequence;
    public ShipBoostSequence BoostSequence {
        get { return m_boostSequence; }
    }

	void Update()
	{
		// Both turbines turn about the back axis at turbineSpeed degrees per second in opposite
		// directions; at the default 100 and a 0.02 s frame, each moves 2 degrees per frame.
		leftTurbine.transform.Rotate (Vector3.back * (Time.deltaTime * turbineSpeed));
		rightTurbine.transform.Rotate (Vector3.back * (Time.deltaTime * -turbineSpeed));	
	}

    public void EnableLightningChargeEffects(bool superCharge) {
        foreach (BoostChargeEffect effect in BoostCharges) {
            effect.Enable(superCharge);
        }
    }

    public void DisableLightningChargeEffects() {
        foreach (BoostChargeEffect effect in BoostCharges) {
            effect.Disable();
        }
    }

    public void PlayPowerUpEffect(string triggerName)
    {
        this.CoinEffectAnimator.SetTrigger(triggerName);
    }

    public void PlayCoinEffect()
    {
        this.CoinEffectAnimator.SetTrigger("collectCoin");
    }

    public void PlayShardEffect()
    {
        this.CoinEffectAnimator.SetTrigger("collectShard");
    }

    public void PlayCoinEffectBig()
    {
        this.CoinEffectAnimator.SetTrigger("collectCoinBig");
    }

    /// <summary>
    /// The ratio is passed on unchanged, with no clamping here.
    /// </summary>
    public void SetBoostBarRatio(float boostRatio)
    {
        this.BoostAnimator.SetFloat("Boost", boostRatio);
    }

    public void EnablePipesChargeEffect() {
        this.BoostAnimator.SetBool("IsCharging", true);
    }

    public void DisablePipesChargeEffect() {
        this.BoostAnimator.SetBool("IsCharging", false);
    }

	public void EnableBatteryChargeEffect()
	{
		BatteryChargeEffect.SetActive (true);
	}

	public void DisableBatteryChargeEffect()
	{
		BatteryChargeEffect.SetActive (false);
	}
}
