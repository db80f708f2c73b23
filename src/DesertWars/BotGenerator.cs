/*
 * Generates batches of bot loadouts, each made of a car, its upgrade, a main weapon and its
 * upgrade, whose combined experience level falls inside the level range of a tier. The constructor
 * has the DI container inject Definitions and ExperienceModule, then precomputes per-rarity car
 * lists, per-item level spans and upgrade lookups. GenerateBots picks the tier's rarity weights
 * once and fills a shared context bot by bot, so later bots can steer away from cars that earlier
 * ones already use. For each bot, a car is drawn by weighted rarity and every car-level and
 * weapon-level pairing within range is listed. One car level is then picked uniformly, and a
 * weapon for it is picked by rarity weight.
 */
using LordaraLib.SharedLogic.Modules;
using LordaraLib.SharedLogic;
using LordaraLib.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityDI;
using UnityEngine;
using Random = System.Random;

namespace DesertWars
{
    public class BotGenerator
    {
        /// <summary>
        /// BuildUp must run before anything reads _definitions, because the Dependency fields stay
        /// null until the container fills them. Every weapon and every in-game car needs at least
        /// one upgrade def; otherwise the LINQ Min or Max over its upgrades throws
        /// InvalidOperationException.
        /// </summary>
        public BotGenerator()
        {
            _rnd = new Random();
            _weapLevels = new List<ItemLevels>();
            _carLevels = new List<ItemLevels>();

            ContainerHolder.Container.BuildUp(this);

            // Each array is indexed by rarity, so weights[r] is rarity r's share of the draw. A 0
            // means that tier never offers rarity r for cars or weapons.
            _rarityWeightsByTier = new Dictionary<int, int[]>()
            {
                {1, new int[] { 60, 30, 7, 3} },
                {2, new int[] {70, 30, 0, 0 } },
                {3, new int[] {60, 30, 0, 0 } },

                {4, new int[] {35, 65, 0, 0 } },
                {5, new int[] {10, 80, 10, 0 } },

                {6, new int[] {1, 59, 40, 0 } },
                {7, new int[] {5, 30, 50, 15 } },
                {8, new int[] {0, 5, 60, 35 } },
                {9, new int[] {0, 0, 25, 75 } },
            };

            _duplicatesChance = new List<int>() { 1000, 50, 1 };

            _minCarRarity = _definitions.CarDefs.Min(a => a.Rarity);
            _maxCarRarity = _definitions.CarDefs.Max(a => a.Rarity);
            _minWeapRarity = _definitions.WeaponDefs.Min(a => a.Rarity);
            _maxWeapRarity = _definitions.WeaponDefs.Max(a => a.Rarity);

            _carsByRarity = _definitions.CarDefs.Where(a => a.IsInGame).GroupBy(a => a.Rarity).ToDictionary(a => a.Key, a => a.ToArray());
            for (int i = 0; i < _definitions.WeaponDefs.Count; i++)
            {
                WeaponDef wDef = _definitions.WeaponDefs[i];

                int rarity = wDef.Rarity;
                // These levels are combined: upgrade level plus rarity. For example, a rarity-2
                // weapon with upgrades 1 to 5 spans 3 to 7, which puts items of different rarity
                // on one scale.
                int minLevel = _definitions.WeaponUpgradeDefs.Where(a => a.ItemId == wDef.Id).Min(a => a.Level) + rarity;
                int maxLevel = _definitions.WeaponUpgradeDefs.Where(a => a.ItemId == wDef.Id).Max(a => a.Level) + rarity;

                _weapLevels.Add(new ItemLevels()
                {
                    Id = wDef.Id,
                    MinLevel = minLevel,
                    MaxLevel = maxLevel,
                    Rarity = rarity
                });
            }
            for (int i = 0; i < _definitions.CarDefs.Count; i++)
            {
                CarDef cDef = _definitions.CarDefs[i];
                if (!cDef.IsInGame)
                {
                    continue;
                }

                int rarity = cDef.Rarity;
                int minLevel = _definitions.CarUpgradeDefs.Where(a => a.ItemId == cDef.Id).Min(a => a.Level) + rarity;
                int maxLevel = _definitions.CarUpgradeDefs.Where(a => a.ItemId == cDef.Id).Max(a => a.Level) + rarity;

                _carLevels.Add(new ItemLevels()
                {
                    Id = cDef.Id,
                    MinLevel = minLevel,
                    MaxLevel = maxLevel,
                    Rarity = rarity
                });
            }

            // Used at the end to turn a chosen upgrade level back into the Id of its upgrade def.
            _upgradeDefsByCar = _definitions.CarUpgradeDefs.GroupBy(a => a.ItemId).ToDictionary(a => a.Key, a => a.ToArray());
            _upgradeDefsByWeap = _definitions.WeaponUpgradeDefs.GroupBy(a => a.ItemId).ToDictionary(a => a.Key, a => a.ToArray());
        }

