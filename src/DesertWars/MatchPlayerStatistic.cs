/*
 * One scoreboard row showing a player's kills, deaths, item count, name, car and weapon with their
 * upgrade levels. ShowPlayer with a scoreboard state waits, while the object is active, for the
 * player's CarScript to exist and then fills the row from it. The overload without arguments fills
 * the row for the local player from the active car clone. SetUpPlayerInfo can run before Awake; in
 * that case it injects dependencies itself and sets a flag so Awake doesn't reset the row to its
 * waiting state.
 */
using System.Collections;
using System.Text;
using LordaraLib.Localization;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.UI;
using TestPlugins.DesertWars.Protobuff;
using TMPro;
using UnityDI;
using UnityEngine;
using UnityEngine.UI;

namespace DesertWars
{
    public class MatchPlayerStatistic : MonoBehaviour
    {
        [Dependency]
        private ScoreboardStateHolder _scoreboardStateHolder;
        
        [Dependency]
        private DefinitionsContainer _definitionsContainer;
        [Dependency]
        private SpritesDatabase _spritesDatabase;
        [Dependency]
        private LocalizationData _localizationData;
        
        [Dependency]
        private Rarity _rarity;
        [Dependency]
        private NamesHolderRegistry _namesHolderRegistry;
        [Dependency]
        private CarsModule _carsModule;

        /// <summary>
        /// Enabled only when the current game mode is GrabPoints.
        /// </summary>
        [SerializeField]
        private GameObject _isCubeMode;

        [SerializeField]
        private TextMeshProUGUI _fragsText;
        
        [SerializeField]
        private TextMeshProUGUI _deathsText;
        
        [SerializeField]
        private TextMeshProUGUI _barrelsText;

        [SerializeField]
        private TextMeshProUGUI _nicknameText;
        
        [SerializeField]
        private TextMeshProUGUI _carName;
        
        [SerializeField]
        private TextMeshProUGUI _weaponName;
        
        [SerializeField]
        private TextMeshProUGUI _weaponUpgrade;
        
        [SerializeField]
        private TextMeshProUGUI _carUpgrade;

        [SerializeField]
        private GameObject _selected;
        
        [SerializeField]
        private GameObject _waiting;
        
        [SerializeField]
        private Image _icon;
        
        [SerializeField]
        private Image _teamBand;

        [SerializeField]
        private Color _playerColor;
        
        [SerializeField]
        private Color _enemyColor;
        
        private void Awake()
        {
            ContainerHolder.Container.BuildUp(this);

            // Set when SetUpPlayerInfo has already filled the row, so the default waiting state is
            // skipped and that data is kept.
            if (_initedFromOutside)
            {
                return;
            }
            
            _isCubeMode.SetActiveFast(GameModePicker.GameMode == GameMode.GrabPoints);
            
            Waiting(false);
        }

        /// <summary>
        /// Waiting placeholder: the icon is hidden and the band takes the given side's colour.
        /// Awake passes false, so the default band uses the enemy colour.
        /// </summary>
        public void Waiting(bool isPlayerTeam)
        {
            _waiting.SetActiveFast(true);
            _icon.gameObject.SetActiveFast(false);
            _teamBand.color = isPlayerTeam ? _playerColor : _enemyColor;
        }

        public void ShowPlayer(ScoreboardPlayerState player, bool isPlayerTeam)
        {
            // Any pending wait from an earlier call is cancelled, so only the latest player is
            // shown.
            StopAllCoroutines();

            // Coroutines can't be started on an inactive object. An inactive row is filled at once
            // instead, and it stays unchanged if the car doesn't exist yet.
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(ShowPlayerRoutine(player, isPlayerTeam));
            }
            else
            {
                ShowPlayerInternal(player, isPlayerTeam);
            }
        }

        private IEnumerator ShowPlayerRoutine(ScoreboardPlayerState player, bool isPlayerTeam)
        {
            // Polls once per frame until a car is registered for the unit id, with no timeout.
            while (CarScript.GetByUnitId(player.UnitId) == null)
            {
                yield return null;
            }

            ShowPlayerInternal(player, isPlayerTeam);
        }
        
