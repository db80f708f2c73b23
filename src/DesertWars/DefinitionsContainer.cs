using LordaraLib.SharedLogic.Defs;
using LordaraLib.SharedLogicClient;

namespace DesertWars
{
	using System.Collections.Generic;
	using Consts;
	using Google2u;
	using LordaraLib.SharedLogic;
	using LordaraLib.SharedLogic.Resources;
	using LordaraLib.Serialized;
	using SharedLogic.Data;
	using UnityEngine;
	using System;
	using System.IO;
	using System.Linq;

	public class DefinitionsContainer : MonoBehaviour, ISerializationCallbackReceiver
	{
		[SerializeField] LordaraLib.SharedLogic.Definitions _definitions;
		public LordaraLib.SharedLogic.Definitions             Defs { get { return _definitions; } }

		[SerializeField] LordaraLib.SharedLogic.Defs.LocalizationDefContainer _localizationDefContainer = null;
		public           LocalizationDefContainer                             LocalizationDefContainer { get { return _localizationDefContainer; } }

		public void OnBeforeSerialize()
		{
		}

		/// <summary>
		/// Forwards Unity's deserialization so the definitions are rebuilt whenever the asset
		/// loads.
		/// </summary>
		public void OnAfterDeserialize()
		{
			_definitions.OnAfterDeserialize();
		}

		/// <summary>
		/// Editor tool that collects every character used by the localization texts, for example to
		/// build font character sets.
		/// </summary>
		[ContextMenu("Get all chars")]
		public void GetAllChars()
		{
			// Set 1 holds the cased locales in both upper and lower case. Set 2 holds Japanese and
			// Korean, and set 3 holds Chinese. HashSet drops duplicates, so the output order is
			// unspecified.
			HashSet<char>         hashSet1         = new HashSet<char>();
			HashSet<char>         hashSet2         = new HashSet<char>();
			HashSet<char>         hashSet3         = new HashSet<char>();
			// The first 13 localization entries are skipped. Every locale field listed below must
			// be non-null, or ToLower, ToUpper or UnionWith throws.
			for (int i = 13; i < _localizationDefContainer.LocalizationDef.Count; i++)
			{
				var loc = _localizationDefContainer.LocalizationDef[i];
				hashSet1.UnionWith(loc.ru_RU.ToLower());
				hashSet1.UnionWith(loc.ru_RU.ToUpper());
				hashSet1.UnionWith(loc.en_US.ToLower());
				hashSet1.UnionWith(loc.en_US.ToUpper());
				hashSet1.UnionWith(loc.fr_FR.ToLower());
				hashSet1.UnionWith(loc.fr_FR.ToUpper());
				hashSet1.UnionWith(loc.it_IT.ToLower());
				hashSet1.UnionWith(loc.it_IT.ToUpper());
				hashSet1.UnionWith(loc.de_DE.ToLower());
				hashSet1.UnionWith(loc.de_DE.ToUpper());
				hashSet1.UnionWith(loc.es_ES.ToLower());
				hashSet1.UnionWith(loc.es_ES.ToUpper());
				hashSet1.UnionWith(loc.es_MX.ToLower());
				hashSet1.UnionWith(loc.es_MX.ToUpper());
				hashSet1.UnionWith(loc.pt_BR.ToLower());
				hashSet1.UnionWith(loc.pt_BR.ToUpper());
				hashSet1.UnionWith(loc.pt_PT.ToLower());
				hashSet1.UnionWith(loc.pt_PT.ToUpper());
				hashSet2.UnionWith(loc.ja_JP);
				hashSet2.UnionWith(loc.ko_KR);
				hashSet3.UnionWith(loc.zh_CN);
				hashSet3.UnionWith(loc.zh_TW);
			}
			var str1   = new string(hashSet1.ToArray());
			Debug.Log(hashSet1.Count.ToString() + " chars");
			Debug.Log(str1);
			// Each file is written under the Assets folder and overwrites any earlier output.
			var path1 = Application.dataPath + "/chars.txt";
			Debug.Log(path1);
			File.WriteAllText(path1, str1);
			var str2   = new string(hashSet2.ToArray());
			Debug.Log(hashSet2.Count.ToString() + " jp kr chars");
			Debug.Log(str2);
			var path2 = Application.dataPath + "/jp_kr_chars.txt";
			Debug.Log(path2);
			File.WriteAllText(path2, str2);
			var str3   = new string(hashSet3.ToArray());
			Debug.Log(hashSet3.Count.ToString() + " cn chars");
			Debug.Log(str3);
			var path3 = Application.dataPath + "/cn_chars.txt";
			Debug.Log(path3);
			File.WriteAllText(path3, str3);
		}
	}
}
