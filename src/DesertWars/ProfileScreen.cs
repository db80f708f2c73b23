/*
 * Profile panel that injects its dependencies, adds a click sound to every button, formats
 * travelled distance in miles and closes itself through Gui.
 */
using LordaraLib.UI;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;
using LordaraLib;
using LordaraLib.Analytics;
using LordaraLib.BattleLogic.Abilities;
using LordaraLib.BattleLogic;
using LordaraLib.BattleLogic.Utils;
using LordaraLib.DataForwarders;
using LordaraLib.Localization;
using LordaraLib.Localization.ForLogic;
using LordaraLib.Localization.ForView;
using LordaraLib.LogicUtils;
using LordaraLib.Serialized;
using LordaraLib.SharedLogic;
using LordaraLib.SharedLogic.GameResults;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogicClient;
using LordaraLib.Serializer;
using DesertWars;
using LordaraLib.ServerClientUtils;
using LordaraLib.SharedModels;
using LordaraLib.Utils;
using LordaraLib.Exceptions;
using LordaraLib.ServerShared;
using ParadoxNotion.Services;
using LordaraLib.LogicMessages;

namespace DesertWars
{
    public class ProfileScreen : MonoBehaviour
    {
        [Dependency] private Gui _gui;
        [Dependency] private ExperienceModule _experienceModule;
        [Dependency] private LocalizationData _localizationData;

        [SerializeField] private Text _playerName;
        [SerializeField] private Text _level;
        [SerializeField] private Text _cups;
        [SerializeField] private Text _totalKills;
        [SerializeField] private Text _totalDeaths;
        [SerializeField] private Text _killDeathCoeff;
        [SerializeField] private Text _travelledDistance;
        [SerializeField] private Text _playedGames;
        [SerializeField] private Text _credits;
        [SerializeField] private Text _crystalls;
        
        /// <summary>
        /// Passing true includes inactive buttons, so buttons shown later also get the click sound.
        /// </summary>
        private void Awake()
        {
            ContainerHolder.Container.BuildUp(this);
            var buttons = GetComponentsInChildren<Button>(true);
            foreach (var b in buttons)
            {
                b.onClick.AddListener(() =>
                {
                    DarkTonic.MasterAudio.MasterAudio.PlaySound("UiClick");
                });
            }
        }
        
        /// <summary>
        /// Converts metres to kilometres, then to miles, and inserts the value into a localized
        /// format string. For example, 16093 m gives 16.093 km, which divided by 1.60934 is about
        /// 10.0 miles.
        /// </summary>
        private string FormatTravelledDistance(int distanceMeters)
        {
            const float kmPerMile = 1.60934f;

            float totalKm = distanceMeters / 1000f;
            return string.Format(_localizationData.Get("distance_in_miles"), totalKm / kmPerMile);
        }

        /// <summary>
        /// Hides this panel through Gui rather than deactivating it directly.
        /// </summary>
        public void Close()
        {
            _gui.Hide(gameObject);
        }
    }
}
