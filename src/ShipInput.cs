/*
 * Turns player input into per-frame steering flags and a horizontal axis for the ship during a
 * run. Update does nothing outside the Run state or while input is switched off. Otherwise it
 * clears the flags, handles the pause button, and, when not paused, fills the flags and XAxis from
 * the Rewired controller. The touch, force-touch and keyboard readers write the same flags with
 * |=, which relies on ResetInputStates having cleared them earlier in the frame.
 */
using Rewired;
using UnityEngine;

public class ShipInput : MonoBehaviour {
    public enum ButtonMode {
        Down,
        Held,
        Up
    };

    [SerializeField]
    private ButtonMode m_buttonMode = ButtonMode.Down;
    private RunScreen m_RunScreenScript;

    private const int MaxTouches = 2;
    private Player m_player;
    private bool m_gettingInput = true;
    /// <summary>
    /// This is the fraction of screen width given to each steering zone. At 0.33 on a 1080-pixel
    /// screen, the left zone ends at 356.4 and the right zone starts at 723.6; a touch between them
    /// steers neither way.
    /// </summary>
    [SerializeField]
    private float m_touchSteeringScreenRatio = 0.33f;

    private float LeftTouchArea {
        get { return Screen.width * m_touchSteeringScreenRatio; }
    }

    private float RightTouchArea {
        get { return Screen.width - LeftTouchArea; }
    }

    private int MaxTouchCount {
        get { return Mathf.Min(MaxTouches, Input.touchCount); }
    }

    public ButtonMode ButtonActivationMode {
        get { return m_buttonMode; }
        set { m_buttonMode = value; }
    }

    public bool IsLeftDown { get; set; }

    public bool IsRightDown { get; set; }

    public bool IsModuleDown { get; set; }

    public bool IsScreenDown { get; set; }

    public bool IsAnalog {
        get {
            return IOSControllerManager.Instance.ControllersEnabled
                || ForceTouchManager.Instance.ForceTouchEnabled();
        }
    }

    public float XAxis { get; private set; }

    public void SetGettingInput(bool inputEnabled) {
        m_gettingInput = inputEnabled;
    }

    private bool IsTouchDown {
        get { return Input.GetMouseButtonDown(0); }
    }

    private bool IsTouchHeld {
        get { return Input.GetMouseButton(0); }
    }

    private bool IsTouchUp {
        get { return Input.GetMouseButtonUp(0); }
    }

    private Vector2 TouchPosition {
        get { return Input.mousePosition; }
    }

    void OnEnable() {
        ResetInputStates();
    }

    void Awake() {
        m_player = ReInput.players.GetPlayer(0);
        m_RunScreenScript = Game.Instance.UIController.RunScreen;
    }

    void Update() {
        // This early return leaves the flags and XAxis at their last values.
        if (Game.Instance.State != Game.GameState.Run || !m_gettingInput) return;
        ResetInputStates();

        // Pause reacts only if Boost did not also go down in this frame.
        if (m_player.GetButtonDown("Pause") && CheckPauseIsNotBoostConflictOfXboxAndViveControllers()) {
            if (PauseManager.IsPaused) {
                PopupManager.Instance.ClosePopup();
            } else {
                m_RunScreenScript._OpenPauseScreen();
            }
        }
        // Paused state is checked again after the toggle, so no steering is read in the frame the
        // pause screen opens.
        if (PauseManager.IsPaused)
            return;

        UpdateControllers();
    }

    bool CheckPauseIsNotBoostConflictOfXboxAndViveControllers()
    {
        return !m_player.GetButtonDown("Boost");
    }

    private void ResetInputStates() {
        IsLeftDown = false;
        IsRightDown = false;
        IsModuleDown = false;
        IsScreenDown = false;
    }

