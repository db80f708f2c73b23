/*
 * Unity component that holds the game's serialized definitions and localization table. Unity calls
 * OnAfterDeserialize after it loads the serialized fields, and the call is passed straight on to
 * the definitions object; OnBeforeSerialize does nothing. A context-menu action scans the
 * localization rows and writes the distinct characters used by each script group to its own text
 * file.
 */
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

		public void OnAfterDeserialize()
		{
			// Runs after every deserialization of this component, and there is no null check, so
			// _definitions must already be set by then.
			_definitions.OnAfterDeserialize();
		}

		/// <summary>
		/// Run on demand from the component's context menu in the Inspector.
		/// </summary>
		[ContextMenu("Get all chars")]
		public void GetAllChars()
		{
			// casedChars holds the cased locales in both upper and lower case, jpKrChars holds
			// Japanese and Korean, and cnChars holds Chinese. HashSet drops duplicates, so the output
			// order is unspecified.
			HashSet<char>         casedChars       = new HashSet<char>();
			HashSet<char>         jpKrChars        = new HashSet<char>();
			HashSet<char>         cnChars          = new HashSet<char>();
			// Rows from index 13 to the end are scanned, and earlier rows are left out of all
			// three sets.
			for (int i = 13; i < _localizationDefContainer.LocalizationDef.Count; i++)
			{
				var loc = _localizationDefContainer.LocalizationDef[i];
				// Both case forms are added, so a string seen only in lower case still contributes
				// its capitals; for example "abc" adds a, b, c, A, B and C.
				casedChars.UnionWith(loc.ru_RU.ToLower());
				casedChars.UnionWith(loc.ru_RU.ToUpper());
				casedChars.UnionWith(loc.en_US.ToLower());
				casedChars.UnionWith(loc.en_US.ToUpper());
				casedChars.UnionWith(loc.fr_FR.ToLower());
				casedChars.UnionWith(loc.fr_FR.ToUpper());
				casedChars.UnionWith(loc.it_IT.ToLower());
				casedChars.UnionWith(loc.it_IT.ToUpper());
				casedChars.UnionWith(loc.de_DE.ToLower());
				casedChars.UnionWith(loc.de_DE.ToUpper());
				casedChars.UnionWith(loc.es_ES.ToLower());
				casedChars.UnionWith(loc.es_ES.ToUpper());
				casedChars.UnionWith(loc.es_MX.ToLower());
				casedChars.UnionWith(loc.es_MX.ToUpper());
				casedChars.UnionWith(loc.pt_BR.ToLower());
				casedChars.UnionWith(loc.pt_BR.ToUpper());
				casedChars.UnionWith(loc.pt_PT.ToLower());
				casedChars.UnionWith(loc.pt_PT.ToUpper());
				// These four locales are added as they are, with no case folding.
				jpKrChars.UnionWith(loc.ja_JP);
				jpKrChars.UnionWith(loc.ko_KR);
				cnChars.UnionWith(loc.zh_CN);
				cnChars.UnionWith(loc.zh_TW);
			}
			var casedText = new string(casedChars.ToArray());
			Debug.Log(casedChars.Count.ToString() + " chars");
			Debug.Log(casedText);
			var casedPath = Application.dataPath + "/chars.txt";
			Debug.Log(casedPath);
			// WriteAllText replaces any existing file at that path, and each of the three files is
			// written directly under Application.dataPath.
			File.WriteAllText(casedPath, casedText);
			var jpKrText = new string(jpKrChars.ToArray());
			Debug.Log(jpKrChars.Count.ToString() + " jp kr chars");
			Debug.Log(jpKrText);
			var jpKrPath = Application.dataPath + "/jp_kr_chars.txt";
			Debug.Log(jpKrPath);
			File.WriteAllText(jpKrPath, jpKrText);
			var cnText = new string(cnChars.ToArray());
			Debug.Log(cnChars.Count.ToString() + " cn chars");
			Debug.Log(cnText);
			var cnPath = Application.dataPath + "/cn_chars.txt";
			Debug.Log(cnPath);
			File.WriteAllText(cnPath, cnText);
		}
	}
}
