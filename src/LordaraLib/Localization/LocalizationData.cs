using System;
using System.Collections.Generic;
using System.Reflection;
using LordaraLib.SharedLogic.Defs;
using UnityDI;
using UnityEngine;

namespace LordaraLib.Localization
{
	/// <summary>
	/// The localization table (List&lt;LocalizationDef&gt; from the container, read on first use) in the current
	/// locale. A locale is a LocalizationDef column name such as "en_US". Setting CurrentLocale saves the
	/// "CurrentLocale" pref and raises OnChangeLocale; the choice ChooseCurrentLocale makes at start is not saved.
	/// </summary>
	public class LocalizationData : ILocalization
	{
		private const string PrefKey = "CurrentLocale";
		private const string FallbackLocale = "en_US";

		private static readonly Dictionary<string, FieldInfo> Columns = new Dictionary<string, FieldInfo>();

		private Dictionary<string, LocalizationDef> _table;
		private string _currentLocale = FallbackLocale;
		private bool _choosing;

		public event Action OnChangeLocale;

		public List<string> Languages { get; private set; }

		public LocalizationData()
		{
			Languages = new List<string>();
			foreach (var field in typeof(LocalizationDef).GetFields())
			{
				if (field.FieldType != typeof(string) || field.Name == "Key")
					continue;
				Columns[field.Name] = field;
				Languages.Add(field.Name);
			}

			_choosing = true;
			try
			{
				ChooseCurrentLocale();
			}
			finally
			{
				_choosing = false;
			}
		}

		public string CurrentLocale
		{
			get { return _currentLocale; }
			set
			{
				if (!Columns.ContainsKey(value))
				{
					Debug.LogWarning("LocalizationData: unknown locale " + value);
					value = FallbackLocale;
				}
				_currentLocale = value;
				if (_choosing)
					return;
				PlayerPrefs.SetString(PrefKey, value);
				PlayerPrefs.Save();
				if (OnChangeLocale != null)
					OnChangeLocale();
			}
		}

		public bool IsAsian
		{
			get { return _currentLocale == "ja_JP" || _currentLocale == "ko_KR" || _currentLocale == "zh_CN" || _currentLocale == "zh_TW"; }
		}

		/// <summary>The key's text in the current locale, else in English, else the key itself.</summary>
		public string Get(string key)
		{
			LocalizationDef row;
			if (key == null || !Table.TryGetValue(key, out row))
				return key;
			var text = (string)Columns[_currentLocale].GetValue(row);
			if (string.IsNullOrEmpty(text))
				text = (string)Columns[FallbackLocale].GetValue(row);
			return string.IsNullOrEmpty(text) ? key : text;
		}

		/// <summary>Picks the locale at start: the saved pref, else English.</summary>
		protected virtual void ChooseCurrentLocale()
		{
			CurrentLocale = PlayerPrefs.GetString(PrefKey, FallbackLocale);
		}

		private Dictionary<string, LocalizationDef> Table
		{
			get
			{
				if (_table != null)
					return _table;
				var table = new Dictionary<string, LocalizationDef>();
				var rows = ContainerHolder.Container.Resolve<List<LocalizationDef>>();
				if (rows == null)
					return table;
				foreach (var row in rows)
					if (row != null && row.Key != null)
						table[row.Key] = row;
				return _table = table;
			}
		}
	}
}