        private Random _rnd;

        private Dictionary<int, CarDef[]> _carsByRarity;
        private Dictionary<int, WeaponDef[]> _weponsByRarity;
        private Dictionary<string, CarUpgradeDef[]> _upgradeDefsByCar;
        private Dictionary<string, WeaponUpgradeDef[]> _upgradeDefsByWeap;
        private Dictionary<int, int[]> _rarityWeightsByTier;
        private List<int> _duplicatesChance;

        private List<ItemLevels> _weapLevels;
        private List<ItemLevels> _carLevels;

        private int _minCarRarity;
        private int _maxCarRarity;
        private int _minWeapRarity;
        private int _maxWeapRarity;
        /// <summary>
        /// A weapon's combined level may range from 2 below the car's up to 2 above it, and car and
        /// weapon rarities may differ by at most 1.
        /// </summary>
        private const int CarWeapLvlDiff = 2;
        private const int CarWeapRarityDiff = 1;

        [Dependency]
        private ExperienceModule _experienceModule = null;
        [Dependency]
        private Definitions _definitions = null;  

        /// <summary>
        /// Bots are filled in order into one array, so SelectCarDef sees only the bots already
        /// made; the remaining slots are still null.
        /// </summary>
        public CarState[] GenerateBots(int amount, int tier)
        {
            BotGeneratorContext context = new BotGeneratorContext();
            context.Bots = new CarState[amount];
            context.RarityWeights = SelectRarityWights(tier);
            for (int i = 0; i < amount; i++)
            {
                context.Bots[i] = GenerateBot(tier, context);
            }

            return context.Bots;
        }

        /// <summary>
        /// Walks down from the tier to the nearest one that has weights, so tier 12 uses tier 9's
        /// weights. If none is found, as with tier 0 or below, it falls back to the first entry the
        /// dictionary enumerates.
        /// </summary>
        private int[] SelectRarityWights(int tier)
        {
            while(tier >= 0)
            {
                if(_rarityWeightsByTier.TryGetValue(tier, out var val))
                {
                    return val;
                }

                tier--;
            }

            return _rarityWeightsByTier.First().Value;
        }

        public CarState[] GenerateBots(int amount)
        {
            return GenerateBots(amount, _experienceModule.Tier);
        }

