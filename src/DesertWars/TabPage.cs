using UnityEngine;

namespace DesertWars
{
    public class TabPage : MonoBehaviour
    {
        /// <summary>
        /// Empty by default; subclasses override it to refresh their page contents.
        /// </summary>
        protected virtual void UpdatePage()
        {
        }
    }
}
