/*
 * Records which car last attacked and when, measured against Unity's game clock.
 */
using UnityEngine;

namespace DesertWars
{
    [System.Serializable]
    public class Attacker
    {
        public CarScript Player;
        public float LastAttackTimestamp;
        public float TimeSinceLastAttack => Time.time - LastAttackTimestamp;
    }
}
