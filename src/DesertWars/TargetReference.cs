/*
 * A component that holds one Transform reference named Target.
 */
using UnityEngine;

namespace DesertWars
{
    public class TargetReference : MonoBehaviour
    {
        public Transform Target;
    }
}
