/*
 * Keeps a UI Text showing the LocalizationData string for _key. Awake subscribes Localize to
 * OnChangeLocale and runs it once, and OnDestroy removes that subscription.
 */
using LordaraLib.Localization;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace LordaraLib.UI
{
	/// <summary>
	/// Shows the localized text of Key in its Text, and again whenever the locale changes.
	/// </summary>
	public class LocalizeText : MonoBehaviour
	{
		[Dependency] private LocalizationData _localizationData;

		[SerializeField] private Text _text;
		[SerializeField] private string _key;

		public string Key
		{
			get { return _key; }
			set
			{
				_key = value;
				Localize();
			}
		}

		private void Awake()
		{
			ContainerHolder.Container.BuildUp(this);
			// Falls back to the Text on this same object when none was assigned in the inspector.
			if (_text == null)
				_text = GetComponent<Text>();
			_localizationData.OnChangeLocale += Localize;
			Localize();
		}

		private void OnDestroy()
		{
			if (_localizationData != null)
				_localizationData.OnChangeLocale -= Localize;
		}

		private void Localize()
		{
			// This guard covers Key being set before Awake has injected _localizationData. Awake
			// then localizes once injection is done, so the text still appears.
			if (_localizationData != null && _text != null)
				_text.text = _localizationData.Get(_key);
		}
	}
}
