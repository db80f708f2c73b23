// Stand-in for UnityEngine.UI.Graphic (Unity engine UI): colour and material of a UI element; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		static Material s_DefaultMaterial;

		Color m_Color = Color.white;
		Material m_Material;

		public static Material defaultGraphicMaterial
		{
			get
			{
				// In this stub the default is a placeholder material made once and reused, not
				// Unity's built-in canvas material.
				if (s_DefaultMaterial == null) s_DefaultMaterial = (Material)Internal.Authoring.Placeholder(typeof(Material), "Default UI Material");
				return s_DefaultMaterial;
			}
		}

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public virtual Material material { get { return m_Material != null ? m_Material : defaultGraphicMaterial; } set { m_Material = value; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}
}
