// Stand-in for UnityEngine.UI.Graphic: a UI element's colour and material; draws nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		static Material s_defaultMaterial;

		[SerializeField] protected Material m_Material;
		[SerializeField] Color m_Color = Color.white;

		public static Material defaultGraphicMaterial
		{
			get
			{
				if (s_defaultMaterial == null)
					s_defaultMaterial = new Material(Shader.Find("UI/Default"));
				return s_defaultMaterial;
			}
		}

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public virtual Material material { get { return m_Material != null ? m_Material : defaultGraphicMaterial; } set { m_Material = value; } }
		public virtual Texture mainTexture { get { return null; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }

		public virtual void SetAllDirty() { }
		public virtual void SetVerticesDirty() { }
	}
}
