/*
 * Each second, swaps a renderer between ally and enemy materials by comparing the local Photon
 * player's team with the configured team.
 */
using System.Collections;
using TestPlugins.DesertWars.Protobuff;
using UnityEngine;

namespace DesertWars
{
    public class SwitchMaterial : MonoBehaviour
    {
        [SerializeField] private Team  _team;
        [SerializeField] private Material _allyMaterial;
        [SerializeField] private Material _enemyMaterial;
        [SerializeField] private Renderer _renderer;

        private bool _cloned;
        
        private IEnumerator Start()
        {
            // Private clones let OnDestroy destroy these without touching the shared assets.
            _allyMaterial = Instantiate(_allyMaterial);
            _enemyMaterial = Instantiate(_enemyMaterial);
            _cloned = true;
            while (true)
            {
                // A change to the local player's team shows within about one second.
                yield return new WaitForSeconds(1);
                _renderer.material = PhotonNetwork.player.GetTeam() != _team ? _enemyMaterial : _allyMaterial;
            }
        }

        private void OnDestroy()
        {
            // Only the clones made in Start are this tank's; the assets are shared.
            if (!_cloned) return;
            Destroy(_allyMaterial);
            Destroy(_enemyMaterial);
        }
    }
}
