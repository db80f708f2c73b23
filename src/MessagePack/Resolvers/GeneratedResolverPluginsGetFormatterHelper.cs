/*
 * Builds a MessagePack formatter for a runtime Type, covering a fixed, closed set of types:
 * specific generic lists, dictionaries and arrays, plus one dedicated formatter for each other
 * listed type. The static constructor fills a Type-to-number table once. GetFormatter looks the
 * requested type up in that table and then switches on the number to construct the matching
 * formatter. The table and the switch form one mapping, so a type is served only when its number
 * appears in both with the same value. Types that are not listed yield null, not an exception.
 */
using System;
using System.Collections.Generic;

#pragma warning disable 618
#pragma warning disable 612
#pragma warning disable 414
#pragma warning disable 168

namespace MessagePack.Resolvers
{
    using System;
    using MessagePack;

    /// <summary>
    /// Holds no instance state. The only shared data is the static lookup table, so every caller in
    /// the process sees the same mapping. Because the class is internal, it can be reached only
    /// from inside its own assembly.
    /// </summary>
    internal static class GeneratedResolverPluginsGetFormatterHelper
    {
        /// <summary>
        /// Maps an exact runtime Type to the integer key that the switch in GetFormatter uses. Keys
        /// run from 0 to 265 with no gaps. Only the static constructor writes to this table, and
        /// the code here only reads it afterwards, so its contents stay fixed for the life of the
        /// process. Lookups use Type equality: List&lt;bool&gt; and List&lt;int&gt; are separate
        /// keys, and a derived class does not match an entry for its base.
        /// </summary>
        static readonly global::System.Collections.Generic.Dictionary<Type, int> lookup;

