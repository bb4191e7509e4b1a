// Stands in for Time of Day's TOD_Components: the sky dome's parts.
using UnityEngine;

public class TOD_Components : MonoBehaviour
{
	public GameObject Atmosphere;
}
