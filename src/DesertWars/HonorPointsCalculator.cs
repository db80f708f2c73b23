using LordaraLib.Localization;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.UI;
using UnityDI;
using UnityEngine;

namespace DesertWars
{
	/// <summary>
	/// The player's league by honor points, as shown: its localized name and its icon (the sprite named by its id).
	/// </summary>
	public class HonorPointsCalculator : MonoBehaviour
	{
		[Dependency] private DesertWarsLeaderboardModule _leaderboardModule;
		[Dependency] private LocalizationData _loc;
		[Dependency] private SpritesDatabase _sprites;

		private void Awake()
		{
			ContainerHolder.Container.BuildUp(this);
		}

		public string GetLocalizedLeagueName()
		{
			return _loc.Get(_leaderboardModule.League.Name);
		}

		public Sprite GetLeagueIcon()
		{
			return _sprites.GetSprite(_leaderboardModule.League.Id);
		}
	}
}
