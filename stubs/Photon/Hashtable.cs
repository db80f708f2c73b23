// Stand-in for ExitGames.Client.Photon.Hashtable (Photon PUN classic): a dictionary whose indexer reads a missing key
// as null.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
	public class Hashtable : Dictionary<object, object>
	{
		public new object this[object key]
		{
			get { object value; TryGetValue(key, out value); return value; }
			set { base[key] = value; }
		}

		/// Custom-property update as PUN applies it: string keys only; a null value removes the key.
		internal void MergeStringKeys(Hashtable changes)
		{
			if (changes == null) return;
			foreach (var pair in changes)
			{
				if (!(pair.Key is string)) continue;
				if (pair.Value == null) Remove(pair.Key);
				else base[pair.Key] = pair.Value;
			}
		}
	}
}
