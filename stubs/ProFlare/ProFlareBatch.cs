// Stands in for ProFlare's ProFlareBatch: keeps the camera the flares are drawn for.
using UnityEngine;

public class ProFlareBatch : MonoBehaviour
{
	public Camera GameCamera;
	public Transform GameCameraTrans;
}
