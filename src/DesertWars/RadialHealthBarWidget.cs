using UnityEngine;
using UnityEngine.UI;

namespace DesertWars
{
	/// <summary>
	/// The round health bar of the HUD.
	/// </summary>
	public class RadialHealthBarWidget : MonoBehaviour
	{
		[SerializeField] private Image _bar;

		public void SetColor(Color color)
		{
			_bar.color = color;
		}
	}
}
