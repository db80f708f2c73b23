/*
 * Orders DamagerInfo entries by recentDamage from highest to lowest, so Sort puts the heaviest
 * recent attacker first.
 */
using System.Collections.Generic;

namespace DesertWars
{
    public class DamagerInfoComparer : Comparer<DamagerInfo>
    {
        public override int Compare(DamagerInfo x, DamagerInfo y)
        {
            if (x.recentDamage > y.recentDamage)
            {
                return -1;
            }

            if (x.recentDamage < y.recentDamage)
            {
                return 1;
            }

            return 0;
        }
    }
}
