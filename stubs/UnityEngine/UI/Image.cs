// Stand-in for UnityEngine.UI.Image (Unity engine UI): a sprite with a fill amount.
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		[SerializeField] Sprite m_Sprite;
		float m_FillAmount = 1f;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
	}
}
