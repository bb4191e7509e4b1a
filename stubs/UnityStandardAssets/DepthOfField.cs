// Stands in for Unity Standard Assets' ImageEffects.DepthOfField camera effect (nothing is drawn).
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class DepthOfField : MonoBehaviour
	{
	}
}
