/*
 * Looks up a car or weapon definition by the upgrade's ItemId to supply an icon sprite or a
 * localized name, and throws for any other upgrade type. Also raises one "ready to unlock"
 * notification per call from a module's list of unlockable items.
 */
using System;
using LordaraLib.Localization;
using LordaraLib.SharedLogicBase;
using LordaraLib.SharedLogic;
using LordaraLib.SharedLogic.Modules;
using LordaraLib.UI;
using UnityEngine;

namespace DesertWars
{
    public class UpgradeUtils
    {
        public static Sprite GetItemIcon(UpgradeDef upgradeDef, SpritesDatabase spritesDatabase, Definitions definitions)
        {
            switch (upgradeDef.UpgradeType)
            {
                case UpgradeType.Car:
                    var carDef = definitions.CarDefDict[upgradeDef.ItemId];
                    return spritesDatabase.GetSprite(carDef.Icon);
                case UpgradeType.Weapon:
                    var weaponDef = definitions.WeaponDefDict[upgradeDef.ItemId];
                    return spritesDatabase.GetSprite(weaponDef.Icon);

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public static string GetItemName(UpgradeDef upgradeDef, LocalizationData localizationData,
            Definitions definitions)
        {
            switch (upgradeDef.UpgradeType)
            {
                case UpgradeType.Car:
                    var carDef = definitions.CarDefDict[upgradeDef.ItemId];
                    return localizationData.Get(carDef.Name);
                case UpgradeType.Weapon:
                    var weaponDef = definitions.WeaponDefDict[upgradeDef.ItemId];

                    return localizationData.Get(weaponDef.Name);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Chooses the car list only when the exact runtime type is CarsModule; any other module is
        /// cast to WeaponsModule.
        /// </summary>
        public static void CheckItemsForUnlock(ISharedLogicModule module, DesertWarsNotificationsManager notificationsManager)
        {
            var items = module.GetType() == typeof(CarsModule) ? ((CarsModule) module).HasCarReadyForUnlock() : ((WeaponsModule) module).HasWeaponReadyForUnlock();

            bool shown = false;

            // Only the first item that is not yet flagged gets a notification; every later
            // unflagged item is marked as shown without one. Example: items A, B, C with only B
            // already flagged notifies A and marks C.
            for (int i = 0; i < items.Length; i++)
            {
                if (PlayerPrefsExtended.GetBool(PlayerPrefsExtended.ITEM_UNLOCK_SHOWN + items[i]))
                    continue;

                if (shown)
                {
                    PlayerPrefsExtended.SetBool(PlayerPrefsExtended.ITEM_UNLOCK_SHOWN + items[i], true);
                }
                else
                {
                    notificationsManager.AddNotification(NotificationType.ItemReadyToUnlock, items[i], 0);
                    shown = true;  
                }
            }
        }
    }
}
