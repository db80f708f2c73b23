// Stand-in for UnityEngine.CanvasGroup (Unity engine UI): alpha and interaction of a UI subtree.
namespace UnityEngine
{
	public sealed class CanvasGroup : Behaviour
	{
		float m_Alpha = 1f;

		public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
		public bool blocksRaycasts { get; set; } = true;
		public bool interactable { get; set; } = true;
	}
}
