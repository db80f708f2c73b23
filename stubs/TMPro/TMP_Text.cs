// Stand-in for TMPro.TMP_Text (TextMeshPro): the text of a TextMeshPro element; nothing is laid out or drawn.
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public abstract class TMP_Text : MaskableGraphic
	{
		static Material s_DefaultFontMaterial;

		string m_Text = "";
		float m_FontSizeMax = 72f;
		Material m_SharedMaterial;

		public virtual string text { get { return m_Text; } set { m_Text = value; } }
		public float fontSizeMax { get { return m_FontSizeMax; } set { m_FontSizeMax = value; } }

		/// The material of the font, shared by the texts that use it.
		public virtual Material fontSharedMaterial
		{
			get
			{
				if (m_SharedMaterial != null) return m_SharedMaterial;
				if (s_DefaultFontMaterial == null)
					s_DefaultFontMaterial = (Material)UnityEngine.Internal.Authoring.Placeholder(typeof(Material), "LiberationSans SDF Material");
				return s_DefaultFontMaterial;
			}
			set { m_SharedMaterial = value; }
		}

		public void SetText(string sourceText) { text = sourceText; }
		public void SetText(StringBuilder sourceText) { text = sourceText.ToString(); }

		/// Writes the numbers in place of {0} and {1}, without decimals.
		public void SetText(string sourceText, float arg0, float arg1)
		{
			text = sourceText.Replace("{0}", Number(arg0)).Replace("{1}", Number(arg1));
		}

		static string Number(float value) { return ((double)value).ToString("F0", CultureInfo.InvariantCulture); }
	}
}
