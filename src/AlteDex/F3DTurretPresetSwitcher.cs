/*
 * Lets the main player's vehicle switch its turret between the "Default" and "Sniper" presets with
 * the Fire2 button. Start injects dependencies, disables the component on other players' cars,
 * then applies Default. Each Fire2 press swaps to the other preset and changes the camera mode to
 * match. SetPreset finds the preset by name, assigns it to the turret, shows or hides the target
 * area, and leaves only the preset's controller enabled. If the lookup fails, nothing changes.
 */
using System.Collections.Generic;
using System.Linq;
using DesertWars;
using EVP;
using UnityDI;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

namespace AlteDex
{
    public class F3DTurretPresetSwitcher : MonoBehaviour
    {
        [SerializeField] private F3DTurret _turret;

        [SerializeField] private List<F3DTurretPreset> _presets;

        [SerializeField] private List<MonoBehaviour> _turretControllers;

        [SerializeField] private CarScript _carScript;

        [Dependency] private HUD _hud;

        [Dependency] private VehicleCameraController _vehicleCameraController;
        
        private string _currentPreset;

        private RectTransform _targetArea;

        private RectTransform TargetArea
        {
            get
            {
                // The target area is resolved on first use and cached; a null result is looked up
                // again on the next access.
                if (_targetArea == null)
                    _targetArea = ContainerHolder.Container.Resolve<RectTransform>("TargetArea");
                return _targetArea;
            }
           
        }

        private void Start()
        {
            // BuildUp fills the [Dependency] fields that Update and SetPreset rely on.
            ContainerHolder.Container.BuildUp(this);

            if (!_carScript.IsMainPlayer)
            {
                // A disabled component gets no Update calls, so only the main player's car
                // responds to Fire2.
                enabled = false;
                return;
            }
            
            DefaultPreset();
        }

        private void Update()
        {
            if (CrossPlatformInputManager.GetButtonDown("Fire2"))
            {
                // If _currentPreset holds any other value, for example because no "Default" preset
                // was found, the button does nothing.
                if (_currentPreset == "Default")
                {
                    SniperPreset();
                    // The camera mode is set here rather than in SetPreset, so the context-menu
                    // commands leave the camera as it is.
                    _vehicleCameraController.mode = VehicleCameraController.Mode.MouseOrbit;
                }
                else if(_currentPreset == "Sniper")
                {
                    DefaultPreset();
                    _vehicleCameraController.mode = VehicleCameraController.Mode.SmoothFollow;
                }
            }
        }

        public void SetPreset(string presetName)
        {
            // The first preset with a matching name wins. An unknown name leaves all state
            // unchanged.
            F3DTurretPreset turretPreset = _presets.FirstOrDefault(x => x.Name == presetName);
            if (turretPreset != null)
            {
                _turret._TurretPreset = turretPreset;
                if(TargetArea != null)
                    TargetArea.gameObject.SetActive(turretPreset.TargetAreaActive);

                // All listed controllers are turned off first, so the only one left on is the
                // preset's own.
                foreach (var turretController in _turretControllers)
                {
                    turretController.enabled = false;
                }
                turretPreset.TurretController.enabled = true;
                // This is recorded only after a successful switch, and Update reads it to choose
                // the next preset.
                _currentPreset = turretPreset.Name;
            }
        }

        [ContextMenu("Default")]
        public void DefaultPreset()
        {
            SetPreset("Default");
        }
        
        [ContextMenu("Sniper")]
        public void SniperPreset()
        {
            SetPreset("Sniper");
        }
    }
}
