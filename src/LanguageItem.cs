/*
 * One language entry in the settings list. It holds the locale string and its index, and colors
 * its highlight and name for the selected state.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LanguageItem : MonoBehaviour
{
	[SerializeField]
	public TextMeshProUGUI Name;
	
	[SerializeField]
	public Button Button;
	
	[SerializeField]
	private Image _selected;
	
	[SerializeField]
	private Color[] _colors;
	public int LanguageId;
	
	public string Language;

	public void SetSelected(bool isSelected)
	{
		// _colors[0] is the unselected color and _colors[1] the selected one, so the array needs
		// at least two entries.
		_selected.color = _colors[isSelected ? 1 : 0];
		Name.color = _colors[isSelected ? 1 : 0];
	}
}
