// Stands in for ProFlare's lens flare component (nothing is drawn).
using UnityEngine;

public class ProFlare : MonoBehaviour
{
}
