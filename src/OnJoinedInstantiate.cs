/*
 * When the room is joined, spawns one networked copy of each listed prefab, by its name, on a flat
 * ring PositionOffset units around SpawnPosition, or around world up when no spawn point is set.
 */
using UnityEngine;

public class OnJoinedInstantiate : MonoBehaviour
{
    public Transform SpawnPosition;
    public GameObject[] PrefabsToInstantiate;
    public float PositionOffset = 2.0f;

    public void OnJoinedRoom()
    {
        if (PrefabsToInstantiate != null)
        {
            foreach (GameObject o in PrefabsToInstantiate)
            {
                Debug.Log("Instantiating: " + o.name);

                Vector3 spawnPos = Vector3.up;
                if (SpawnPosition != null)
                {
                    spawnPos = SpawnPosition.position;
                }

                // Flattened and normalized, so each copy lands exactly PositionOffset away in the
                // horizontal plane.
                Vector3 random = Random.insideUnitSphere;
                random.y = 0;
                random = random.normalized;

                Vector3 itemPos = spawnPos + this.PositionOffset * random;

                PhotonNetwork.Instantiate(o.name, itemPos, Quaternion.identity, 0);
            }
        }
    }
}