    private bool UpdateTouchInput() {
        //Enable in the editor for debugging on desktop.
        if (!IsUsingTouch()) return false;
        // Touch is read through mouse button 0 and the pointer position, so a press in the middle
        // band only sets IsScreenDown.
        IsLeftDown |= TouchPosition.x <= LeftTouchArea && IsTouchHeld;
        IsRightDown |= TouchPosition.x >= RightTouchArea && IsTouchHeld;

        IsScreenDown |= IsTouchHeld;
        // A single pointer lands in both zones only when they overlap, with a ratio of 0.5 or
        // more, unless another reader already set a side this frame; either way both sides are
        // then cleared in favour of the module flag.
        IsModuleDown |= (IsLeftDown && IsRightDown);
        if (IsModuleDown) {
            IsLeftDown = false;
            IsRightDown = false;
        }

        // XAxis is written only when a side is held, so otherwise it keeps its previous value.
        if (IsLeftDown) {
            XAxis = -1;
        }

        if (IsRightDown) {
            XAxis = 1;
        }

        return true;
    }

    private bool UpdateAnalogueTouchInput() {
        var forceTouches = ForceTouchManager.Instance.GetTouches();
        // No touches, or a first touch with a maxForce of zero, means there is no force data; this
        // also avoids dividing by that zero below.
        if (forceTouches.Count == 0 || forceTouches[0].maxForce == 0) {
            UIController.Instance.RunScreen.HideForceTouchBar();
            return false;
        }

        ForceTouch leftForceTouch = new ForceTouch();
        ForceTouch rightForceTouch = new ForceTouch();
        float leftForcePercent = 0.0f, rightForcePercent = 0.0f;

        int maxTouches = Mathf.Min(MaxTouches, forceTouches.Count);
        for (int i = 0; i < maxTouches; ++i) { //Cap at 2 force touches
            ForceTouch forceTouch = forceTouches[i];
            if (forceTouch.position.x <= LeftTouchArea) {
                leftForceTouch = forceTouch;
                leftForcePercent = forceTouch.force / forceTouch.maxForce;
                IsLeftDown = true;
            } else if (forceTouch.position.x >= RightTouchArea) {
                rightForceTouch = forceTouch;
                rightForcePercent = forceTouch.force / forceTouch.maxForce;
                IsRightDown = true;
            }
        }
        ApplyAnalogueForces(leftForcePercent, rightForcePercent);
        UpdateAnalogueTouchBar(leftForceTouch, rightForceTouch);

        return true;
    }

    //Call this after UpdateAnalogueTouchInput to keep all logic in one place
    private void ApplyAnalogueForces(float leftForcePercent, float rightForcePercent) {
        // Pressing both sides counts as a module press, and steering goes to the harder-pressed
        // side only when the difference passes the threshold. For example, left 0.8 and right 0.3
        // give a delta of 0.5; with a threshold of 0.2, left is kept and XAxis is the negated
        // curve value at 0.5.
        if (IsLeftDown && IsRightDown) {
            IsModuleDown = true;

            //Find whichever side has greater force pressure
            float deltaForce = leftForcePercent - rightForcePercent;
            float absDeltaForce = Mathf.Abs(deltaForce);
            if (absDeltaForce > ForceTouchManager.Instance.ForceTouchesDeltaThreshold) {
                if (deltaForce > 0.0f) {
                    IsRightDown = false;
                    XAxis = ForceTouchManager.Instance.ForceCurve.Evaluate(absDeltaForce) * -1.0f;
                } else {
                    IsLeftDown = false;
                    XAxis = ForceTouchManager.Instance.ForceCurve.Evaluate(absDeltaForce);
                }
            } else {
                // Within the threshold neither side steers and XAxis is zero, but IsModuleDown
                // stays set.
                IsLeftDown = false;
                IsRightDown = false;
                XAxis = 0.0f;
            }
        } else if (IsLeftDown) {
            XAxis = ForceTouchManager.Instance.ForceCurve.Evaluate(leftForcePercent) * -1.0f;
        } else if (IsRightDown) {
            XAxis = ForceTouchManager.Instance.ForceCurve.Evaluate(rightForcePercent);
        }
    }

