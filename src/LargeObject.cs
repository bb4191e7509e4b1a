using UnityEngine;

/// <summary>
/// Marks a tile object too large for the camera's far clip: CameraLargeObjects draws it on the far layer until it is
/// within range, then puts it back on its own layer.
/// </summary>
public class LargeObject : MonoBehaviour
{
    public int m_defaultLayer;

    private void Awake()
    {
        m_defaultLayer = gameObject.layer;
    }
}
