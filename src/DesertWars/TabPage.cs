/*
 * Base tab page that calls UpdatePage when its tab is shown; hiding does nothing, and subclasses
 * override UpdatePage to refresh content.
 */
using UnityEngine;

namespace DesertWars
{
    public class TabPage : MonoBehaviour, ITabPage
    {
        public void SetActive(bool isActive) { if (isActive) UpdatePage(); }

        protected virtual void UpdatePage()
        {
        }
    }
}
