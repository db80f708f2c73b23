/*
 * Holds, as an inspector-serializable value, one team's row parent and its statistic rows, plus an
 * enum naming observer, player and enemy sides.
 */
namespace DesertWars
{
    using System.Collections.Generic;
    using UnityEngine;

    [System.Serializable]
    public class MatchStatisticTeam
    {
        public Transform Container;
        public List<MatchPlayerStatistic> Members;

        public enum MatchTeam
        {
            Observer = 0,
            Player = 1,
            Enemy = 2
        }
    }
}