        private CarState GenerateBot(int playerTier, BotGeneratorContext batchContext)
        {
            CarState result = new CarState();

            int minLevel, maxLevel;
            
            int iteration = 0;
            const int maxIteration = 10000;
            
            // minLevel and maxLevel bound the experience level that a car and weapon pair must
            // reach together.
            _experienceModule.TierToLevelRange(playerTier, out minLevel, out maxLevel);

            List<ItemVariant> bucket = new List<ItemVariant>();
            do
            {
                // Each pass redraws the car and overwrites result.CarId, so a car whose levels
                // yield no valid pairing is simply replaced on the next pass.
                GenerateCar(result, _minCarRarity, _maxCarRarity, batchContext);
                // The lookup finds the car because GenerateCar only draws from _carsByRarity, and
                // both it and _carLevels hold only in-game cars.
                ItemLevels carLevel = _carLevels.Find(a => a.Id == result.CarId);
                CarDef carDef = _definitions.CarDefDict[result.CarId];

                for (int i = carLevel.MinLevel; i <= carLevel.MaxLevel; i++)
                {
                    int cRarity = carDef.Rarity;
                    // i is a combined level; subtracting the rarity gives the upgrade level that
                    // the defs store.
                    int cLevel = i - cRarity;
                    CarUpgradeDef cUpgrade = _definitions.CarUpgradeDefs.Find(a => a.ItemId == carDef.Id && a.Level == cLevel);
                    ItemVariant car = new ItemVariant()
                    {
                        Id = result.CarId,
                        Level = i - cRarity,
                        Rarity = cRarity
                    };

                    int minWeapLevel = i - CarWeapLvlDiff;
                    // For example, a car at combined level 6 allows weapon levels 4 to 8, capped
                    // at the tier's maxLevel.
                    int maxWeapLevel = Math.Min(minWeapLevel + 4, maxLevel);

                    foreach (var weapLevel in _weapLevels)
                    {
                        WeaponDef wDef = _definitions.WeaponDefDict[weapLevel.Id];
                        int wRarity = wDef.Rarity;

                        if (Math.Abs(cRarity - wRarity) > CarWeapRarityDiff)
                        {
                            continue;
                        }
                        if (cRarity == _maxCarRarity && wRarity == _minWeapRarity)
                        {
                            continue;
                        }
                        if (cRarity == _minCarRarity && wRarity == _maxWeapRarity)
                        {
                            continue;
                        }
                        // A rarity the tier gives no weight is never picked by SelectByRarity, so
                        // it is not offered; a car level left with no weapon is dropped below.
                        if (batchContext.RarityWeights[wRarity] == 0)
                        {
                            continue;
                        }

                        // The weapon's own span is intersected with the window allowed by the car;
                        // an empty intersection skips the weapon.
                        int min = Math.Max(minWeapLevel, weapLevel.MinLevel);
                        int max = Math.Min(maxWeapLevel, weapLevel.MaxLevel);

                        if (min > max)
                        {
                            continue;
                        }
                        if (max < 0)
                        {
                            continue;
                        }

                        for (int j = min; j <= max; j++)
                        {
                            int wLevel = j - weapLevel.Rarity;
                            WeaponUpgradeDef wUpgrade = _definitions.WeaponUpgradeDefs.Find(a => a.ItemId == weapLevel.Id && a.Level == wLevel);
                            // A pairing is kept only when the experience module rates the car and
                            // the weapon together within the tier's range.
                            int resultLevel = _experienceModule.GetLevel(carDef, cUpgrade) + _experienceModule.GetLevel(wDef, wUpgrade);
                            if (resultLevel < minLevel || resultLevel > maxLevel)
                            {
                                continue;
                            }

                            car.Childs.Add(new ItemVariant()
                            {
                                Id = weapLevel.Id,
                                Level = j - wRarity,
                                Rarity = wRarity
                            });
                        }
                    }                    

                    // Only car levels that have at least one valid weapon enter the bucket, so
                    // every bucket entry can be completed.
                    if(car.Childs.Count > 0)
                    {
                        bucket.Add(car);
                    }                    
                }                
                iteration++;
            } while (bucket.Count == 0 && iteration < maxIteration);

            // After 10000 draws that all produced an empty bucket, the method throws instead of
            // returning a car without a weapon.
            if(bucket.Count == 0)
            {
                throw new InvalidOperationException();
            }

            Debug.Log($"Iteration {iteration}");
            // Every kept car level is equally likely, however many weapons it allows.
            int carIndex = _rnd.Next(bucket.Count);
            ItemVariant randCar = bucket[carIndex];
            // A variant's Level is the upgrade level, the same value the upgrade defs store, so
            // the matching def is found directly.
            result.UpgradeId = _upgradeDefsByCar[result.CarId].First(a => a.Level == randCar.Level).Id;

            ItemVariant randWeap = SelectByRarity(randCar.Childs, batchContext);
            result.MainWeaponId = randWeap.Id;
            result.MainWeaponUpgradeId = _upgradeDefsByWeap[randWeap.Id].First(a => a.Level == randWeap.Level).Id;

            return result;
        }

