/*
 * Measures, for each enemy bot, how many seconds it spends targeting the local player's car, and
 * logs the totals as JSON when the component is destroyed. Each frame it skips the player's own
 * car, its teammates and cars without a BotBrain, and adds the frame time under the bot's object
 * name. Bots that share a name share one total.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class BotStatistics : MonoBehaviour
{
    Dictionary<string, float> _playerIsBotTargetTime = new Dictionary<string, float>();

    void OnDestroy()
    {
        Debug.Log("BotStatistics: " + JsonConvert.SerializeObject(_playerIsBotTargetTime));
    }

    void Update()
    {
        // Until a local player car exists there is no target to check, so nothing is counted.
        if (CarScript.Player == null)
        {
            return;
        }
        
        foreach (var playerCar in CarScript.PlayersList)
        {
            if (playerCar == CarScript.Player || playerCar.Team == CarScript.Player.Team)
            {
                continue;
            }
            
            var botBrain = playerCar.GetComponent<DesertWars.BotBrain>();

            if (botBrain == null)
            {
                continue;
            }

            if (botBrain.CurrenTargetType == DesertWars.BotBrain.TargetType.Car && botBrain.TargetCar == CarScript.Player)
            {
                // The first frame a bot targets the player creates its entry at zero, so the
                // addition below has a key to add to.
                if (!_playerIsBotTargetTime.ContainsKey(playerCar.name))
                {
                    _playerIsBotTargetTime[playerCar.name] = 0;
                }
                
                _playerIsBotTargetTime[playerCar.name] += Time.deltaTime;
            }
        }
    }
}
