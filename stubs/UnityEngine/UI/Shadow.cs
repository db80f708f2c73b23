// Stand-in for UnityEngine.UI.Shadow and Outline (Unity engine UI): effect colours of a graphic's shadow or outline.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Shadow : UIBehaviour
	{
		Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

		public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; } }
	}

	public class Outline : Shadow { }
}
