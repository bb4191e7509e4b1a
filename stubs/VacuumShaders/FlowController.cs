// Stands in for VacuumShaders' Flow FlowController: keeps the flow material and its phase settings.
using UnityEngine;

namespace VacuumShaders.Flow
{
	public class FlowController : MonoBehaviour
	{
		public float phaseLength = 1f;
		public float speed = 1f;

		[SerializeField]
		private Material material;
	}
}
