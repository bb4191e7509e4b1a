// Stands in for Prime31's AbstractManager, the MonoBehaviour base of its plug-in event managers.
using UnityEngine;

namespace Prime31
{
	public class AbstractManager : MonoBehaviour
	{
	}
}
