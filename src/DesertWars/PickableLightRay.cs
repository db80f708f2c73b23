using UnityEngine;

namespace DesertWars
{
	/// <summary>
	/// The light beam over a pickup at low quality, tinted by the pickup's kind.
	/// </summary>
	public class PickableLightRay : MonoBehaviour
	{
		[SerializeField] private Renderer _ray;

		public void SetColor(Color color)
		{
			_ray.material.color = color;
		}
	}
}
