/*
 * Test harness for the round results animation: F5 plays a single message with preset 0, and F6
 * plays a two-part message with preset 1.
 */
using UnityEngine;

namespace RoundResultsAnimation
{
    /// <summary>
    /// Test script
    /// </summary>
    public class RoundResultsTestScript : MonoBehaviour
    {
        [SerializeField]
        private RoundResultsAnimation _roundResultsAnimation;

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.F5))
            {
                _roundResultsAnimation.ShowMessage("Victory!", 0);
            }
            if (Input.GetKeyDown(KeyCode.F6))
            {
                // Preset index 1 needs at least two presets assigned.
                _roundResultsAnimation.ShowMessage("Defeat", "Green 0 : 1 Red", 1);
            }
        }
    }
}
