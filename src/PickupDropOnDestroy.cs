/*
 * Scatters the pickup items tied to this unit around it when the unit dies, and again when the
 * component is destroyed while connected. Start injects dependencies and hooks DropPickups to the
 * Damageable death event, and OnDestroy unhooks it. Items are chosen from the disabled pickups by
 * comparing each one's scoreboard owner with this view's unit id.
 */
using DesertWars;
using Photon;
using System;
using System.Collections.Generic;
using UnityDI;
using UnityEngine;

public class PickupDropOnDestroy : PunBehaviour
{
    [Dependency]
    private BattleResultsCollector _battleResultsCollector;
    [SerializeField]
    private Damageable _damageable;
    [SerializeField]
    private PhotonView _photonView;
    public float DropOffset = 0.5f;

    private void Start()
    {
        ContainerHolder.Container.BuildUp(this);
        _damageable.OnDeath += DropPickups;
    }

    public void OnDestroy()
    {
        if (PhotonNetwork.connected)
        {
            DropPickups(-1);
        }

        _damageable.OnDeath -= DropPickups;
    }

    public List<PickupItem> OwnedPickupItems
    {
        get
        {
            var ownedItems = new List<PickupItem>();
            foreach (var item in PickupItem.DisabledPickupItems)
            {
                if (item == null)
                {
                    continue;
                }

                var ownerId = item.OwnerId;
                // Items with no owner on the scoreboard pass too, so every ownerless disabled item
                // is counted and dropped here.
                if (ownerId == null || UnitIdUtils.GetUnitId(_photonView.viewID) == ownerId.Value)
                {
                    ownedItems.Add(item);
                }
            }

            return ownedItems;
        }
    }

    private void DropPickups(int killerId)
    {
        if (GameModePicker.instance == null || GameModePicker.instance.GameModeObject == null)
            return;

        if (!GameModePicker.instance.GameModeObject.IsDropItemsAllowed)
        {
            return;
        }

        if (GameModePicker.GameMode == GameMode.TeamDeathmatch)
        {
            return;
        }

        int count = 0;

        foreach (var pickupItem in OwnedPickupItems)
        {
            count++;

            // Only the master client moves items, but every client still counts them for the smash
            // tally below.
            if (PhotonNetwork.isMasterClient)
            {
                Vector3 random = UnityEngine.Random.insideUnitSphere;
                random.y = 0;

                random = random.normalized;
                Vector3 itemPos = transform.position + DropOffset * random + Vector3.up;

                pickupItem.Drop(itemPos, true);
            }
        }

        // Credits the local player with smashed boxes only when their car's view id is the killer;
        // OnDestroy passes -1 as the killer.
        if (CarScript.Player != null && killerId == CarScript.Player.photonView.viewID)
        {
            _battleResultsCollector.SmashBoxes(count);
        }
    }
}
