/*
 * Sets up the game's dependency-injection container as a startup task and then signals that the
 * task is complete. It creates a UnityDI container and publishes it through ContainerHolder. It
 * then registers tagged scene objects, Unity singletons, plain singletons, ScriptableObjects and
 * factory lambdas. Most factories read DefinitionsContainer, SharedLogicCore or Gui only when they
 * are first resolved, not while this method runs. Those sources therefore have to be usable by the
 * time anything asks for a definition list or module. MasterAudio is the one type resolved eagerly
 * during registration.
 */
using LordaraLib.TaskQueueLib;
using UnityDI;
using LordaraLib.UI;
using LordaraLib.ServerClientUtils;
using LordaraLib.Localization;
using LordaraLib.SharedLogicClient;
using LordaraLib.ClientConfig;
using UnityEngine;
using LordaraLib.SharedLogicBase;
using System.ComponentModel;
using LordaraLib.SharedLogic;
using System.Collections.Generic;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogic.Defs;
using SharedLogicBase.Sources;
using LordaraLib.QualitySwitcher;
using LordaraLib.PremiumShop;
using LordaraLib.Leaderboard;
using LordaraLib.CrossplatfomInput;
using LordaraLib.ChatClient;
using LordaraLib.Utils;
using LordaraLib.Chests;
using DarkTonic.MasterAudio;

namespace DesertWars
{
	public class TaskInitDependencyInjection : Task
	{
		/// <summary>
		/// These caches are static, so a later Run with a new container still hands out the same
		/// handler, definitions and queue once they are set.
		/// </summary>
		private static CommandProcessorEventHandler _commandProcessorEventHandler;
		private static RequestQueue _requestQueue;
		private static Config config;
		private static Definitions _definitions;
		private static TypeConverter _typeConverter;

		public TaskInitDependencyInjection()
		{
		}