        private void ShowPlayerInternal(ScoreboardPlayerState player, bool isPlayerTeam)
        {
            var car = CarScript.GetByUnitId(player.UnitId);
            if (car == null)
            {
                return;
            }
            
            _fragsText.text = player.Kills.ToStringFast();
            _deathsText.text = player.Deaths.ToStringFast();
            // The barrels column shows the number of the player's items.
            _barrelsText.text = player.Items.Count.ToStringFast();
            _nicknameText.text = _namesHolderRegistry.GetUnitName(player.UnitId);
            // The selected marker is shown when the unit id equals the local Photon player id.
            _selected.SetActiveFast(player.UnitId == PhotonNetwork.player.ID);
            _waiting.SetActiveFast(false);
            _icon.gameObject.SetActiveFast(true);

            var carUpgradeDef = car._upgradeDef;
            var weaponUpgradeDef = car.WeaponController.WeaponUpgradeDef;

            // Car and weapon definitions are looked up by the upgrade definitions' ItemId. A
            // missing key throws KeyNotFoundException.
            SetUpPlayerInfo(_definitionsContainer.Defs.CarDefDict[carUpgradeDef.ItemId], carUpgradeDef,
                _definitionsContainer.Defs.WeaponDefDict[weaponUpgradeDef.ItemId], weaponUpgradeDef);
            
            _teamBand.color = isPlayerTeam ? _playerColor : _enemyColor;
        }
        
        /// <summary>
        /// Local player preview for use before any match data exists: stats are zeroed, the name
        /// comes from Photon, the car and weapon come from the active car clone, and the band uses
        /// the player colour.
        /// </summary>
        public void ShowPlayer()
        {
            _fragsText.text = "0";
            _deathsText.text = "0";
            _barrelsText.text = "0";
            _nicknameText.text = PhotonNetwork.playerName;
            _selected.SetActiveFast(true);
            _waiting.SetActiveFast(false);

            var carState = _carsModule.ActiveCarClone;
            
            SetUpPlayerInfo(_definitionsContainer.Defs.CarDefDict[carState.CarId], _definitionsContainer.Defs.CarUpgradeDefDict[carState.UpgradeId],
                _definitionsContainer.Defs.WeaponDefDict[carState.MainWeaponId], _definitionsContainer.Defs.WeaponUpgradeDefDict[carState.MainWeaponUpgradeId]);
            
            _icon.gameObject.SetActiveFast(true);
            
            _teamBand.color = _playerColor;
        }

        /// <summary>
        /// True once SetUpPlayerInfo has injected the dependencies itself; Awake reads it.
        /// </summary>
        private bool _initedFromOutside;
        
        public void SetUpPlayerInfo(CarDef carDef, CarUpgradeDef carUpgradeDef, WeaponDef weaponDef, WeaponUpgradeDef weaponUpgradeDef)
        {
            // A missing injected field means Awake hasn't run yet. Dependencies are injected here,
            // and the flag is recorded for Awake.
            if (_localizationData == null || _spritesDatabase == null || _rarity == null)
            {
                _initedFromOutside = true;
                ContainerHolder.Container.BuildUp(this);
            }
            
            _carName.text = _localizationData.Get(carDef.Name);
            _carName.color = _rarity.GetRarity(carDef.Rarity).Color;
            // Levels are zero-based and displayed plus one, so level 0 reads "1".
            _carUpgrade.text = (carUpgradeDef.Level + 1).ToStringFast();
            
            _weaponUpgrade.text = (weaponUpgradeDef.Level + 1).ToStringFast();
            _weaponName.text = _localizationData.Get(weaponDef.Name);
            _weaponName.color = _rarity.GetRarity(weaponDef.Rarity).Color;
            _icon.gameObject.SetActiveFast(true);
            _icon.sprite = _spritesDatabase.GetSprite(carDef.Icon);
        }

        private StringBuilder _stringBuilder = new StringBuilder();
    }
}
