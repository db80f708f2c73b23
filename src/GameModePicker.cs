  /*
   * Chooses which game mode object in the scene is active, based on the static GameMode field.
   * Start activates the tutorial object or the first mode object whose Mode matches. Update
   * watches GameMode every frame; when it changes, it deactivates every mode object and activates
   * the new one. The static instance field gives GameModeController access to the active
   * controller and is cleared in OnDestroy.
   */
  using UnityEngine;
  
  public class GameModePicker : MonoBehaviour 
  {
      public static GameModePicker instance;
      
      /// <summary>
      /// Static and set by other code. Changing it is enough to make Update switch the active mode
      /// object.
      /// </summary>
      public static GameMode GameMode = GameMode.TeamDeathmatch;
      
      private GameMode currentGameMode;
  
      /// <summary>
      /// True when a picker instance exists and the mode it last applied equals the static
      /// GameMode.
      /// </summary>
      public static bool IsGameModeSwitched
      {
          get
          {
              return instance != null && instance.currentGameMode == GameMode;
          }
      }
      
      [SerializeField]
      private DesertWars.GameModeBase[] gameModes;
  
      [SerializeField]
      private DesertWars.TutorialGameMode tutorialGameMode;
  
      private void Start()
      {
          currentGameMode = GameMode;
          if (GameMode == GameMode.TutorialDeathmatch)
          {
              tutorialGameMode.gameObject.SetActive(true);
          }
          else
          {
              var gameMode = GameModeObject;
              if (gameMode != null)
              {
                  // On the tutorial path, Start leaves instance unset, so GameModeController
                  // returns null until Update runs a switch.
                  instance = this;
                  gameMode.gameObject.SetActive(true);
              }
          }
      }
      
      private void OnDestroy()
      {
          instance = null;
      }
  
      public static DesertWars.GameModeBase GameModeController
      {
          get
          {
              if (instance == null)
              {
                  return null;
              }
              return instance.GameModeObject;
          }
      }
      
      /// <summary>
      /// Returns the first entry whose Mode equals GameMode. If none matches, it logs an error and
      /// returns null.
      /// </summary>
      public DesertWars.GameModeBase GameModeObject
      {
          get
          {
              for (int i = 0; i < gameModes.Length; ++i)
              {
                  if (gameModes[i].Mode == GameMode)
                  {
                      return gameModes[i];
                  }
              }
              Debug.LogError("Missing " + GameMode + " object in scene");
              return null;
          }
      }
  
      void Update()
      {
          if (currentGameMode != GameMode)
          {
              // Every mode object is deactivated first, including the tutorial one, so at most one
              // stays active after the switch.
              foreach (var mode in gameModes)
              {
                  mode.gameObject.SetActive(false);
              }
              tutorialGameMode.gameObject.SetActive(false);
              currentGameMode = GameMode;
              instance = this;
              if (GameMode == GameMode.TutorialDeathmatch)
              {
                  tutorialGameMode.gameObject.SetActive(true);
              }
              else
              {
                  var gameMode = GameModeObject;
                  if (gameMode != null)
                  {
                      gameMode.gameObject.SetActive(true);
                  }
              }
          }
      }
  }
