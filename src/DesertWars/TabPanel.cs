/*
 * Holds the tab list and shows exactly one tab by hiding every tab and then showing the chosen
 * one. An index outside tabs throws.
 */
using UnityEngine;

namespace DesertWars
{
    public class TabPanel : MonoBehaviour
    {
        public TabElement[] tabs;
            
        public void HideAll()
        {
            for (int i = 0; i < tabs.Length; i++)
            {
                tabs[i].Hide();
            }
        }

        protected void ShowTab(TabElement tab)
        {
            HideAll();
            tab.Show();
        }

        public void ShowTab(int tabIndex)
        {
            HideAll();
            ShowTab(tabs[tabIndex]);
        }
    }
}
