using System;
using System.Collections.Generic;

namespace LordaraLib.SharedLogic.Defs
{
	/// <summary>
	/// The localization table: one row per key.
	/// </summary>
	[Serializable]
	public class LocalizationDefContainer
	{
		public List<LocalizationDef> LocalizationDef = new List<LocalizationDef>();
	}

	/// <summary>
	/// One key's text in every locale.
	/// </summary>
	[Serializable]
	public class LocalizationDef
	{
		public string Key;
		public string ru_RU;
		public string en_US;
		public string fr_FR;
		public string it_IT;
		public string de_DE;
		public string es_ES;
		public string es_MX;
		public string pt_BR;
		public string pt_PT;
		public string ja_JP;
		public string ko_KR;
		public string zh_CN;
		public string zh_TW;
	}
}