		public override void Run()
		{
			UnityDI.Container container = new UnityDI.Container();
			// The container is published before any registration because many factories below read
			// ContainerHolder.Container when they are resolved, while others capture the local
			// variable; both point at the same object unless the holder is reassigned.
			ContainerHolder.Container = container;

			container.RegisterUnityType<SwitchCamerasWithAnim>();
			container.RegisterUnityType<GrabPointsGameMode>();
			// These registrations are keyed by a tag string rather than by type alone, so several
			// Transform entries can coexist under different tags.
			container.RegisterUnityTag<Transform>("Garage");
			container.RegisterUnityTag<Transform>("MenuBg");
			container.RegisterUnityTag<Transform>("CarOfferSlot");
			container.RegisterUnityTag<RectTransform>("TargetArea", "TargetArea");
			container.RegisterUnityTag<SpawnPoints>("SpawnPoints");
			container.RegisterUnityTag<EVP.VehicleCameraController>("CameraController");

			container.RegisterUnitySingleton<SharedTime>();
			container.RegisterUnitySingleton<CommandProcessor>();
			container.RegisterUnitySingleton<Gui>();
			container.RegisterUnitySingleton<UpdateProvider>();
			container.RegisterUnitySingleton<DefinitionsContainer>();
			container.RegisterUnitySingleton<ParticlesCache>();
			container.RegisterUnitySingleton<global::Rarity>();             
			container.RegisterUnitySingleton<global::PingServers>();
			container.RegisterUnitySingleton<QualitySettingsManager>();
			container.RegisterUnitySingleton<global::DPISwitcher>();
			container.RegisterUnitySingleton<RequestQueueEventProcessor>();
			container.RegisterUnitySingleton<DesertWarsNotificationsManager>();
			// A few singletons pass false, which selects a different UnityDI registration option
			// from the default used by the others.
			container.RegisterUnitySingleton<LevelInitializer>(false);
			container.RegisterUnitySingleton<MenuInitializer>(false);
			container.RegisterUnitySingleton<global::CameraStack>();
			container.RegisterUnitySingleton<MusicController>();
			container.RegisterUnitySingleton<AudioMixerSettingsLoader>();
			container.RegisterUnitySingleton<GooglePlayLoginIntegration>();
			container.RegisterUnitySingleton<AndroidNotifications>();
			// Purchaser is registered against the concrete DesertWarsPurchaser, so callers asking
			// for the base type get the game-specific implementation.
			container.RegisterUnitySingleton<Purchaser, DesertWarsPurchaser>();
			container.RegisterUnitySingleton<SpritesDatabase>();
			container.RegisterUnitySingleton<ScoreboardStateHolder>();
			container.RegisterUnitySingleton<PhotonServerInterface>();
			container.RegisterUnitySingleton<LeaderboardToSocialNetworkMediator, DesertWarsLeaderboardToSocialNetworkMediator>();
			container.RegisterUnitySingleton<HonorPointsCalculator>();
			container.RegisterUnitySingleton<global::AdsManager>(false);
			container.RegisterUnitySingleton<CustomButtonManager>();
			container.RegisterUnitySingleton<global::SessionStatistics>(false);
			container.RegisterUnitySingleton<DialogUtils>();
			container.RegisterUnitySingleton<PushNotificationsTracker>();
			container.RegisterUnitySingleton<PushNotificationsDispatcher>();
			container.RegisterUnitySingleton<global::LootboxProbability>();
			container.RegisterUnitySingleton<BattleResultsCollector>();
			container.RegisterUnitySingleton<global::ChestAnimator>();
			container.RegisterUnitySingleton<FlurryIntegration>();
			container.RegisterUnitySingleton<TargetSelectionDispatcher>(false);




			container.RegisterSingleton<LocalizationData, DesertWarsLocalizationData>();
			container.RegisterSingleton<NamesHolderRegistry>();
			// ILocalization is not a separate object; each resolve returns whatever the
			// LocalizationData singleton resolves to.
			container.RegisterCustom<ILocalization>(() => ContainerHolder.Container.Resolve<LocalizationData>());
			// This lets code ask for DesertWarsPurchaser directly and receive the Purchaser
			// singleton; the as cast yields null if Purchaser ever maps to another type.
			container.RegisterCustom<DesertWarsPurchaser>(() => ContainerHolder.Container.Resolve<Purchaser>() as DesertWarsPurchaser);
			container.RegisterUnitySingleton<MasterAudio>();
			// Resolving right after registering forces MasterAudio to be created during
			// initialisation instead of on first use.
			container.Resolve<MasterAudio>();
			// The HUD is fetched from Gui on every resolve and is not cached here, so it reflects
			// Gui's current state each time.
			container.RegisterCustom<HUD>(() =>
			   {
				   Gui gui = ContainerHolder.Container.Resolve<Gui>();
				   return gui.Get<HUD>();
			   });




			container.RegisterUnityTag<AnimatedPickableSpawn>("PickableSpawn");

			container.RegisterUnitySingleton<ChestsRewardVisualizer>();
			// These read DefinitionsContainer.Defs at resolve time, so resolving them before the
			// definitions are loaded returns whatever Defs holds at that moment.
			container.RegisterCustom<List<QuestDef>>(() => ContainerHolder.Container.Resolve<DefinitionsContainer>().Defs.QuestDefs);
			container.RegisterCustom<Dictionary<string, QuestDef>>(() => ContainerHolder.Container.Resolve<DefinitionsContainer>().Defs.QuestDefDict);
			container.RegisterCustom<Dictionary<string, ChestsRewardDef>>(() => ContainerHolder.Container.Resolve<DefinitionsContainer>().Defs.ChestsRewardDefDict);
			// ISharedLogic and SharedLogicCore are not registered in this method, so these module
			// factories only work once those types are resolvable from the container.
			container.RegisterCustom<QuestEventsModule>(() => ContainerHolder.Container.Resolve<ISharedLogic>().GetModule<QuestEventsModule>());

			container.RegisterCustom<Dictionary<string, RevenueDef>>(() => container.Resolve<DefinitionsContainer>().Defs.RevenueDefDict);
			container.RegisterCustom<Dictionary<string, LeaderboardLeague>>(() => container.Resolve<DefinitionsContainer>().Defs.LeaderboardLeagueDict);

			// Each module factory calls GetModule on every resolve without caching, so the
			// container hands out whichever instance SharedLogicCore holds at that time.
			container.RegisterCustom<BattleResultsModule>(() => container.Resolve<SharedLogicCore>().GetModule<BattleResultsModule>());
			container.RegisterCustom<BonusModuleLogic>(() => container.Resolve<SharedLogicCore>().GetModule<BonusModuleLogic>());
			container.RegisterCustom<CarsModule>(() => container.Resolve<SharedLogicCore>().GetModule<CarsModule>());
			container.RegisterCustom<ExperienceModule>(() => container.Resolve<SharedLogicCore>().GetModule<ExperienceModule>());
			container.RegisterCustom<GameStatisticsModule>(() => container.Resolve<SharedLogicCore>().GetModule<GameStatisticsModule>());
			container.RegisterCustom<LockerModule>(() => container.Resolve<SharedLogicCore>().GetModule<LockerModule>());
			container.RegisterCustom<MessagesModule>(() => container.Resolve<SharedLogicCore>().GetModule<MessagesModule>());
			container.RegisterCustom<MoneyModule>(() => container.Resolve<SharedLogicCore>().GetModule<MoneyModule>());
			container.RegisterCustom<MyTestModuleLogic>(() => container.Resolve<SharedLogicCore>().GetModule<MyTestModuleLogic>());
			container.RegisterCustom<NotificationModule>(() => container.Resolve<SharedLogicCore>().GetModule<NotificationModule>());
			container.RegisterCustom<DesertWarsOffersModule>(() => container.Resolve<SharedLogicCore>().GetModule<DesertWarsOffersModule>());
			container.RegisterCustom<PlayerIdentity>(() => container.Resolve<SharedLogicCore>().GetModule<PlayerIdentity>());
			container.RegisterCustom<PremiumModule>(() => container.Resolve<SharedLogicCore>().GetModule<PremiumModule>());
			container.RegisterCustom<RandomModule>(() => container.Resolve<SharedLogicCore>().GetModule<RandomModule>());
			container.RegisterCustom<RewardsModule>(() => container.Resolve<SharedLogicCore>().GetModule<RewardsModule>());
			container.RegisterCustom<UpgradesModule>(() => container.Resolve<SharedLogicCore>().GetModule<UpgradesModule>());
			container.RegisterCustom<WeaponsModule>(() => container.Resolve<SharedLogicCore>().GetModule<WeaponsModule>());
			container.RegisterCustom<ChestSlotsModule>(() => container.Resolve<SharedLogicCore>().GetModule<ChestSlotsModule>());
			container.RegisterCustom<KingChestModule>(() => container.Resolve<SharedLogicCore>().GetModule<KingChestModule>());
			container.RegisterCustom<TutorialModule>(() => container.Resolve<SharedLogicCore>().GetModule<TutorialModule>());
			container.RegisterCustom<DesertWarsPremiumShopModule>(() => container.Resolve<SharedLogicCore>().GetModule<DesertWarsPremiumShopModule>());
			container.RegisterCustom<DesertWarsLeaderboardModule>(() => container.Resolve<SharedLogicCore>().GetModule<DesertWarsLeaderboardModule>());
			container.RegisterCustom<DesertWarsQuestsModule>(() => container.Resolve<SharedLogicCore>().GetModule<DesertWarsQuestsModule>());
			container.RegisterCustom<FreeStuffModule>(() => container.Resolve<SharedLogicCore>().GetModule<FreeStuffModule>());
			container.RegisterCustom<RateGameModule>(() => container.Resolve<SharedLogicCore>().GetModule<RateGameModule>());
			container.RegisterCustom<TokenShopModule>(() => container.Resolve<SharedLogicCore>().GetModule<TokenShopModule>());
			container.RegisterCustom<ChipModule>(() => container.Resolve<SharedLogicCore>().GetModule<ChipModule>());
			container.RegisterCustom<PropertyModule>(() => container.Resolve<SharedLogicCore>().GetModule<PropertyModule>());


			container.RegisterUnitySingleton<IChestsConcreteGameInterface, ChestsDesertWarsAdapter>();
			// Unlike the Defs-based lists above, these go through the Definitions registration,
			// which caches the first non-null Defs; if DefinitionsContainer.Defs is later
			// replaced, these lists still come from the first captured object.
			container.RegisterCustom<List<ChestDef>>(() => container.Resolve<Definitions>().ChestDefs);
			container.RegisterCustom<List<ChestsRewardDef>>(() => container.Resolve<Definitions>().ChestsRewardDefs);
			container.RegisterCustom<List<ChestsRewardPoolDef>>(() => container.Resolve<Definitions>().ChestsRewardPoolDefs);
			container.RegisterCustom<List<ChestsRewardPoolListDef>>(() => container.Resolve<Definitions>().ChestsRewardPoolListDefs);
			container.RegisterCustom<List<LeaderboardLeague>>(() => container.Resolve<Definitions>().LeaderboardLeagues);
			container.RegisterCustom<List<BankCardsDef>>(() => container.Resolve<Definitions>().BankCardsDefs);
			container.RegisterCustom<DesertWarsChestModule>(() => container.Resolve<SharedLogicCore>().GetModule<DesertWarsChestModule>());

			container.RegisterUnityScriptableObject<CarsAbilitiesSettings>();
			container.RegisterUnityScriptableObject<DesertWarsConfig>();
			// Code that depends on the base Config receives the DesertWarsConfig ScriptableObject.
			container.RegisterCustom<Config>(() => ContainerHolder.Container.Resolve<DesertWarsConfig>());
			container.RegisterUnitySingleton<global::QuestNotificationsManager>();

			SharedConfig sharedConfig = new SharedConfig();

			// The handler is created on first resolve and then reused for every later resolve.
			container.RegisterCustom<CommandProcessorEventHandler>(() =>
			{
				if (_commandProcessorEventHandler == null)
					_commandProcessorEventHandler = new CommandProcessorEventHandler();
				return _commandProcessorEventHandler;
			});

			// The first non-null Defs is stored; if Defs is still null on a resolve, null is
			// returned and the next resolve tries again.
			container.RegisterCustom<Definitions>(() =>
				{
					if (_definitions == null)
						_definitions = ContainerHolder.Container.Resolve<DefinitionsContainer>().Defs;

					return _definitions;
				});
			// IGameDefinitions is not cached and reads Defs on every resolve, so it can differ
			// from the cached Definitions if Defs changes.
			container.RegisterCustom<IGameDefinitions>(() => container.Resolve<DefinitionsContainer>().Defs);
			container.RegisterCustom<RequestQueue>(() =>
				{
					if (_requestQueue == null)
					{
						// The queue is stored before BuildUp, so if BuildUp resolves RequestQueue
						// while injecting, it gets this same instance instead of creating a second
						// queue.
						_requestQueue = new RequestQueue();
						// BuildUp injects the queue's dependencies from the container that is
						// current at first resolve, not necessarily the one created in this Run.
						ContainerHolder.Container.BuildUp(_requestQueue);
					}
					return _requestQueue;
				});

			// Localization definitions come from the same DefinitionsContainer but through its
			// LocalizationDefContainer rather than Defs.
			container.RegisterCustom<List<LocalizationDef>>(() => ContainerHolder.Container.Resolve<DefinitionsContainer>().LocalizationDefContainer.LocalizationDef);

			container.RegisterUnitySingleton<ChatClientUnity>();

			container.RegisterUnitySingleton<global::FPSCounter>(false);

			Debug.Log("TaskInitDependencyInjection: done");

			// Completion is reported only after every registration is in place, so tasks queued
			// after this one can resolve any of these types.
			OnComplete(this);

		}



	}
}
