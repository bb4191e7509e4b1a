// Stand-in for UnityEngine.UI.BaseMeshEffect: changes the mesh of the Graphic beside it.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class BaseMeshEffect : UIBehaviour
	{
		public Graphic graphic { get { return GetComponent<Graphic>(); } }

		protected override void OnEnable() { if (graphic != null) graphic.SetVerticesDirty(); }
		protected override void OnDisable() { if (graphic != null) graphic.SetVerticesDirty(); }
		protected override void OnDidApplyAnimationProperties() { if (graphic != null) graphic.SetVerticesDirty(); }

		public abstract void ModifyMesh(VertexHelper vh);
	}
}
