/*
 * Switches the UI canvas between a camera-space overlay and a fixed world-space panel whenever the
 * VR setting changes. It also moves the pursuer top bar's upper edge between 0 and topBarPosY.
 */
using UnityEngine;
using UnityEngine.UI;

public class VRUICameraConfiguration : MonoBehaviour
{
    public Camera UICamera;

    public Canvas ScreenRootCanvas;
    public RectTransform ScreenRootCanvasTransform;

    public RectTransform PursuerTopBar;

    public float topBarPosY;

    public float VRWorldUIScale = 0.05f;

    private void Start()
    {
        if (Game.Instance != null)
        {
            // Without a Game instance, nothing switches automatically, and the public setters must
            // be called directly.
            Game.Instance.VRManager.RegisterForVRSettingsChanges(OnVRActivation);
        }
    }

    void OnVRActivation(bool vrEnabled)
    {
        if (vrEnabled)
        {
            SetToWorldSpace();
        }
        else
        {
            SetToScreenSpace();
        }
    }

    public void SetToScreenSpace()
    {
        ScreenRootCanvas.renderMode = RenderMode.ScreenSpaceCamera;
        UICamera.orthographic = true;

        PursuerTopBar.offsetMax = new Vector2(PursuerTopBar.offsetMax.x, 0);
    }

    public void SetToWorldSpace()
    {
        ScreenRootCanvas.renderMode = RenderMode.WorldSpace;
        UICamera.orthographic = false;

        // World mode places the canvas at a fixed anchored position with no rotation.
        ScreenRootCanvasTransform.anchoredPosition3D = new Vector3(369.5f, 207.5f, 15.0f);
        ScreenRootCanvasTransform.localRotation = Quaternion.identity;
        // At the default scale of 0.05, 20 canvas units span one world unit.
        ScreenRootCanvasTransform.localScale = VRWorldUIScale * Vector3.one;

        PursuerTopBar.offsetMax = new Vector2(PursuerTopBar.offsetMax.x, topBarPosY);
    }
}
