// Stand-in for DG.Tweening.Core.DOTweenComponent (DOTween): the object DOTween creates on first use to step every
// live tween in the frame loop; created again if destroyed, and its destruction drops the tweens.
using UnityEngine;

namespace DG.Tweening.Core
{
	public class DOTweenComponent : MonoBehaviour
	{
		static DOTweenComponent s_Instance;

		internal static void Create()
		{
			if (s_Instance != null) return;
			var go = new GameObject("[DOTween]");
			DontDestroyOnLoad(go);
			s_Instance = go.AddComponent<DOTweenComponent>();
		}

		void Update() { DOTween.Update(Time.deltaTime); }

		void OnDestroy()
		{
			if (s_Instance != this) return;
			s_Instance = null;
			DOTween.s_Active.Clear();
		}
	}
}