    //Call this after UpdateAnalogueTouchInput to keep all logic in one place
    private void UpdateAnalogueTouchBar(ForceTouch leftTouch, ForceTouch rightTouch) {
        // Equal flags mean both sides or neither, so no single-side bar is shown.
        if (IsLeftDown == IsRightDown) {
            UIController.Instance.RunScreen.HideForceTouchBar();
        } else if (IsLeftDown) {
            // Force is scaled so that ForceTouchThresholdMax of the maximum fills the bar: force 3
            // with maxForce 6 and a threshold of 0.5 gives 1.
            float leftForceNormalized = Mathf.Clamp01(leftTouch.force / (leftTouch.maxForce * ForceTouchManager.Instance.ForceTouchThresholdMax));
            UIController.Instance.RunScreen.ShowForceTouchBar(false, leftForceNormalized, leftTouch.position);
        } else if (IsRightDown) {
            float rightForceNormalized = Mathf.Clamp01(rightTouch.force / (rightTouch.maxForce * ForceTouchManager.Instance.ForceTouchThresholdMax));
            UIController.Instance.RunScreen.ShowForceTouchBar(true, rightForceNormalized, rightTouch.position);
        }
    }

    private bool UpdateKeyboardInput() {
        // A or Left Arrow steers left and D or Right Arrow steers right; holding both becomes a
        // module press that clears the sides.
        IsLeftDown |= Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow);
        IsRightDown |= Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow);
        IsScreenDown |= IsLeftDown || IsRightDown;
        IsModuleDown |= (IsLeftDown && IsRightDown);
        if (IsModuleDown) {
            IsLeftDown = false;
            IsRightDown = false;
        }

        if (IsLeftDown) {
            XAxis = -1;
        }

        if (IsRightDown) {
            XAxis = 1;
        }

        return (IsModuleDown || IsLeftDown || IsRightDown);
    }

    private bool UpdateControllers()
    {
        bool controllerIsDown = false;
        // The axis overwrites XAxis every frame, and its sign alone picks the side; exactly 0 sets
        // neither side.
        XAxis = m_player.GetAxis("Move Horizontal");
        if (XAxis < 0) {
            IsLeftDown = true;
            controllerIsDown = true;

        } else if (XAxis > 0) {
            IsRightDown = true;
            controllerIsDown = true;
        }

        // Boost sets the module flag without clearing the side flags, unlike the touch and
        // keyboard readers.
        if (m_player.GetButton("Boost")) {
            IsModuleDown = true;
            controllerIsDown = true;
        }

        return controllerIsDown;
    }

    private bool IsUsingTouch() {
        return IsTouchDown
            || IsTouchHeld
            || IsTouchUp;
    }

    private void UpdateDebugOptions() {
        // This runs only in the Windows editor, where number keys set the time scale. The else-if
        // chain gives key 1 priority over the others, and releasing the keys leaves the last scale
        // in place.
        if (Application.platform == RuntimePlatform.WindowsEditor) {
            //Speed toggle1
            if (Input.GetKey(KeyCode.Alpha1)) {
                Time.timeScale = 1;
            } else if (Input.GetKey(KeyCode.Alpha2)) {
                Time.timeScale = 0.5f;
            } else if (Input.GetKey(KeyCode.Alpha3)) {
                Time.timeScale = 0.25f;
            }

            //Speed toggle2
            else if (Input.GetKey(KeyCode.Alpha4)) {
                Time.timeScale = 0.10f;
            } else if (Input.GetKey(KeyCode.Alpha5)) {
                Time.timeScale = 0.01f;
            } else if (Input.GetKey(KeyCode.Alpha6)) {
                Time.timeScale = 0;
            }

            //Speed toggle 3
            else if (Input.GetKey(KeyCode.Alpha9)) {
                Time.timeScale = 2;
            } else if (Input.GetKey(KeyCode.Alpha0)) {
                Time.timeScale = 3;
            }
        }
    }
}
