/*
 * Drives the ship's boost visuals. It pushes the glow and particle settings whenever the alpha
 * fields change, and scrubs a paused Animator to a point set by forward speed between cruising and
 * top gear. LateUpdate keeps the child renderer named bluestream hidden while the flag is set.
 */
using UnityEngine;

public class ShipBoostSequence : MonoBehaviour {

    public Material shipFrameMat;
    public float heaterGlowAmount;
    public float flameAlpha;
    public int boostFlamesEmitPerSecond = 100;
    public ParticleSystem[] boostFlames;
    public float slipAlpha;
    public int boostSlipEmitPerSecond = 100; public ParticleSystem[] boostSlip;

    public bool blueStreamEffectDisabled;

    float vel_last_frame;
    bool boost_last_frame;
    float last_flame_alpha;
    float last_slip_alpha;
    MeshRenderer blueStreamRenderer;

    private void Awake() {
        // The -1 sentinels ensure the first Update applies both the settings and the animation.
        vel_last_frame = -1f;
        boost_last_frame = false;
        last_flame_alpha = -1f;
        last_slip_alpha = -1f;
        MeshRenderer[] mr = GetComponentsInChildren<MeshRenderer>();
        foreach ( MeshRenderer r in mr ) {
            // If several children share this name, the last one found is kept.
            if ( r.gameObject.name == "bluestream" ) {
                blueStreamRenderer = r;
            }
        }
    }

    private void Start()
    {
        
    }

    // Update is called once per frame
    void Update() {
        bool isBoosting = Ship.Instance.Booster.IsBoosting;

        // Only a change to an alpha triggers this block. Changing just the glow amount or the
        // emission rates is not applied until an alpha also changes.
        if (last_flame_alpha != flameAlpha || last_slip_alpha != slipAlpha) {
            shipFrameMat.SetFloat("_GlowAmount", heaterGlowAmount);
            foreach ( ParticleSystem pSys in boostFlames ) {
                pSys.startColor = new Color(1f, 1f, 1f, flameAlpha);
                pSys.emissionRate = boostFlamesEmitPerSecond;
            }
            foreach (ParticleSystem pSys in boostSlip) {
                pSys.startColor = new Color(1f, 1f, 1f, slipAlpha);
                pSys.emissionRate = boostSlipEmitPerSecond;
            }
            last_flame_alpha = flameAlpha;
            last_slip_alpha = slipAlpha;
        }

        float eff_z_vel = Ship.Instance.Velocity.z;

        if ( eff_z_vel != vel_last_frame || boost_last_frame != isBoosting) {

            float cruisingGearMaxZVel = Ship.Instance.Transmission.CruisingGear.MaxVelocityZ;
            float maxGearMaxZVel = Ship.Instance.Transmission.MaxGear.MaxVelocityZ;

            // Gives the position along the clip: with cruising at 50, top gear at 100 and speed at
            // 75, the result is 0.5.
            float zVelBasedAnimInverseNormalized = (eff_z_vel - cruisingGearMaxZVel) / (maxGearMaxZVel - cruisingGearMaxZVel);

            Animator thisAnim = GetComponent<Animator>();
            bool rndr_state = thisAnim.isActiveAndEnabled;
            // The Animator is re-enabled here because the final branch below disables it.
            if ( !rndr_state )
                thisAnim.enabled = true;

            if (isBoosting) {
                thisAnim.Play("boost_sequence_accelerate", -1, zVelBasedAnimInverseNormalized);
                // A speed of 0 freezes the clip at the chosen point, so the frame shown depends
                // only on velocity.
                thisAnim.speed = 0;
            } else if ( eff_z_vel > cruisingGearMaxZVel ) {
                thisAnim.Play("boost_sequence_deccelerate", -1, zVelBasedAnimInverseNormalized);
                thisAnim.speed = 0;
            } else {
                // At or below cruising speed without boost, the pose is reset to the clip's start
                // and applied with Update(0). The Animator is then switched off until the speed or
                // boost state changes.
                thisAnim.Play("boost_sequence_accelerate", -1, 0);
                thisAnim.speed = 0;
                thisAnim.Update(0);
                thisAnim.enabled = false;
            }
        }

        vel_last_frame = eff_z_vel;
        boost_last_frame = isBoosting;
    }

    void LateUpdate() {
        if ( blueStreamEffectDisabled && blueStreamRenderer ) {
            blueStreamRenderer.enabled = false;
        }
    }
}
