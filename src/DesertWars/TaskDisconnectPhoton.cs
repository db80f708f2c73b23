/*
 * Asks Photon to disconnect and reports completion at once. It waits for no disconnect callback,
 * so the next queued task starts right away.
 */
using LordaraLib.TaskQueueLib;
using LordaraLib.Utils;
using UnityEngine;
using UnityDI;
using LordaraLib.UI;
using LordaraLib.SharedLogic.LogicSubsystem;
using UnityEngine.SceneManagement;

namespace DesertWars
{
    public class TaskDisconnectPhoton : Task
    {
        public TaskDisconnectPhoton()
        {
        }

        public override void Run()
        {
            PhotonNetwork.Disconnect();
            OnComplete(this);
        }
    }
}
