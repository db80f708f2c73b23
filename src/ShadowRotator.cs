/*
 * Each frame, while a player exists, aims this object along the line from anchor to player.
 */
using UnityEngine;

public class ShadowRotator : MonoBehaviour
{
    [SerializeField]
    private Transform anchor;
    void Update()
    {
        if (CarScript.Player != null)
        {
            transform.rotation = Quaternion.LookRotation(CarScript.Player.transform.position - anchor.position);
        }
    }
}
