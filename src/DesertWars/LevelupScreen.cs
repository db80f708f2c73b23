/*
 * A level-up screen that shows the reached level as localized text with a badge sprite, and closes
 * through Gui on OK.
 */
using LordaraLib.Localization;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.UI;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars
{
	/// <summary>
	/// Tells the player the level reached, with that level's badge; OK closes it.
	/// </summary>
	public class LevelupScreen : MonoBehaviour
	{
		[Dependency] private Gui _gui;
		[Dependency] private LocalizationData _localizationData;
		[Dependency] private SpritesDatabase _spritesDatabase;

		[SerializeField] private TextMeshProUGUI _level;
		[SerializeField] private Image _badge;
		[SerializeField] private Button _okButton;

		private void Awake()
		{
			ContainerHolder.Container.BuildUp(this);
			_okButton.onClick.AddListener(() => _gui.Close(gameObject));
		}

		public void Setup(ExperienceDef def, int level)
		{
			// The localized "player_stats_level" text is a format string whose {0} becomes level,
			// for example 7.
			_level.text = string.Format(_localizationData.Get("player_stats_level"), level);
			// def supplies only the sprite key; the level shown comes from the separate argument.
			_badge.sprite = _spritesDatabase.GetSprite(def.Id);
		}
	}
}
