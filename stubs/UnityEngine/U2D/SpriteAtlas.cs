// Stand-in for UnityEngine.U2D.SpriteAtlas (Unity engine): a packed set of sprites; each name gives its blank
// placeholder sprite, the same one each time.
using System.Collections.Generic;

namespace UnityEngine.U2D
{
	public class SpriteAtlas : Object
	{
		readonly Dictionary<string, Sprite> m_Sprites = new Dictionary<string, Sprite>();

		public Sprite GetSprite(string name)
		{
			Sprite sprite;
			if (!m_Sprites.TryGetValue(name, out sprite))
				m_Sprites[name] = sprite = (Sprite)Internal.Authoring.Placeholder(typeof(Sprite), name);
			return sprite;
		}
	}
}
