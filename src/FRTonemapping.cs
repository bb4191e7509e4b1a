using UnityEngine;

/// <summary>
/// Camera image effect: HDR tonemapping; with LDR buffers (RGBA8 HDR) it decodes the packed range first.
/// </summary>
[RequireComponent(typeof(Camera))]
public class FRTonemapping : MonoBehaviour
{
    public bool usingLDRBuffers;
}
