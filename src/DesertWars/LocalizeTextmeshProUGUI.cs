/*
 * Shows the localized text for a key in a TextMeshPro label, with an optional named sprite tag in
 * front. Dependencies are injected in Awake, and the label is refreshed at once, on every locale
 * change and whenever Key is set.
 */
using LordaraLib.Localization;
using System.Text;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.Assertions;

namespace DesertWars
{
	public class LocalizeTextmeshProUGUI : MonoBehaviour
	{
		[Dependency] private LocalizationData _localizationData;
		[SerializeField]private TextMeshProUGUI _text;
		[SerializeField] private string _key;
		[SerializeField] private string _prependSprite;

		private StringBuilder _stringBuilder = new StringBuilder();

		public string Key { get => _key;
			set
			{
				_key = value;
				OnChangeLocale();
			}
		}

		private void Awake()
		{
			// Injection must run before the subscription below, which uses _localizationData.
			ContainerHolder.Container.BuildUp(this);
			if (_text == null) _text = GetComponent<TextMeshProUGUI>();
			_localizationData.OnChangeLocale += OnChangeLocale;
			OnChangeLocale();
		}

		private void OnDestroy()
		{
			if (_localizationData != null) _localizationData.OnChangeLocale -= OnChangeLocale;
		}


		private void OnChangeLocale()
		{
			// Reuses one builder per component, so it must be emptied before each rebuild.
			_stringBuilder.Length = 0;
			if (!string.IsNullOrEmpty(_prependSprite))
			{
				_stringBuilder.ConcatFormat("<sprite name={0}> {1}", _prependSprite, _localizationData.Get(_key));
			}
			else
			{
				_stringBuilder.Append(_localizationData.Get(_key));
			}
			_text.SetText(_stringBuilder);
		}
	}
}
