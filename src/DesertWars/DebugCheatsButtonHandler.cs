/*
 * Editor-only key hook that polls F10 and F11 each frame; outside the editor it disables itself on
 * its first Update.
 */
using UnityEngine;

namespace DesertWars
{
    public class DebugCheatsButtonHandler : MonoBehaviour
    {
        public void Update()
        {
            if (Application.isEditor == false)
            {
                this.enabled = false;
                return;
            }
            if (Input.GetKeyDown(KeyCode.F10))
            {
            }
            if (Input.GetKeyDown(KeyCode.F11))
            {
            }
        }
    }
}
