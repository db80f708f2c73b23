using System.Collections;
using LordaraLib.Localization;
using TMPro;
using UnityDI;
using UnityEngine;

namespace DesertWars
{
	/// <summary>
	/// The tutorial battle's instructions: step n shows the text of the localization key "tutorial_mission_n",
	/// and a pointer on pointAt when one is given. A step stays until the next one or HideAll; with autoHide
	/// it goes by itself after a few seconds of real time (the tutorial slows the game down meanwhile).
	/// </summary>
	public class TutorialMissionHud : MonoBehaviour
	{
		private const float AutoHideSeconds = 3f;

		[Dependency] private LocalizationData _localizationData;

		[SerializeField] private GameObject _panel;
		[SerializeField] private TextMeshProUGUI _text;
		[SerializeField] private RectTransform _pointer;

		private Coroutine _autoHide;

		private void Awake()
		{
			ContainerHolder.Container.BuildUp(this);
			HideAll();
		}

		public void ShowStep(int step, Transform pointAt = null, bool autoHide = false)
		{
			StopAutoHide();
			_panel.SetActive(true);
			_text.text = _localizationData.Get("tutorial_mission_" + step);
			_pointer.gameObject.SetActive(pointAt != null);
			if (pointAt != null)
				_pointer.position = pointAt.position;
			if (autoHide && isActiveAndEnabled)
				_autoHide = StartCoroutine(HideLater());
		}

		public void HideAll()
		{
			StopAutoHide();
			_panel.SetActive(false);
			_pointer.gameObject.SetActive(false);
		}

		private IEnumerator HideLater()
		{
			yield return new WaitForSecondsRealtime(AutoHideSeconds);
			_autoHide = null;
			HideAll();
		}

		private void StopAutoHide()
		{
			if (_autoHide != null)
				StopCoroutine(_autoHide);
			_autoHide = null;
		}
	}
}
