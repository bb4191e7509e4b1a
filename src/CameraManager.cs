/*
 * Singleton whose three camera properties all return the same Camera.main.
 */
using UnityEngine;
using MelriLor.Core;

public class CameraManager : Singleton<CameraManager>
{
    public Camera MainCamera {get { return Camera.main; }}
    public Camera LevelLoadCamera { get { return Camera.main; } }
    public Camera OcclusionCamera { get { return Camera.main; } }
}
