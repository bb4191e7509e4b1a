using UnityEngine;

/// <summary>
/// Holder of the debug screen's tools (no tools are set up in this build).
/// </summary>
public class DebugTools : MonoBehaviour
{
}
