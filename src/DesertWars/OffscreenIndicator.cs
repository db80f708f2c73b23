using LordaraLib.UI;
using TMPro;
using UnityEngine;

namespace DesertWars
{
	/// <summary>
	/// Shown at the screen's edge toward its car while the car is off screen, with the car's score. Its
	/// AlignToWorldObject only holds the car's point: the indicator places itself.
	/// </summary>
	public class OffscreenIndicator : MonoBehaviour
	{
		const float Margin = 40f;

		[SerializeField] private GameObject _indicator;
		[SerializeField] private TextMeshProUGUI _score;

		private AlignToWorldObject _align;

		public int Score
		{
			set { _score.SetText(value.ToString()); }
		}

		private void Awake()
		{
			_align = GetComponent<AlignToWorldObject>();
			if (_align != null)
				_align.enabled = false;
		}

		private void LateUpdate()
		{
			var camera = Camera.main;
			if (_align == null || _align.Target == null || camera == null)
				return;
			Vector3 p = camera.WorldToScreenPoint(_align.Target.position);
			bool behind = p.z < 0f;
			if (behind)
			{
				// Behind the camera the projection is mirrored; the car is then toward the bottom edge.
				p.x = Screen.width - p.x;
				p.y = 0f;
			}
			bool onScreen = !behind && p.x >= 0f && p.x <= Screen.width && p.y >= 0f && p.y <= Screen.height;
			_indicator.SetActive(!onScreen);
			float x = Mathf.Clamp(p.x, Margin, Screen.width - Margin);
			float y = Mathf.Clamp(p.y, Margin, Screen.height - Margin);
			transform.position = new Vector3(x, y, transform.position.z);
		}
	}
}
