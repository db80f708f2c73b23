using System.Collections.Generic;
using UnityEngine;

namespace LordaraLib.UI
{
	/// <summary>
	/// The game's icons by name: the sprites set on the prefab, else the Resources sprite of that name.
	/// </summary>
	public class SpritesDatabase : MonoBehaviour
	{
		[SerializeField] private Sprite[] _sprites;

		private Dictionary<string, Sprite> _byName;

		public Sprite GetSprite(string spriteName)
		{
			if (string.IsNullOrEmpty(spriteName))
				return null;
			if (_byName == null)
			{
				_byName = new Dictionary<string, Sprite>();
				if (_sprites != null)
					foreach (var sprite in _sprites)
						if (sprite != null)
							_byName[sprite.name] = sprite;
			}
			Sprite found;
			if (!_byName.TryGetValue(spriteName, out found))
			{
				found = Resources.Load<Sprite>(spriteName);
				if (found == null)
					Debug.LogWarning("SpritesDatabase: no sprite " + spriteName);
				_byName[spriteName] = found;
			}
			return found;
		}
	}
}
