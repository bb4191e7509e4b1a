/*
 * Holds inspector settings for a display: a renderer, a show duration, an offset relative to
 * screen size, an animation name and a scale factor, plus private animation state, with no
 * behavior defined.
 */
using UnityEngine;

public class OtherPlayerBeaten : MonoBehaviour
{
    public MeshRenderer Renderer = null;
    public float ShowDuration = 2.0f;
    [Tooltip("Relative to screen width and height")]
    public Vector2 RelativeScreenOffset = new Vector2(0, 0);
    private const string m_animationName = "friend_distance_beaten_anim";
    public float ScaleFactor = 1.1f;

    private bool m_isAnimating = false;
    private Vector3 m_scale = new Vector3();
}
