using UnityEngine;

/// <summary>
/// Camera image effect: bloom, in full HDR, off, or approximated from RGBA8 buffers.
/// </summary>
[RequireComponent(typeof(Camera))]
public class FRBloom : MonoBehaviour
{
    [SerializeField]
    private HDRBloomMode m_hdr = HDRBloomMode.Off;

    public HDRBloomMode hdr
    {
        get { return m_hdr; }
        set { m_hdr = value; }
    }
}
