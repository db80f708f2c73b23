/*
 * Trigger zone that caps a bot's speed: a bot entering while facing the same way as the zone gets
 * SpeedLimit, and any bot leaving has its cap lifted to float.MaxValue.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BotSpeedLimit : MonoBehaviour
{
    [SerializeField]
    float SpeedLimit = 5;
    private void OnTriggerEnter(Collider other)
    {
        var botInput = other.transform.root.GetComponent<DesertWars.VehicleBotInput>();
        if(botInput != null)
        {
            var tr = other.transform.root;
            // A positive dot product means the car faces within 90 degrees of the zone's forward
            // axis, so bots crossing the other way keep their current limit.
            if(Vector3.Dot(tr.forward, transform.forward) > 0)
            {
                botInput.SpeedLimit = SpeedLimit;
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        var botInput = other.transform.root.GetComponent<DesertWars.VehicleBotInput>();
        if (botInput != null)
        {
            {
                botInput.SpeedLimit = float.MaxValue;
            }
        }
    }
}
