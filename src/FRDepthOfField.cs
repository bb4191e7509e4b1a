using UnityEngine;

/// <summary>
/// Camera image effect: depth of field; low-end devices use the cheaper gaussian blur with fewer samples.
/// </summary>
[RequireComponent(typeof(Camera))]
public class FRDepthOfField : MonoBehaviour
{
    public enum BlurType
    {
        DiscBlur,
        GaussianBlur
    }

    public enum BlurSampleCount
    {
        Low,
        Medium,
        High
    }

    public BlurType blurType = BlurType.DiscBlur;
    public BlurSampleCount blurSampleCount = BlurSampleCount.High;
}