        /// <summary>
        /// Runs once, before GetFormatter is first used, because the runtime runs a static
        /// constructor before the first access to any static member. If it throws, for instance
        /// because the table lists the same Type twice, the class stays unusable. Every later call
        /// then fails with TypeInitializationException instead of quietly missing entries.
        /// </summary>
        static GeneratedResolverPluginsGetFormatterHelper()
        {
            // The capacity of 266 equals the number of entries, 0 through 265, so filling the
            // table never makes the dictionary grow. To add a type, give it the next free number
            // (266), add the matching case in GetFormatter, and raise this capacity so all three
            // stay in step. The collection initializer calls Add for each pair, and Add throws on
            // a repeated Type key. It does not check the numbers, though, so two types given the
            // same number would silently receive the same formatter.
            lookup = new global::System.Collections.Generic.Dictionary<Type, int>(266)
            {
                {typeof(System.Collections.Generic.List<bool>), 0 },
                {typeof(System.Collections.Generic.List<LordaraLib.SharedLogic.Modules.CarState>), 1 },
                {typeof(System.Collections.Generic.Dictionary<string, int>), 2 },
                {typeof(System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, int>>), 3 },
                {typeof(System.Collections.Generic.List<LordaraLib.SharedLogic.Modules.ChipState>), 4 },
                {typeof(LordaraLib.SharedLogic.Modules.ChestSlotInfo[]), 5 },
                {typeof(System.Collections.Generic.List<LordaraLib.SharedLogic.Modules.ChestsRewardDef>), 6 },
                {typeof(System.Collections.Generic.List<S.QuestState>), 7 },
                {typeof(System.Collections.Generic.List<S.CareerStepState>), 8 },
                {typeof(System.Collections.Generic.List<string>), 9 },
                {typeof(System.Collections.Generic.List<LordaraLib.SharedLogic.Modules.SentMessage>), 10 },
                {typeof(System.Collections.Generic.List<S.NotificationContainer>), 11 },
                {typeof(System.Collections.Generic.List<LordaraLib.SharedLogic.Modules.OfferState>), 12 },
                {typeof(LordaraLib.SharedLogic.Modules.TokenShopSlot[]), 13 },
                {typeof(System.Collections.Generic.List<LordaraLib.SharedLogic.Modules.WeaponState>), 14 },
                {typeof(System.Collections.Generic.List<int>), 15 },
                {typeof(System.Collections.Generic.List<TestPlugins.DesertWars.Protobuff.ScoreboardPlayerState>), 16 },
                {typeof(LordaraLib.SharedLogic.Modules.CarState[]), 17 },
                {typeof(System.Collections.Generic.List<byte[]>), 18 },
                {typeof(System.Collections.Generic.List<S.ServerMessage>), 19 },
                {typeof(System.Collections.Generic.List<S.LeaderboardRecord>), 20 },
                {typeof(System.Collections.Generic.Dictionary<string, string>), 21 },
                {typeof(System.Collections.Generic.List<S.Message>), 22 },
                {typeof(System.Collections.Generic.List<S.SeasonEndInfo>), 23 },
                {typeof(S.LeaguePlayerInfo[]), 24 },
                {typeof(System.Collections.Generic.List<LordaraLib.SharedLogicBase.Command>), 25 },
                {typeof(System.Collections.Generic.Dictionary<string, byte[]>), 26 },
                {typeof(System.Collections.Generic.List<DesertWars.PushNotificationData>), 27 },
                {typeof(LordaraLib.SharedLogic.Modules.NotificationType), 28 },
                {typeof(global::TutorialStep), 29 },
                {typeof(TestPlugins.DesertWars.Protobuff.Team), 30 },
                {typeof(TestPlugins.DesertWars.Protobuff.PickableType), 31 },
                {typeof(S.NetworkType), 32 },
                {typeof(S.PromoCodeResponseCode), 33 },
                {typeof(S.ResponseCode), 34 },
                {typeof(S.GetProfileByFacebookIdCode), 35 },
                {typeof(S.MatchResult), 36 },
                {typeof(S.BattleResult), 37 },
                {typeof(S.BattleResultsModule_RegisterResult), 38 },
                {typeof(S.BattleResultsModule_GivePremiumAccountBonus), 39 },
                {typeof(S.BattleResultsModule_CleanResult), 40 },
                {typeof(LordaraLib.SharedLogic.Modules.BattleResultsModuleState), 41 },
                {typeof(S.BonusModuleLogic_GiveBonusToPlayer), 42 },
                {typeof(LordaraLib.SharedLogic.Modules.BonusModuleState), 43 },
                {typeof(S.CarsModule_SetActiveCar), 44 },
                {typeof(S.CarsModule_InstallChip), 45 },
                {typeof(S.CarsModule_ExtractChip), 46 },
                {typeof(S.CarsModule_SetActiveWeapon), 47 },
                {typeof(S.CarsModule_UnlockCar), 48 },
                {typeof(LordaraLib.SharedLogic.Modules.CarState), 49 },
                {typeof(LordaraLib.SharedLogic.Modules.CarsModuleState), 50 },
                {typeof(LordaraLib.SharedLogic.Modules.ChestModuleState), 51 },
                {typeof(S.ChestModule_GiveChestById), 52 },
                {typeof(S.ChestModule_GiveChestByRarity), 53 },
                {typeof(LordaraLib.SharedLogic.Modules.ChestsRewardDef), 54 },
                {typeof(S.ChipModule_AddChip), 55 },
                {typeof(S.ChipModule_DiscardChip), 56 },
                {typeof(S.ChipModule_DebugGiveRandomChip), 57 },
                {typeof(LordaraLib.SharedLogic.Modules.ChipState), 58 },
                {typeof(LordaraLib.SharedLogic.Modules.ChipModuleState), 59 },
                {typeof(LordaraLib.SharedLogic.Modules.ChestSlotInfo), 60 },
                {typeof(LordaraLib.SharedLogic.Modules.ChestsSlotsState), 61 },
                {typeof(S.ChestSlotsModule_ResetPrice), 62 },
                {typeof(S.ChestSlotsModule_RollForChest), 63 },
                {typeof(S.ChestSlotsModule_StartOpeningChest), 64 },
                {typeof(S.ChestSlotsModule_TryOpenChest), 65 },
                {typeof(S.ChestSlotsModule_TryInstantOpenAndGiveRewardsFromChest), 66 },
                {typeof(S.ChestSlotsModule_ReduceTimeByAd), 67 },
                {typeof(S.ChestSlotsModule_GiveAdsChest), 68 },
                {typeof(S.ChestSlotsModule_DebugAddChest), 69 },
                {typeof(S.ChestSlotsModule_DebugOpenChestByTag), 70 },
                {typeof(S.ChestSlotsModule_DebugResetSoon), 71 },
                {typeof(S.DesertWarsChestModule_BuyChestByTag), 72 },
                {typeof(S.DesertWarsChestModule_DebugGiveReward), 73 },
                {typeof(S.FreeStuffModule_GiveDailyChestToPlayer), 74 },
                {typeof(S.FreeStuffModule_GiveAdsChestToPlayer), 75 },
                {typeof(S.FreeStuffModule_GiveDailyHardToPlayer), 76 },
                {typeof(S.FreeStuffModule_GiveAdsHardToPlayer), 77 },
                {typeof(S.KingChestModule_TryOpenChest), 78 },
                {typeof(S.KingChestModule_DebugGetAllStars), 79 },
                {typeof(LordaraLib.SharedLogic.Modules.FreeStuffModuleState), 80 },
                {typeof(LordaraLib.SharedLogic.Modules.KingChestState), 81 },
                {typeof(S.DesertWarsLeaderboardModule_DebugSetHonorPoints), 82 },
                {typeof(S.CareerStepState), 83 },
                {typeof(S.DesertWarsQuestsModule_ClaimQuestReward), 84 },
                {typeof(S.DesertWarsQuestsModule_IncrementQuestById), 85 },
                {typeof(S.DesertWarsQuestsModule_IncrementQuestByType), 86 },
                {typeof(S.DesertWarsQuestsModule_IncrementQuestByTypeAndParam), 87 },
                {typeof(S.DesertWarsQuestsModule_ClaimStepReward), 88 },
                {typeof(S.DesertWarsQuestsModule_RerollQuest), 89 },
                {typeof(S.DesertWarsQuestsModule_DebugSkipCooldown), 90 },
                {typeof(S.DesertWarsQuestsModule_DebugGetQuestById), 91 },
                {typeof(S.DesertWarsQuestsModule_DebugCompleteCurrent), 92 },
                {typeof(S.DesertWarsQuestsModule_DebugIncrementQuestById), 93 },
                {typeof(S.QuestEventsModule_UpdateEvent), 94 },
                {typeof(LordaraLib.SharedLogic.Modules.QuestEventsState), 95 },
                {typeof(S.QuestState), 96 },
                {typeof(S.QuestStats), 97 },
                {typeof(S.QuestModuleState), 98 },
                {typeof(S.ExperienceModule_DebugSetLevel), 99 },
                {typeof(LordaraLib.SharedLogic.Modules.ExperienceModuleState), 100 },
                {typeof(S.GameStatisticsModule_AddKill), 101 },
                {typeof(S.GameStatisticsModule_AddDeath), 102 },
                {typeof(S.GameStatisticsModule_AddTravelledDistance), 103 },
                {typeof(S.GameStatisticsModule_AddPlayedGames), 104 },
                {typeof(S.GameStatisticsModule_AddStartedGames), 105 },
                {typeof(S.GameStatisticsModule_AddNewSession), 106 },
                {typeof(S.GameStatisticsModule_SetSessionsCount), 107 },
                {typeof(LordaraLib.SharedLogic.Modules.GameStatisticModuleState), 108 },
                {typeof(S.LockerModule_Unlock), 109 },
                {typeof(LordaraLib.ConcreteSharedLogic.Modules.LockerModule.LockerModuleState), 110 },
                {typeof(S.MessagesModule_RegisterMessage), 111 },
                {typeof(LordaraLib.SharedLogic.Modules.SentMessage), 112 },
                {typeof(LordaraLib.SharedLogic.Modules.MessagesModuleState), 113 },
                {typeof(S.MoneyModule_TryToSpend), 114 },
                {typeof(S.MoneyModule_ConvertHardToSoft), 115 },
                {typeof(S.MoneyModule_DebugAddSoft), 116 },
                {typeof(S.MoneyModule_DebugAddHard), 117 },
                {typeof(S.MoneyModule_DebugAddChestCoins), 118 },
                {typeof(S.MoneyModule_DebugAddTokens), 119 },
                {typeof(LordaraLib.SharedLogic.Modules.MoneyModuleState), 120 },
                {typeof(S.MyTestModuleLogic_IncrementMoney), 121 },
                {typeof(S.MyTestModuleLogic_AnotherTestCommand), 122 },
                {typeof(S.MyTestModuleLogic_AddByDefinition), 123 },
                {typeof(S.MyTestModuleLogic_SetPlayerName), 124 },
                {typeof(LordaraLib.SharedLogic.Modules.MyTestModuleState), 125 },
                {typeof(S.NotificationContainer), 126 },
                {typeof(S.NotificationModule_AddNotification), 127 },
                {typeof(S.NotificationModule_RemoveNotification), 128 },
                {typeof(LordaraLib.SharedLogic.Modules.NotificationModuleState), 129 },
                {typeof(S.DesertWarsOffersModule_UpdateOffers), 130 },
                {typeof(LordaraLib.SharedLogic.Modules.OfferState), 131 },
                {typeof(LordaraLib.SharedLogic.Modules.OffersModuleState), 132 },
                {typeof(LordaraLib.SharedLogic.Modules.LeaderboardLeagueState), 133 },
                {typeof(S.PlayerIdentity_SetTimeZone), 134 },
                {typeof(S.PlayerIdentity_SetPlayerName), 135 },
                {typeof(S.PlayerIdentity_SetSocialNetworkName), 136 },
                {typeof(LordaraLib.SharedLogic.Modules.PlayerIdentityState), 137 },
                {typeof(S.PremiumModule_BuyPremiumPackage), 138 },
                {typeof(LordaraLib.SharedLogic.Modules.PremiumModuleState), 139 },
                {typeof(S.UnityPurchaseReceipt), 140 },
                {typeof(S.PremiumShopModule_ClaimItem), 141 },
                {typeof(LordaraLib.SharedLogic.Modules.PremiumShopState), 142 },
                {typeof(S.PromoModule_UsePromo), 143 },
                {typeof(S.PromoModuleState), 144 },
                {typeof(S.PropertyModule_BuyProperty), 145 },
                {typeof(S.PropertyModule_SetPropertyAsOwned), 146 },
                {typeof(S.PropertyModule_SetSpotted), 147 },
                {typeof(LordaraLib.SharedLogic.Modules.PropertyModuleState), 148 },
                {typeof(S.RandomModule_Random), 149 },
                {typeof(LordaraLib.SharedLogic.Modules.RandomModuleState), 150 },
                {typeof(S.RateGameModule_RateGameLater), 151 },
                {typeof(S.RateGameModule_NeverRateGame), 152 },
                {typeof(LordaraLib.SharedLogic.Modules.RateGameState), 153 },
                {typeof(S.TokenShopModule_BuyCardInSlot), 154 },
                {typeof(S.TokenShopModule_RefreshShop), 155 },
                {typeof(S.TokenShopModule_DebugRefreshShop), 156 },
                {typeof(S.TokenShopModule_DebugSpeedupRefresh), 157 },
                {typeof(LordaraLib.SharedLogic.Modules.TokenShopSlot), 158 },
                {typeof(LordaraLib.SharedLogic.Modules.TokenShopState), 159 },
                {typeof(S.TutorialModule_NextStep), 160 },
                {typeof(S.TutorialModule_SetStep), 161 },
                {typeof(S.TutorialModule_SetTutorialMissionFinished), 162 },
                {typeof(S.TutorialModule_DebugSetStep1), 163 },
                {typeof(S.TutorialModule_DebugSetStep2), 164 },
                {typeof(S.TutorialModule_DebugSetStep3), 165 },
                {typeof(LordaraLib.SharedLogic.Modules.TutorialState), 166 },
                {typeof(S.UpgradesModule_BuyUpgrade), 167 },
                {typeof(S.UpgradesModule_SpeedUpUpgrade), 168 },
                {typeof(S.UpgradesModule_UseReadyUpgrade), 169 },
                {typeof(LordaraLib.SharedLogic.Modules.UpgradesModuleState), 170 },
                {typeof(S.WeaponsModule_UnlockWeapon), 171 },
                {typeof(LordaraLib.SharedLogic.Modules.WeaponState), 172 },
                {typeof(LordaraLib.SharedLogic.Modules.WeaponsModuleState), 173 },
                {typeof(TestPlugins.DesertWars.Protobuff.InitPlayer), 174 },
                {typeof(TestPlugins.DesertWars.Protobuff.SpawnPlayer), 175 },
                {typeof(TestPlugins.DesertWars.Protobuff.Skirmish), 176 },
                {typeof(TestPlugins.DesertWars.Protobuff.PrepareToStart), 177 },
                {typeof(TestPlugins.DesertWars.Protobuff.StartMatch), 178 },
                {typeof(TestPlugins.DesertWars.Protobuff.CountdownStart), 179 },
                {typeof(TestPlugins.DesertWars.Protobuff.CountdownCancel), 180 },
                {typeof(TestPlugins.DesertWars.Protobuff.CountdownTick), 181 },
                {typeof(TestPlugins.DesertWars.Protobuff.SuddenDeath), 182 },
                {typeof(TestPlugins.DesertWars.Protobuff.FinishMatch), 183 },
                {typeof(TestPlugins.DesertWars.Protobuff.ShowStats), 184 },
                {typeof(TestPlugins.DesertWars.Protobuff.Cleanup), 185 },
                {typeof(TestPlugins.DesertWars.Protobuff.SpawnPickable), 186 },
                {typeof(TestPlugins.DesertWars.Protobuff.ScoreboardPlayerState), 187 },
                {typeof(TestPlugins.DesertWars.Protobuff.ScoreboardState), 188 },
                {typeof(TestPlugins.DesertWars.Protobuff.BeforeStartCountodountStarted), 189 },
                {typeof(TestPlugins.DesertWars.Protobuff.TeamDeathmatchInitialize), 190 },
                {typeof(TestPlugins.DesertWars.Protobuff.GrabPointsInitialize), 191 },
                {typeof(TestPlugins.DesertWars.Protobuff.DesertWarsServerMessage), 192 },
                {typeof(TestPlugins.DesertWars.Protobuff.RespawnUnit), 193 },
                {typeof(TestPlugins.DesertWars.Protobuff.RegisterDeath), 194 },
                {typeof(TestPlugins.DesertWars.Protobuff.PickupItemEvent), 195 },
                {typeof(TestPlugins.DesertWars.Protobuff.SetPlayerLevel), 196 },
                {typeof(TestPlugins.DesertWars.Protobuff.DesertWarsClientMessage), 197 },
                {typeof(EloRating.EloPlayer), 198 },
                {typeof(S.BenchmarkRequest), 199 },
                {typeof(S.DataCollection), 200 },
                {typeof(S.InitRequest), 201 },
                {typeof(S.ProcessCommandsBatchRequest), 202 },
                {typeof(S.ResetRequest), 203 },
                {typeof(S.SetFacebookIdRequest), 204 },
                {typeof(S.GetProfileByFacebookIdRequest), 205 },
                {typeof(S.GetRandomUserIds), 206 },
                {typeof(S.SyncTime), 207 },
                {typeof(S.ReplaceStateRequest), 208 },
                {typeof(S.RegisterPayment), 209 },
                {typeof(S.SendFeedback), 210 },
                {typeof(S.LeaderboardRegisterRecord), 211 },
                {typeof(S.LeaderboardGetRank), 212 },
                {typeof(S.LeaderboardGetRankTop), 213 },
                {typeof(S.LeaderboardGetRankTopChunk), 214 },
                {typeof(S.RegisterReplay), 215 },
                {typeof(S.GetReplay), 216 },
                {typeof(S.GetSeason), 217 },
                {typeof(S.GetInbox), 218 },
                {typeof(S.Message), 219 },
                {typeof(S.SendMessage), 220 },
                {typeof(S.LeaderboardGetFacebookFriendsTop), 221 },
                {typeof(S.UsePromo), 222 },
                {typeof(S.ServerMessage), 223 },
                {typeof(S.SendServerMessage), 224 },
                {typeof(S.ClearServerMessagesInbox), 225 },
                {typeof(S.GetServerMessagesInbox), 226 },
                {typeof(S.LeagueRegisterRequest), 227 },
                {typeof(S.LeaguePlayerGlobalRankRequest), 228 },
                {typeof(S.LeaguePlayerLeagueRankRequest), 229 },
                {typeof(S.LeagueDivisionRanksRequest), 230 },
                {typeof(S.LeagueTopRequest), 231 },
                {typeof(S.LeagueGlobalTopRequest), 232 },
                {typeof(S.DefsRequest), 233 },
                {typeof(S.DeleteUserRequest), 234 },
                {typeof(S.Request), 235 },
                {typeof(S.UsePromoResponse), 236 },
                {typeof(S.SendMessageResponse), 237 },
                {typeof(S.SendServerMessageResponse), 238 },
                {typeof(S.ServerMessagesInbox), 239 },
                {typeof(S.LeaderboardRecord), 240 },
                {typeof(S.SeasonState), 241 },
                {typeof(S.DefsData), 242 },
                {typeof(S.Response), 243 },
                {typeof(S.SetFacebookIdResponse), 244 },
                {typeof(S.GetRandomUserIdsResponse), 245 },
                {typeof(S.GetProfileByFacebookIdResponse), 246 },
                {typeof(S.LeaderboardGetRankResponse), 247 },
                {typeof(S.LeaderboardGetRankTopResponse), 248 },
                {typeof(S.LeaderboardGetRankTopChunkResponse), 249 },
                {typeof(S.MatchEnd), 250 },
                {typeof(S.Inbox), 251 },
                {typeof(S.SeasonEndInfo), 252 },
                {typeof(S.LeaguePlayerInfo), 253 },
                {typeof(S.DivisionInfo), 254 },
                {typeof(S.LeagueRegisterResponse), 255 },
                {typeof(S.LeagueTopResponse), 256 },
                {typeof(LordaraLib.ServerShared.ServerRequest), 257 },
                {typeof(S.CommandContainer), 258 },
                {typeof(LordaraLib.SharedLogicBase.Command), 259 },
                {typeof(LordaraLib.SharedLogicBase.CommandBatch), 260 },
                {typeof(LordaraLib.SharedLogic.Modules.EmptyState), 261 },
                {typeof(S.ModuleData), 262 },
                {typeof(S.UserProfile), 263 },
                {typeof(DesertWars.PushNotificationData), 264 },
                {typeof(DesertWars.PushNotificationsCached), 265 },
            };
        }

