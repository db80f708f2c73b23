/*
 * A result screen that fills a league name, an icon and two amounts from a league id, and closes
 * itself through Gui when OK is pressed.
 */
using LordaraLib.Localization;
using LordaraLib.SharedLogic;
using LordaraLib.UI;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars
{
	/// <summary>
	/// Tells the player the league reached and the money it brings (soft and hard); OK closes it.
	/// </summary>
	public class LeaderboardRewardScreen : MonoBehaviour
	{
		[Dependency] private Gui _gui;
		[Dependency] private Definitions _definitions;
		[Dependency] private LocalizationData _localizationData;
		[Dependency] private SpritesDatabase _spritesDatabase;

		[SerializeField] private TextMeshProUGUI _leagueName;
		[SerializeField] private Image _leagueIcon;
		[SerializeField] private TextMeshProUGUI _ingame;
		[SerializeField] private TextMeshProUGUI _real;
		[SerializeField] private Button _okButton;

		private void Awake()
		{
			// Fills the [Dependency] fields. Setup uses them, so it has to run after Awake.
			ContainerHolder.Container.BuildUp(this);
			_okButton.onClick.AddListener(() => _gui.Close(gameObject));
		}

		public void Setup(string leagueId, int ingame, int real)
		{
			// An unknown leagueId throws KeyNotFoundException, and the lookup is null until
			// Definitions.OnAfterDeserialize has run.
			var league = _definitions.LeaderboardLeagueDict[leagueId];
			_leagueName.text = _localizationData.Get(league.Name);
			// The sprite key is the league's Id, not its Name.
			_leagueIcon.sprite = _spritesDatabase.GetSprite(league.Id);
			_ingame.text = ingame.ToStringFast();
			_real.text = real.ToStringFast();
		}
	}
}
