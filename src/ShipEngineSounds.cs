/*
 * Plays layered engine and wind sounds and shapes the engine layers by game state. Start launches
 * the whine and bass layers at zero volume and keeps their handles. Update fades both layers
 * toward zero in the hangar, or toward 0.85 during a run. While running, it also bends their
 * pitches apart as the ship steers. A section-end listener added in Start plays a zone-end cue and
 * is removed in OnDestroy.
 */
using UnityEngine;
using Audio;
using MelriLor.Core;

public class ShipEngineSounds : MonoBehaviour {
    /// <summary>
    /// The volume step is per frame and is not scaled by time, so going from 0 to 0.85 takes 85
    /// frames.
    /// </summary>
    private const float m_fadeSpeed = 0.01f;

    public IPlayingAudioEvent EngineWhine;
    public IPlayingAudioEvent EngineBass;

    [SerializeField]
    private float m_targetWhinePitch = 1.25f;
    [SerializeField]
    private float m_targetBassPitch = 0.75f;

    private void Start() {    
        EngineWhine = AudioManager.Instance.PlaySFX(FRAudioLibrary.Instance.EngineWhineLayer);
        EngineWhine.Volume = 0.0f;
        EngineBass = AudioManager.Instance.PlaySFX(FRAudioLibrary.Instance.EngineBassLayer);
        EngineBass.Volume = 0.0f;
        AudioManager.Instance.PlaySFX(FRAudioLibrary.Instance.WindLayerA);
        AudioManager.Instance.PlaySFX(FRAudioLibrary.Instance.WindLayerB);

        GameEventManager.Instance.EndSection.AddListener(OnSectionEnd);
    }

    private void OnDestroy() {
        GameEventManager.Instance.EndSection.RemoveListener(OnSectionEnd);
    }

    private void Update() {
        if (Game.Instance.State == Game.GameState.Hangar) {
            if (EngineWhine.Volume != 0.0f) {
                float volume = Mathf.MoveTowards(EngineWhine.Volume, 0.0f, m_fadeSpeed);
                EngineWhine.Volume = volume;
                // Bass takes the whine's volume, so the two layers fade in step.
                EngineBass.Volume = volume;
            }
        }
        else if (Game.Instance.State == Game.GameState.InitialisingRun ||
            Game.Instance.State == Game.GameState.Run) {
            // MoveTowards lands exactly on its target, so this exact float comparison ends the
            // fade once 0.85 is reached.
            if (EngineWhine.Volume != 0.85f) {
                float volume = Mathf.MoveTowards(EngineWhine.Volume, 0.85f, m_fadeSpeed);
                EngineWhine.Volume = volume;
                EngineBass.Volume = volume;
            }

            if (Game.Instance.State == Game.GameState.Run) {
                float velocityScalar = 0.0f;
                if (Game.Instance.Ship.Input.IsLeftDown || Game.Instance.Ship.Input.IsRightDown) {
                    // Steering speed as a fraction of the maximum: at half of MaxVelocityX the
                    // scalar is 0.5, which gives a whine pitch of 1.125 and a bass pitch of 0.875
                    // with the default targets.
                    velocityScalar = Mathf.Abs(Game.Instance.Ship.Velocity.x) / Game.Instance.Ship.MaxVelocityX;
                    EngineWhine.Pitch = Mathf.Lerp(1.0f, m_targetWhinePitch, velocityScalar);
                    EngineBass.Pitch = Mathf.Lerp(1.0f, m_targetBassPitch, velocityScalar);
                }
                else {
                    // Without steering, the pitches drift back to 1 at one unit per second, the
                    // whine downward and the bass upward, each held inside its target range.
                    EngineWhine.Pitch = Mathf.Clamp(EngineWhine.Pitch - Time.deltaTime, 1.0f, m_targetWhinePitch);
                    EngineBass.Pitch = Mathf.Clamp(EngineBass.Pitch + Time.deltaTime, m_targetBassPitch, 1.0f);
                }
            }
        }
    }

    private void OnSectionEnd() {
        AudioManager.Instance.PlayManagedSFX(FRAudioLibrary.Instance.ZoneEnd, false);
    }
}