        /// <summary>
        /// Each child is weighted by its rarity, so a weapon that fits at more levels gets
        /// proportionally more chance. For example, weights 30, 30 and 60 sum to 120; a roll of 50
        /// drops to 20, then to -10, which picks the second child. The filter in GenerateBot keeps
        /// zero-weight rarities out, so the sum is positive.
        /// </summary>
        private ItemVariant SelectByRarity(List<ItemVariant> variants, BotGeneratorContext context)
        {
            int[] weights = variants.Select(a => context.RarityWeights[a.Rarity]).ToArray();
            int sum = weights.Sum();
            int rnd = _rnd.Next(sum) + 1;
            for(int i = 0; i < weights.Length; i++)
            {
                rnd -= weights[i];
                if(rnd <= 0)
                {
                    return variants[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Uses the same cumulative draw as SelectByRarity. If rarities 0 to 3 all have cars and
        /// the weights are 60, 30, 7 and 3, the sum is 100; a roll of 75 becomes 15 after rarity 0
        /// and -15 after rarity 1, so rarity 1 is chosen.
        /// </summary>
        private void GenerateCar(CarState state, int minRarity, int maxRarity, BotGeneratorContext batchContext)
        {
            // Both bounds are clamped to the highest car rarity so that Skip and Take stay within
            // the rarities the cars use.
            minRarity = Math.Min(_maxCarRarity, minRarity);
            maxRarity = Math.Min(maxRarity, _maxCarRarity);

            // Only the weights for rarities minRarity..maxRarity that have in-game cars are summed,
            // matching the loop below.
            int sum = batchContext.RarityWeights.Skip(minRarity).Take(maxRarity - minRarity + 1).Where((w, i) => _carsByRarity.ContainsKey(minRarity + i)).Sum();
            int rnd = _rnd.Next(sum) + 1;

            for (int rarity = minRarity; rarity <= maxRarity; rarity++)
            {
                if (!_carsByRarity.ContainsKey(rarity))
                {
                    continue;
                }
                int rarityWeight = batchContext.RarityWeights[rarity];
                rnd -= rarityWeight;
                if (rnd <= 0)
                {
                    CarDef carDef = SelectCarDef(rarity, batchContext);
                    state.CarId = carDef.Id;

                    return;
                }
            }
        }

        /// <summary>
        /// Prefers the least-used car of this rarity in the batch. If A appears twice, B once and C
        /// not yet, C has count 0 and is the only one left, so C is returned. Ties are broken at
        /// random.
        /// </summary>
        private CarDef SelectCarDef(int rarity, BotGeneratorContext batchContext)
        {
            Dictionary<string, int> selected = batchContext.Bots.Where(a => a != null && _definitions.CarDefDict[a.CarId].Rarity == rarity).GroupBy(a => a.CarId).ToDictionary(a => a.Key, a => a.Count());
                        
            CarDef[] cars = _carsByRarity[rarity];
            for(int i = 0; i < cars.Length; i++)
            {
                if (selected.ContainsKey(cars[i].Id))
                {
                    continue;
                }
                // Cars that no bot in the batch uses yet get a count of 0, which makes them
                // eligible before any car that is already used.
                selected[cars[i].Id] = 0;
            }

            int minSelectedCount = selected.Values.Min();
            selected = selected.Where(a => a.Value == minSelectedCount).ToDictionary(a => a.Key, a => a.Value);

            string[] keys = selected.Keys.ToArray();
            if(keys.Length == 1)
            {
                return _definitions.CarDefDict[keys.First()];
            }
            int index = _rnd.Next(keys.Length);
            return _definitions.CarDefDict[keys[index]];
        }

        /// <summary>
        /// Holds an item's span of combined levels, which is its upgrade level plus its rarity.
        /// </summary>
        private class ItemLevels
        {
            public string Id;
            public int Rarity;
            public int MinLevel;
            public int MaxLevel;
        }

        /// <summary>
        /// A car variant carries its valid weapon variants in Childs. Level here is the upgrade
        /// level, not the combined level.
        /// </summary>
        private class ItemVariant
        {
            public string Id;
            public int Level;
            public int Rarity;
            public List<ItemVariant> Childs = new List<ItemVariant>();

            /// <summary>
            /// Adds this node's Level to the totals of all its children, recursing through any
            /// depth.
            /// </summary>
            public int GetTotalLevel()
            {
                if (Childs.Count == 0)
                {
                    return Level;
                }
                return Level + Childs.Sum(a => a.GetTotalLevel());
            }
        }

        /// <summary>
        /// State for one GenerateBots call: the bots made so far and the rarity weights chosen for
        /// the tier.
        /// </summary>
        private class BotGeneratorContext
        {
            public CarState[] Bots;
            public int[] RarityWeights;
        }
    }
}
