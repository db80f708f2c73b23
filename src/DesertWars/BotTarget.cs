/*
 * Marks a bot's path target with a blue sphere in the editor.
 */
using UnityEngine;

namespace DesertWars
{
    public class BotTarget : MonoBehaviour
    {
        private void OnDrawGizmos()
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawSphere(transform.position, 1f);
        }
    }
}