        /// <summary>
        /// Returns a newly built formatter for type t, or null when t has no entry in the table.
        /// The result is typed as object, so the receiving code has to cast it to the formatter
        /// type it needs. Each case builds the formatter whose generic argument or name matches the
        /// type registered under the same number. Example: t = typeof(List&lt;string&gt;) finds key
        /// 9 and returns a new ListFormatter&lt;string&gt;, while t = typeof(List&lt;long&gt;) has
        /// no entry and returns null.
        /// </summary>
        internal static object GetFormatter(Type t)
        {
            // Receives the table number for t. It is read only after TryGetValue has reported a
            // hit.
            int key;
            // A miss returns null at once instead of throwing, so asking about an unregistered
            // type is an ordinary outcome. Matching is exact: typeof(int), typeof(byte[]) and
            // typeof(Dictionary<int, int>) have no entries and all return null, even though int
            // and byte[] appear inside registered generic types. A null t makes
            // Dictionary.TryGetValue throw ArgumentNullException before any case is reached.
            if (!lookup.TryGetValue(t, out key)) return null;

            // Each case constructs a new formatter on every call, and nothing here caches
            // instances, so repeated calls for the same type return distinct objects. Because the
            // table holds only numbers and the construction lives in the switch, no formatter is
            // created until its type is actually requested.
            switch (key)
            {
                // Keys 0 to 27 cover closed generic collections and arrays. Their formatters are
                // the library's generic ListFormatter, DictionaryFormatter and ArrayFormatter,
                // instantiated with the exact element, key or value types from the matching table
                // entry.
                case 0: return new MessagePack.Formatters.ListFormatter<bool>();
                // List<CarState> uses key 1, while CarState itself is key 49 and CarState[] is key
                // 17. Each shape of the same element type is a separate entry with its own kind of
                // formatter.
                case 1: return new MessagePack.Formatters.ListFormatter<LordaraLib.SharedLogic.Modules.CarState>();
                // Only Dictionary<string, int> with exactly these type arguments matches here. A
                // Dictionary<string, long> or Dictionary<int, int> finds no entry and returns
                // null.
                case 2: return new MessagePack.Formatters.DictionaryFormatter<string, int>();
                // The value type is Dictionary<string, int>, which is itself registered as key 2,
                // so both the outer and the inner dictionary shapes appear in the table. The
                // global:: prefix resolves System from the root namespace, so no nested namespace
                // of the same name can be picked by mistake.
                case 3: return new MessagePack.Formatters.DictionaryFormatter<string, global::System.Collections.Generic.Dictionary<string, int>>();
                // The element type ChipState also has its own entry, at key 58. A request for
                // ChipState alone lands there, not here.
                case 4: return new MessagePack.Formatters.ListFormatter<LordaraLib.SharedLogic.Modules.ChipState>();
                // This array of ChestSlotInfo is served by ArrayFormatter, not ListFormatter. The
                // element type ChestSlotInfo is registered separately as key 60.
                case 5: return new MessagePack.Formatters.ArrayFormatter<LordaraLib.SharedLogic.Modules.ChestSlotInfo>();
                // ChestsRewardDef, the element type here, has its own entry at key 54. This case
                // covers only the List<ChestsRewardDef> shape.
                case 6: return new MessagePack.Formatters.ListFormatter<LordaraLib.SharedLogic.Modules.ChestsRewardDef>();
                // QuestState on its own maps to key 96. Only the list form reaches this case.
                case 7: return new MessagePack.Formatters.ListFormatter<S.QuestState>();
                // CareerStepState on its own is key 83. This entry covers only
                // List<CareerStepState>.
                case 8: return new MessagePack.Formatters.ListFormatter<S.CareerStepState>();
                // List<string> matches here. The string type alone has no entry, so
                // GetFormatter(typeof(string)) returns null.
                case 9: return new MessagePack.Formatters.ListFormatter<string>();
                // SentMessage on its own is key 112, so a single message and a list of them get
                // different formatters.
                case 10: return new MessagePack.Formatters.ListFormatter<LordaraLib.SharedLogic.Modules.SentMessage>();
                // NotificationContainer on its own is key 126.
                case 11: return new MessagePack.Formatters.ListFormatter<S.NotificationContainer>();
                // OfferState on its own is key 131. This case serves only the list form.
                case 12: return new MessagePack.Formatters.ListFormatter<LordaraLib.SharedLogic.Modules.OfferState>();
                // An array of TokenShopSlot, served by ArrayFormatter. A single TokenShopSlot is
                // key 158, and no List<TokenShopSlot> entry exists, so that list type returns
                // null.
                case 13: return new MessagePack.Formatters.ArrayFormatter<LordaraLib.SharedLogic.Modules.TokenShopSlot>();
                // WeaponState on its own is key 172.
                case 14: return new MessagePack.Formatters.ListFormatter<LordaraLib.SharedLogic.Modules.WeaponState>();
                // List<int> matches here, but int alone has no entry and returns null. Likewise
                // List<long> is not covered.
                case 15: return new MessagePack.Formatters.ListFormatter<int>();
                // ScoreboardPlayerState on its own is key 187. This case serves only
                // List<ScoreboardPlayerState>.
                case 16: return new MessagePack.Formatters.ListFormatter<TestPlugins.DesertWars.Protobuff.ScoreboardPlayerState>();
                // This array entry pairs with key 1 for List<CarState>. A caller asking for
                // CarState[] gets an ArrayFormatter, and one asking for the list gets a
                // ListFormatter, so the two must not be swapped.
                case 17: return new MessagePack.Formatters.ArrayFormatter<LordaraLib.SharedLogic.Modules.CarState>();
                // List<byte[]> matches here, while byte[] alone has no entry in this table, so
                // GetFormatter(typeof(byte[])) returns null.
                case 18: return new MessagePack.Formatters.ListFormatter<byte[]>();
                // ServerMessage on its own is key 223.
                case 19: return new MessagePack.Formatters.ListFormatter<S.ServerMessage>();
                // LeaderboardRecord on its own is key 240.
                case 20: return new MessagePack.Formatters.ListFormatter<S.LeaderboardRecord>();
                // Matches only Dictionary<string, string>. Key 2 handles string-to-int, and key 26
                // handles string-to-byte[].
                case 21: return new MessagePack.Formatters.DictionaryFormatter<string, string>();
                // Message on its own is key 219.
                case 22: return new MessagePack.Formatters.ListFormatter<S.Message>();
                // SeasonEndInfo on its own is key 252.
                case 23: return new MessagePack.Formatters.ListFormatter<S.SeasonEndInfo>();
                // An array, not a list, of LeaguePlayerInfo. The element type alone is key 253,
                // and no List<LeaguePlayerInfo> entry exists.
                case 24: return new MessagePack.Formatters.ArrayFormatter<S.LeaguePlayerInfo>();
                // Command on its own is key 259, and CommandBatch has its own separate key, 260. A
                // list of commands is served here only when the requested type is exactly
                // List<Command>.
                case 25: return new MessagePack.Formatters.ListFormatter<LordaraLib.SharedLogicBase.Command>();
                // The byte[] values sit inside a dictionary here, as they sit inside a list at key
                // 18. Neither entry makes byte[] itself resolvable.
                case 26: return new MessagePack.Formatters.DictionaryFormatter<string, byte[]>();
                // Last of the collection entries. PushNotificationData on its own is key 264, and
                // from key 28 on, each case builds a formatter generated for one specific type.
                case 27: return new MessagePack.Formatters.ListFormatter<DesertWars.PushNotificationData>();
                // Indices 28 to 36 are enum types, each with its own enum formatter.
                case 28: return new MessagePack.Formatters.LordaraLib.SharedLogic.Modules.NotificationTypeFormatter();
                // TutorialStep is registered with global:: in the table because it is in the root
                // namespace. Its formatter therefore sits directly under MessagePack.Formatters,
                // with no further namespace.
                case 29: return new MessagePack.Formatters.TutorialStepFormatter();
                case 30: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.TeamFormatter();
                case 31: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.PickableTypeFormatter();
                // Types from the namespace S get formatters under MessagePack.Formatters.S with
                // the same type name plus a Formatter suffix.
                case 32: return new MessagePack.Formatters.S.NetworkTypeFormatter();
                case 33: return new MessagePack.Formatters.S.PromoCodeResponseCodeFormatter();
                case 34: return new MessagePack.Formatters.S.ResponseCodeFormatter();
                case 35: return new MessagePack.Formatters.S.GetProfileByFacebookIdCodeFormatter();
                case 36: return new MessagePack.Formatters.S.MatchResultFormatter();
                // From here on, each formatter class is named after its type with a Formatter
                // suffix and lives in MessagePack.Formatters plus the type's own namespace; for
                // example, S.BattleResult maps to MessagePack.Formatters.S.BattleResultFormatter.
                // Keeping this pattern makes a mismatched pairing between table and switch easy to
                // spot.
                case 37: return new MessagePack.Formatters.S.BattleResultFormatter();
                case 38: return new MessagePack.Formatters.S.BattleResultsModule_RegisterResultFormatter();
                case 39: return new MessagePack.Formatters.S.BattleResultsModule_GivePremiumAccountBonusFormatter();
                case 40: return new MessagePack.Formatters.S.BattleResultsModule_CleanResultFormatter();
                case 41: return new MessagePack.Formatters.LordaraLib.SharedLogic.Modules.BattleResultsModuleStateFormatter();
                case 42: return new MessagePack.Formatters.S.BonusModuleLogic_GiveBonusToPlayerFormatter();
                case 43: return new MessagePack.Formatters.LordaraLib.SharedLogic.Modules.BonusModuleStateFormatter();
                case 44: return new MessagePack.Formatters.S.CarsModule_SetActiveCarFormatter();
                case 45: return new MessagePack.Formatters.S.CarsModule_InstallChipFormatter();
                case 46: return new MessagePack.Formatters.S.CarsModule_ExtractChipFormatter();
                case 47: return new MessagePack.Formatters.S.CarsModule_SetActiveWeaponFormatter();
                case 48: return new MessagePack.Formatters.S.CarsModule_UnlockCarFormatter();
                // CarState on its own. Its list and array forms are keys 1 and 17, and
                // CarsModuleState is the next key, 50.
                case 49: return new MessagePack.Formatters.LordaraLib.SharedLogic.Modules.CarStateFormatter();
                case 50: return new MessagePack.Formatters.LordaraLib.SharedLogic.Modules.CarsModuleStateFormatter();
                case 51: return new MessagePack.Formatters.LordaraLib.SharedLogic.Modules.ChestModuleStateFormatter();
                case 52: return new MessagePack.Formatters.S.ChestModule_GiveChestByIdFormatter();
                case 53: return new MessagePack.Formatters.S.ChestModule_GiveChestByRarityFormatter();
                // ChestsRewardDef on its own, while key 6 serves the list of it.
                case 54: return new MessagePack.Formatters.LordaraLib.SharedLogic.Modules.ChestsRewardDefFormatter();
                case 55: return new MessagePack.Formatters.S.ChipModule_AddChipFormatter();
                case 56: return new MessagePack.Formatters.S.ChipModule_DiscardChipFormatter();
                case 57: return new MessagePack.Formatters.S.ChipModule_DebugGiveRandomChipFormatter();
                // ChipState on its own, while key 4 serves List<ChipState>.
                case 58: return new MessagePack.Formatters.LordaraLib.SharedLogic.Modules.ChipStateFormatter();
                case 59: return new MessagePack.Formatters.LordaraLib.SharedLogic.Modules.ChipModuleStateFormatter();
                // ChestSlotInfo on its own, while key 5 serves ChestSlotInfo[].
                case 60: return new MessagePack.Formatters.LordaraLib.SharedLogic.Modules.ChestSlotInfoFormatter();
                case 61: return new MessagePack.Formatters.LordaraLib.SharedLogic.Modules.ChestsSlotsStateFormatter();
                case 62: return new MessagePack.Formatters.S.ChestSlotsModule_ResetPriceFormatter();
                case 63: return new MessagePack.Formatters.S.ChestSlotsModule_RollForChestFormatter();
                case 64: return new MessagePack.Formatters.S.ChestSlotsModule_StartOpeningChestFormatter();
                case 65: return new MessagePack.Formatters.S.ChestSlotsModule_TryOpenChestFormatter();
                case 66: return new MessagePack.Formatters.S.ChestSlotsModule_TryInstantOpenAndGiveRewardsFromChestFormatter();
                case 67: return new MessagePack.Formatters.S.ChestSlotsModule_ReduceTimeByAdFormatter();
                case 68: return new MessagePack.Formatters.S.ChestSlotsModule_GiveAdsChestFormatter();
                case 69: return new MessagePack.Formatters.S.ChestSlotsModule_DebugAddChestFormatter();
                case 70: return new MessagePack.Formatters.S.ChestSlotsModule_DebugOpenChestByTagFormatter();
                case 71: return new MessagePack.Formatters.S.ChestSlotsModule_DebugResetSoonFormatter();
                case 72: return new MessagePack.Formatters.S.DesertWarsChestModule_BuyChestByTagFormatter();
                case 73: return new MessagePack.Formatters.S.DesertWarsChestModule_DebugGiveRewardFormatter();
                case 74: return new MessagePack.Formatters.S.FreeStuffModule_GiveDailyChestToPlayerFormatter();
                case 75: return new MessagePack.Formatters.S.FreeStuffModule_GiveAdsChestToPlayerFormatter();
                case 76: return new MessagePack.Formatters.S.FreeStuffModule_GiveDailyHardToPlayerFormatter();
                case 77: return new MessagePack.Formatters.S.FreeStuffModule_GiveAdsHardToPlayerFormatter();
                case 78: return new MessagePack.Formatters.S.KingChestModule_TryOpenChestFormatter();
                case 79: return new MessagePack.Formatters.S.KingChestModule_DebugGetAllStarsFormatter();
                case 80: return new MessagePack.Formatters.LordaraLib.SharedLogic.Modules.FreeStuffModuleStateFormatter();
                case 81: return new MessagePack.Formatters.LordaraLib.SharedLogic.Modules.KingChestStateFormatter();
                case 82: return new MessagePack.Formatters.S.DesertWarsLeaderboardModule_DebugSetHonorPointsFormatter();
                // CareerStepState on its own, while key 8 serves the list form.
                case 83: return new MessagePack.Formatters.S.CareerStepStateFormatter();
                case 84: return new MessagePack.Formatters.S.DesertWarsQuestsModule_ClaimQuestRewardFormatter();
                case 85: return new MessagePack.Formatters.S.DesertWarsQuestsModule_IncrementQuestByIdFormatter();
                case 86: return new MessagePack.Formatters.S.DesertWarsQuestsModule_IncrementQuestByTypeFormatter();
                case 87: return new MessagePack.Formatters.S.DesertWarsQuestsModule_IncrementQuestByTypeAndParamFormatter();
                case 88: return new MessagePack.Formatters.S.DesertWarsQuestsModule_ClaimStepRewardFormatter();
                case 89: return new MessagePack.Formatters.S.DesertWarsQuestsModule_RerollQuestFormatter();
                case 90: return new MessagePack.Formatters.S.DesertWarsQuestsModule_DebugSkipCooldownFormatter();
                case 91: return new MessagePack.Formatters.S.DesertWarsQuestsModule_DebugGetQuestByIdFormatter();
                case 92: return new MessagePack.Formatters.S.DesertWarsQuestsModule_DebugCompleteCurrentFormatter();
                case 93: return new MessagePack.Formatters.S.DesertWarsQuestsModule_DebugIncrementQuestByIdFormatter();
                case 94: return new MessagePack.Formatters.S.QuestEventsModule_UpdateEventFormatter();
                case 95: return new MessagePack.Formatters.LordaraLib.SharedLogic.Modules.QuestEventsStateFormatter();
                // QuestState on its own, while key 7 serves List<QuestState>. QuestStats and
                // QuestModuleState follow as keys 97 and 98.
                case 96: return new MessagePack.Formatters.S.QuestStateFormatter();
                case 97: return new MessagePack.Formatters.S.QuestStatsFormatter();
                case 98: return new MessagePack.Formatters.S.QuestModuleStateFormatter();
                case 99: return new MessagePack.Formatters.S.ExperienceModule_DebugSetLevelFormatter();
                case 100: return new MessagePack.Formatters.LordaraLib.SharedLogic.Modules.ExperienceModuleStateFormatter();
                case 101: return new MessagePack.Formatters.S.GameStatisticsModule_AddKillFormatter();
                case 102: return new MessagePack.Formatters.S.GameStatisticsModule_AddDeathFormatter();
                case 103: return new MessagePack.Formatters.S.GameStatisticsModule_AddTravelledDistanceFormatter();
                case 104: return new MessagePack.Formatters.S.GameStatisticsModule_AddPlayedGamesFormatter();
                case 105: return new MessagePack.Formatters.S.GameStatisticsModule_AddStartedGamesFormatter();
                case 106: return new MessagePack.Formatters.S.GameStatisticsModule_AddNewSessionFormatter();
                case 107: return new MessagePack.Formatters.S.GameStatisticsModule_SetSessionsCountFormatter();
                case 108: return new MessagePack.Formatters.LordaraLib.SharedLogic.Modules.GameStatisticModuleStateFormatter();
                case 109: return new MessagePack.Formatters.S.LockerModule_UnlockFormatter();
                // LockerModuleState lives in a deeper namespace than the other module states, and
                // its formatter mirrors that full namespace path under MessagePack.Formatters.
                case 110: return new MessagePack.Formatters.LordaraLib.ConcreteSharedLogic.Modules.LockerModule.LockerModuleStateFormatter();
                case 111: return new MessagePack.Formatters.S.MessagesModule_RegisterMessageFormatter();
                // SentMessage on its own, while key 10 serves the list form.
                case 112: return new MessagePack.Formatters.LordaraLib.SharedLogic.Modules.SentMessageFormatter();
                case 113: return new MessagePack.Formatters.LordaraLib.SharedLogic.Modules.MessagesModuleStateFormatter();
                case 114: return new MessagePack.Formatters.S.MoneyModule_TryToSpendFormatter();
                case 115: return new MessagePack.Formatters.S.MoneyModule_ConvertHardToSoftFormatter();
                case 116: return new MessagePack.Formatters.S.MoneyModule_DebugAddSoftFormatter();
                case 117: return new MessagePack.Formatters.S.MoneyModule_DebugAddHardFormatter();
                case 118: return new MessagePack.Formatters.S.MoneyModule_DebugAddChestCoinsFormatter();
                case 119: return new MessagePack.Formatters.S.MoneyModule_DebugAddTokensFormatter();
                case 120: return new MessagePack.Formatters.LordaraLib.SharedLogic.Modules.MoneyModuleStateFormatter();
                case 121: return new MessagePack.Formatters.S.MyTestModuleLogic_IncrementMoneyFormatter();
                case 122: return new MessagePack.Formatters.S.MyTestModuleLogic_AnotherTestCommandFormatter();
                case 123: return new MessagePack.Formatters.S.MyTestModuleLogic_AddByDefinitionFormatter();
                case 124: return new MessagePack.Formatters.S.MyTestModuleLogic_SetPlayerNameFormatter();
                case 125: return new MessagePack.Formatters.LordaraLib.SharedLogic.Modules.MyTestModuleStateFormatter();
                // NotificationContainer on its own, while key 11 serves the list form.
                case 126: return new MessagePack.Formatters.S.NotificationContainerFormatter();
                case 127: return new MessagePack.Formatters.S.NotificationModule_AddNotificationFormatter();
                case 128: return new MessagePack.Formatters.S.NotificationModule_RemoveNotificationFormatter();
                case 129: return new MessagePack.Formatters.LordaraLib.SharedLogic.Modules.NotificationModuleStateFormatter();
                case 130: return new MessagePack.Formatters.S.DesertWarsOffersModule_UpdateOffersFormatter();
                // OfferState on its own, while key 12 serves the list form.
                case 131: return new MessagePack.Formatters.LordaraLib.SharedLogic.Modules.OfferStateFormatter();
                case 132: return new MessagePack.Formatters.LordaraLib.SharedLogic.Modules.OffersModuleStateFormatter();
                case 133: return new MessagePack.Formatters.LordaraLib.SharedLogic.Modules.LeaderboardLeagueStateFormatter();
                case 134: return new MessagePack.Formatters.S.PlayerIdentity_SetTimeZoneFormatter();
                case 135: return new MessagePack.Formatters.S.PlayerIdentity_SetPlayerNameFormatter();
                case 136: return new MessagePack.Formatters.S.PlayerIdentity_SetSocialNetworkNameFormatter();
                case 137: return new MessagePack.Formatters.LordaraLib.SharedLogic.Modules.PlayerIdentityStateFormatter();
                case 138: return new MessagePack.Formatters.S.PremiumModule_BuyPremiumPackageFormatter();
                case 139: return new MessagePack.Formatters.LordaraLib.SharedLogic.Modules.PremiumModuleStateFormatter();
                case 140: return new MessagePack.Formatters.S.UnityPurchaseReceiptFormatter();
                case 141: return new MessagePack.Formatters.S.PremiumShopModule_ClaimItemFormatter();
                case 142: return new MessagePack.Formatters.LordaraLib.SharedLogic.Modules.PremiumShopStateFormatter();
                case 143: return new MessagePack.Formatters.S.PromoModule_UsePromoFormatter();
                case 144: return new MessagePack.Formatters.S.PromoModuleStateFormatter();
                case 145: return new MessagePack.Formatters.S.PropertyModule_BuyPropertyFormatter();
                case 146: return new MessagePack.Formatters.S.PropertyModule_SetPropertyAsOwnedFormatter();
                case 147: return new MessagePack.Formatters.S.PropertyModule_SetSpottedFormatter();
                case 148: return new MessagePack.Formatters.LordaraLib.SharedLogic.Modules.PropertyModuleStateFormatter();
                case 149: return new MessagePack.Formatters.S.RandomModule_RandomFormatter();
                case 150: return new MessagePack.Formatters.LordaraLib.SharedLogic.Modules.RandomModuleStateFormatter();
                case 151: return new MessagePack.Formatters.S.RateGameModule_RateGameLaterFormatter();
                case 152: return new MessagePack.Formatters.S.RateGameModule_NeverRateGameFormatter();
                case 153: return new MessagePack.Formatters.LordaraLib.SharedLogic.Modules.RateGameStateFormatter();
                case 154: return new MessagePack.Formatters.S.TokenShopModule_BuyCardInSlotFormatter();
                case 155: return new MessagePack.Formatters.S.TokenShopModule_RefreshShopFormatter();
                case 156: return new MessagePack.Formatters.S.TokenShopModule_DebugRefreshShopFormatter();
                case 157: return new MessagePack.Formatters.S.TokenShopModule_DebugSpeedupRefreshFormatter();
                // TokenShopSlot on its own, while key 13 serves the array form.
                case 158: return new MessagePack.Formatters.LordaraLib.SharedLogic.Modules.TokenShopSlotFormatter();
                case 159: return new MessagePack.Formatters.LordaraLib.SharedLogic.Modules.TokenShopStateFormatter();
                case 160: return new MessagePack.Formatters.S.TutorialModule_NextStepFormatter();
                case 161: return new MessagePack.Formatters.S.TutorialModule_SetStepFormatter();
                case 162: return new MessagePack.Formatters.S.TutorialModule_SetTutorialMissionFinishedFormatter();
                case 163: return new MessagePack.Formatters.S.TutorialModule_DebugSetStep1Formatter();
                case 164: return new MessagePack.Formatters.S.TutorialModule_DebugSetStep2Formatter();
                case 165: return new MessagePack.Formatters.S.TutorialModule_DebugSetStep3Formatter();
                case 166: return new MessagePack.Formatters.LordaraLib.SharedLogic.Modules.TutorialStateFormatter();
                case 167: return new MessagePack.Formatters.S.UpgradesModule_BuyUpgradeFormatter();
                case 168: return new MessagePack.Formatters.S.UpgradesModule_SpeedUpUpgradeFormatter();
                case 169: return new MessagePack.Formatters.S.UpgradesModule_UseReadyUpgradeFormatter();
                case 170: return new MessagePack.Formatters.LordaraLib.SharedLogic.Modules.UpgradesModuleStateFormatter();
                case 171: return new MessagePack.Formatters.S.WeaponsModule_UnlockWeaponFormatter();
                // WeaponState on its own, while key 14 serves the list form.
                case 172: return new MessagePack.Formatters.LordaraLib.SharedLogic.Modules.WeaponStateFormatter();
                case 173: return new MessagePack.Formatters.LordaraLib.SharedLogic.Modules.WeaponsModuleStateFormatter();
                // Keys 174 to 197 map types from the TestPlugins namespace, and their formatters
                // sit under MessagePack.Formatters.TestPlugins with the same sub-namespaces.
                case 174: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.InitPlayerFormatter();
                case 175: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.SpawnPlayerFormatter();
                case 176: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.SkirmishFormatter();
                case 177: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.PrepareToStartFormatter();
                case 178: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.StartMatchFormatter();
                case 179: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.CountdownStartFormatter();
                case 180: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.CountdownCancelFormatter();
                case 181: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.CountdownTickFormatter();
                case 182: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.SuddenDeathFormatter();
                case 183: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.FinishMatchFormatter();
                case 184: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.ShowStatsFormatter();
                case 185: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.CleanupFormatter();
                case 186: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.SpawnPickableFormatter();
                // ScoreboardPlayerState on its own, while key 16 serves the list form.
                // ScoreboardState, the next key, is a separate type with its own formatter.
                case 187: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.ScoreboardPlayerStateFormatter();
                case 188: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.ScoreboardStateFormatter();
                case 189: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.BeforeStartCountodountStartedFormatter();
                case 190: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.TeamDeathmatchInitializeFormatter();
                case 191: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.GrabPointsInitializeFormatter();
                case 192: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.DesertWarsServerMessageFormatter();
                case 193: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.RespawnUnitFormatter();
                case 194: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.RegisterDeathFormatter();
                case 195: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.PickupItemEventFormatter();
                case 196: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.SetPlayerLevelFormatter();
                case 197: return new MessagePack.Formatters.TestPlugins.DesertWars.Protobuff.DesertWarsClientMessageFormatter();
                // EloPlayer is the only entry from its namespace, and its formatter follows the
                // same namespace-mirroring pattern.
                case 198: return new MessagePack.Formatters.EloRating.EloPlayerFormatter();
                case 199: return new MessagePack.Formatters.S.BenchmarkRequestFormatter();
                case 200: return new MessagePack.Formatters.S.DataCollectionFormatter();
                case 201: return new MessagePack.Formatters.S.InitRequestFormatter();
                case 202: return new MessagePack.Formatters.S.ProcessCommandsBatchRequestFormatter();
                case 203: return new MessagePack.Formatters.S.ResetRequestFormatter();
                case 204: return new MessagePack.Formatters.S.SetFacebookIdRequestFormatter();
                case 205: return new MessagePack.Formatters.S.GetProfileByFacebookIdRequestFormatter();
                case 206: return new MessagePack.Formatters.S.GetRandomUserIdsFormatter();
                case 207: return new MessagePack.Formatters.S.SyncTimeFormatter();
                case 208: return new MessagePack.Formatters.S.ReplaceStateRequestFormatter();
                case 209: return new MessagePack.Formatters.S.RegisterPaymentFormatter();
                case 210: return new MessagePack.Formatters.S.SendFeedbackFormatter();
                case 211: return new MessagePack.Formatters.S.LeaderboardRegisterRecordFormatter();
                case 212: return new MessagePack.Formatters.S.LeaderboardGetRankFormatter();
                case 213: return new MessagePack.Formatters.S.LeaderboardGetRankTopFormatter();
                case 214: return new MessagePack.Formatters.S.LeaderboardGetRankTopChunkFormatter();
                case 215: return new MessagePack.Formatters.S.RegisterReplayFormatter();
                case 216: return new MessagePack.Formatters.S.GetReplayFormatter();
                case 217: return new MessagePack.Formatters.S.GetSeasonFormatter();
                case 218: return new MessagePack.Formatters.S.GetInboxFormatter();
                // Message on its own, while key 22 serves List<Message>.
                case 219: return new MessagePack.Formatters.S.MessageFormatter();
                case 220: return new MessagePack.Formatters.S.SendMessageFormatter();
                case 221: return new MessagePack.Formatters.S.LeaderboardGetFacebookFriendsTopFormatter();
                case 222: return new MessagePack.Formatters.S.UsePromoFormatter();
                // ServerMessage on its own, while key 19 serves the list form.
                case 223: return new MessagePack.Formatters.S.ServerMessageFormatter();
                case 224: return new MessagePack.Formatters.S.SendServerMessageFormatter();
                case 225: return new MessagePack.Formatters.S.ClearServerMessagesInboxFormatter();
                case 226: return new MessagePack.Formatters.S.GetServerMessagesInboxFormatter();
                case 227: return new MessagePack.Formatters.S.LeagueRegisterRequestFormatter();
                case 228: return new MessagePack.Formatters.S.LeaguePlayerGlobalRankRequestFormatter();
                case 229: return new MessagePack.Formatters.S.LeaguePlayerLeagueRankRequestFormatter();
                case 230: return new MessagePack.Formatters.S.LeagueDivisionRanksRequestFormatter();
                case 231: return new MessagePack.Formatters.S.LeagueTopRequestFormatter();
                case 232: return new MessagePack.Formatters.S.LeagueGlobalTopRequestFormatter();
                case 233: return new MessagePack.Formatters.S.DefsRequestFormatter();
                case 234: return new MessagePack.Formatters.S.DeleteUserRequestFormatter();
                // Request has its own key. Each request type listed above it has a separate key
                // too, so a lookup for one never falls back to another.
                case 235: return new MessagePack.Formatters.S.RequestFormatter();
                case 236: return new MessagePack.Formatters.S.UsePromoResponseFormatter();
                case 237: return new MessagePack.Formatters.S.SendMessageResponseFormatter();
                case 238: return new MessagePack.Formatters.S.SendServerMessageResponseFormatter();
                case 239: return new MessagePack.Formatters.S.ServerMessagesInboxFormatter();
                // LeaderboardRecord on its own, while key 20 serves the list form.
                case 240: return new MessagePack.Formatters.S.LeaderboardRecordFormatter();
                case 241: return new MessagePack.Formatters.S.SeasonStateFormatter();
                case 242: return new MessagePack.Formatters.S.DefsDataFormatter();
                // Response is matched by exact Type like every other entry, so each response type
                // listed below it needs and has its own key.
                case 243: return new MessagePack.Formatters.S.ResponseFormatter();
                case 244: return new MessagePack.Formatters.S.SetFacebookIdResponseFormatter();
                case 245: return new MessagePack.Formatters.S.GetRandomUserIdsResponseFormatter();
                case 246: return new MessagePack.Formatters.S.GetProfileByFacebookIdResponseFormatter();
                case 247: return new MessagePack.Formatters.S.LeaderboardGetRankResponseFormatter();
                case 248: return new MessagePack.Formatters.S.LeaderboardGetRankTopResponseFormatter();
                case 249: return new MessagePack.Formatters.S.LeaderboardGetRankTopChunkResponseFormatter();
                case 250: return new MessagePack.Formatters.S.MatchEndFormatter();
                case 251: return new MessagePack.Formatters.S.InboxFormatter();
                // SeasonEndInfo on its own, while key 23 serves the list form.
                case 252: return new MessagePack.Formatters.S.SeasonEndInfoFormatter();
                // LeaguePlayerInfo on its own, while key 24 serves LeaguePlayerInfo[].
                case 253: return new MessagePack.Formatters.S.LeaguePlayerInfoFormatter();
                case 254: return new MessagePack.Formatters.S.DivisionInfoFormatter();
                case 255: return new MessagePack.Formatters.S.LeagueRegisterResponseFormatter();
                case 256: return new MessagePack.Formatters.S.LeagueTopResponseFormatter();
                // ServerRequest is the only entry from its namespace, and its formatter mirrors
                // that namespace under MessagePack.Formatters.
                case 257: return new MessagePack.Formatters.LordaraLib.ServerShared.ServerRequestFormatter();
                case 258: return new MessagePack.Formatters.S.CommandContainerFormatter();
                // Command on its own, while key 25 serves List<Command>.
                case 259: return new MessagePack.Formatters.LordaraLib.SharedLogicBase.CommandFormatter();
                // CommandBatch has its own key, separate from List<Command> at key 25. A batch
                // object is served by its generated formatter, not by ListFormatter.
                case 260: return new MessagePack.Formatters.LordaraLib.SharedLogicBase.CommandBatchFormatter();
                // EmptyState still needs its own entry, because any type without one gets null
                // here, however few members it has.
                case 261: return new MessagePack.Formatters.LordaraLib.SharedLogic.Modules.EmptyStateFormatter();
                case 262: return new MessagePack.Formatters.S.ModuleDataFormatter();
                case 263: return new MessagePack.Formatters.S.UserProfileFormatter();
                // PushNotificationData on its own, while key 27 serves the list form.
                case 264: return new MessagePack.Formatters.DesertWars.PushNotificationDataFormatter();
                // Key 265 is the highest number in the table, so the next new type takes 266, and
                // the capacity in the static constructor must rise with it.
                case 265: return new MessagePack.Formatters.DesertWars.PushNotificationsCachedFormatter();
                // Every key from 0 to 265 has a case above, so this branch runs only if the table
                // gains a number without a matching case. GetFormatter would then return null for
                // a type the table does list.
                default: return null;
            }
        }
    }
}
