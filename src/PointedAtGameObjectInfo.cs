/*
 * Draws a label beside the mouse with the view id and ownership of the networked object that
 * InputToEvent reports under the pointer.
 */
using UnityEngine;

[RequireComponent(typeof(InputToEvent))]
public class PointedAtGameObjectInfo : MonoBehaviour
{

    void OnGUI()
    {
        if (InputToEvent.goPointedAt != null)
        {
            PhotonView photonView = Extensions.GetPhotonView(InputToEvent.goPointedAt);
            if (photonView != null)
            {
                Vector3 mousePosition = Input.mousePosition;
                string text = string.Format("ViewID {0} {1}{2}", photonView.viewID, photonView.isSceneView? "scene " : string.Empty, photonView.isMine? "mine":"owner: " + photonView.ownerId);
                // GUI y runs downward, so the mouse y is flipped against Screen.height.
                GUI.Label(new Rect(mousePosition.x + 5, Screen.height - Input.mousePosition.y - 15, 300, 30), text);
            }
        }
    }


}
