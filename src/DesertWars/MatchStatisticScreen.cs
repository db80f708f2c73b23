/*
 * Shows a match scoreboard as two columns of player rows: the local player's team goes in the
 * green column and every other player goes in the red one. Awake injects dependencies, clones a
 * fixed number of rows per team from a hidden template and subscribes to scoreboard state changes.
 * Each state change, and each time the screen is enabled, refreshes the rows while the screen is
 * visible. Until a scoreboard state exists, rows show a waiting state. The continue button hides
 * the screen, and the optional menu button leaves for the main menu.
 */
namespace DesertWars
{
    using Pixelplacement;
    using UnityDI;
    using LordaraLib.Localization;
    using LordaraLib.SharedLogic.Modules;
    using LordaraLib.UI;
    using System.Linq;
    using TestPlugins.DesertWars.Protobuff;
    using UnityEngine;
    using UnityEngine.UI;

    public class MatchStatisticScreen : Photon.PunBehaviour
    {
        [Dependency] private Gui _gui;
        [Dependency] private ScoreboardStateHolder _scoreboardStateHolder;
        [Dependency] private LocalizationData _localizationData;
        [Dependency] private TutorialModule _tutorialModule;

        [SerializeField] private GameObject _screenContainer;
        [SerializeField] private MatchPlayerStatistic _playerStatsPrefab;

        [SerializeField] private MatchStatisticTeam _redTeam;
        [SerializeField] private MatchStatisticTeam _greenTeam;
        /// <summary>
        /// This is both the number of rows cloned per team and the most players shown per team;
        /// players in the state beyond this count are not displayed.
        /// </summary>
        [SerializeField] private int _maxPlayersPerTeam = 3;
        [SerializeField] private Button _continueButton;
        [SerializeField] private Button _menuButton;

        private bool _initDone;
        private bool _matchFinished;

        private void Awake()
        {
            ContainerHolder.Container.BuildUp(this);

            // The template stays inactive so that only the clones made in InitTeam appear.
            _playerStatsPrefab.gameObject.SetActive(false);
            _scoreboardStateHolder.OnUpdateState += UpdateView;

            InitTeam(_redTeam);
            InitTeam(_greenTeam);

            // Set only after the rows exist, so OnEnable refreshes only once there are rows to
            // fill.
            _initDone = true;

            UpdateView();

            if(_menuButton != null)
            {
                _menuButton.onClick.AddListener(GotoMainMenu);
            }
            _continueButton.onClick.AddListener(GoBack);
        }

        private void InitTeam(MatchStatisticTeam team)
        {
            for(var i = 0; i < _maxPlayersPerTeam; i++)
            {
                var newPlayer = Instantiate(_playerStatsPrefab);
                team.Members.Add(newPlayer);
                // Passing false keeps the prefab's local layout values instead of preserving its
                // world position under the new parent.
                newPlayer.transform.SetParent(team.Container, false);
                newPlayer.gameObject.SetActive(true);
            }
        }


        private void OnDestroy()
        {
            // Unsubscribing stops the state holder from calling UpdateView on a destroyed screen.
            _scoreboardStateHolder.OnUpdateState -= UpdateView;
            if(_menuButton != null)
            {
                _menuButton.onClick.RemoveAllListeners();
            }
            if(_continueButton != null)
            {
                _continueButton.onClick.RemoveAllListeners();
            }            
        }

        private void OnEnable()
        {
            // Every row is reset to waiting first, so a row the refresh below does not fill shows
            // no earlier data.
            HideAll();

            if(!_initDone) return;

            UpdateView();

            if(_menuButton != null)
            {
                // The menu button appears only once the tutorial's first battle is finished.
                _menuButton.gameObject.SetActiveFast(_tutorialModule.FirstBattleFinished);
            }
        }

        private void UpdateView()
        {
            // State updates also arrive while the screen is hidden; they are skipped here, and
            // OnEnable refreshes the rows when the screen shows again.
            if(_screenContainer != null && !_screenContainer.activeSelf) return; 
            if(!gameObject.activeSelf) return;

            UpdateTeamView(_greenTeam, true);
            UpdateTeamView(_redTeam, false);
        }

        private void UpdateTeamView(MatchStatisticTeam team, bool isPlayerTeam)
        {
            if(_scoreboardStateHolder.State == null)
            {
                for(var i = 0; i < team.Members.Count; i++)
                {
                    team.Members[i].Waiting(isPlayerTeam);
                }

                if(isPlayerTeam)
                {
                    // With no state yet, the first row of the player's team still shows the local
                    // player, through the argument-less ShowPlayer.
                    team.Members[0].ShowPlayer();
                }
                
                return;
            }

            // Players whose team equals the local Photon player's team form the player side; all
            // other players, whatever their team value, form the opposing side.
            var teamState = _scoreboardStateHolder.State.Players
                .Where(x => isPlayerTeam ? x.Team == PhotonNetwork.player.GetTeam() : x.Team!=PhotonNetwork.player.GetTeam())
                .ToArray();

            // Rows are filled in state order. For example, with 2 matching players and a maximum
            // of 3, rows 0 and 1 show players and row 2 shows waiting.
            for(var i = 0; i < _maxPlayersPerTeam; i++)
            {
                if(teamState.Length > i)
                {
                    team.Members[i].ShowPlayer(teamState[i], isPlayerTeam);
                }
                else
                {
                    team.Members[i].Waiting(isPlayerTeam);
                }
            }
        }

        private void HideAll()
        {
            // Stops at the shorter of the two row lists, so indexing stays in range for both.
            for(var i = 0; i < _redTeam.Members.Count && i < _greenTeam.Members.Count; i++)
            {
                _redTeam.Members[i].Waiting(false);
                _greenTeam.Members[i].Waiting(true);
            }
        }

        private void GoBack()
        {
            _gui.Hide(gameObject);
        }

        private void GotoMainMenu()
        {
            // A finished match exits at once; otherwise BackButtonHandler.ExitToMenuDialog handles
            // the exit. This screen is closed in either case.
            if (_matchFinished) {
                BackButtonHandler.ExitToMainMenuNow();
            } else {
                BackButtonHandler.ExitToMenuDialog();
            }

            _gui.Close(gameObject);
        }
    }
}
