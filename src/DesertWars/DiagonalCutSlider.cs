/*
 * Draws a value as a horizontal bar whose leading end is a separate corner image, and writes the
 * value and maximum into a text. The corner is filled in proportion while the bar's width is no
 * wider than the corner. Past that, the corner is filled completely and the fill rect is stretched
 * to the bar's width. The parameterless overload, also reachable from the context menu, redraws
 * with MyValue and MaxValue.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SocialPlatforms;

namespace DesertWars
{
	public class DiagonalCutSlider : MonoBehaviour
	{
		[SerializeField] private RectTransform _parentFill;

		[SerializeField] private RectTransform _parentCorner;
		[SerializeField] private RectTransform _fill;
		[SerializeField] private Image _corner;

		[SerializeField] private TextMeshProUGUI _points;
		[SerializeField] private bool _inversePoints;
		public float MyValue;

		public float MaxValue = 530;

		private float _partWidth;

		[ContextMenu("OnValueChange")]
		public void OnValueChange()
		{
			OnValueChange(MyValue, 0, MaxValue);
		}

		public void OnValueChange(float value, float minValue, float maxValue)
		{
			// With _inversePoints the maximum is written before the value; otherwise the value
			// comes first.
			if (_inversePoints)
			{
				_points.SetText("{0} {1}", Mathf.RoundToInt(maxValue), Mathf.RoundToInt(value));
			}
			else
			{
				_points.SetText("{0} {1}", Mathf.RoundToInt(value), Mathf.RoundToInt(maxValue));
			}

			// The bar's width scales the parent's width by value / maxValue; for example, a
			// 400-wide parent with value 265 and max 530 gives 200.
			float width = _parentFill.rect.width * value / maxValue;

			float cornerWidth = _corner.rectTransform.rect.width;
			int oldOffset = Mathf.RoundToInt(_fill.offsetMin.x);

			if (width <= cornerWidth)
			{
				// The fill is collapsed to zero width so that only the partly filled corner shows.
				_fill.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0);
				// The share of the corner covered; for example, a 20-unit corner with width 10
				// gives 0.5.
				float cornerFill = Mathf.InverseLerp(0, cornerWidth, width);
				_corner.fillAmount = cornerFill;
			}
			else
			{
				_corner.fillAmount = 1;
				_fill.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width + 1);
				// Setting offsetMin after the resize moves only the left edge, to 8 units left of
				// the anchors, and keeps the right edge from the line above.
				_fill.offsetMin = new Vector2(-8, _fill.offsetMin.y);
			}
		}
	}
}
