using UnityEngine;

/// <summary>
/// Root of the run's world lights (the "sunLight" child the lighting presets set up); moves with the level.
/// </summary>
public class WorldLighting : MonoBehaviour
{
}
