/*
 * Holds a vehicle's forward and reverse speed caps, taken from a car upgrade definition, and
 * reports them adjusted while either ability flag is set. The constructor injects the ability
 * settings so the getters can read them, and until SetUpgradeDef runs the stored caps are zero.
 */
using DesertWars;
using LordaraLib.SharedLogic.Modules;
using UnityDI;

namespace EVP
{
    public class VehicleSpeed
    {
        [Dependency] private CarsAbilitiesSettings _abilitiesSettings;
        
        private float _maxSpeedForward;
        private float _maxSpeedReverse;

        public VehicleSpeed()
        {
            ContainerHolder.Container.BuildUp(this);
        }
            
        public bool BommBoxApplied { get; set; }

        public bool BmwSpeedBoostApplied { get; set; }

        public void SetUpgradeDef(CarUpgradeDef carUpgradeDef)
        {
            _maxSpeedForward = carUpgradeDef.MaxSpeedForward;
            _maxSpeedReverse = carUpgradeDef.MaxSpeedReverse;
        }
        
        public float MaxSpeedForward
        {
            get
            {
                // BommBox is checked first, so it overrides the boost and replaces the cap with
                // one fixed setting.
                if (BommBoxApplied)
                {
                    return _abilitiesSettings.BommBoxMaxSpeed;
                }

                if (BmwSpeedBoostApplied)
                {
                    // For example, a stored 20 with a factor of 1.5 yields 30.
                    return _maxSpeedForward * _abilitiesSettings.SedanChangeSpeedOnStartKoeff;
                }
                
                return _maxSpeedForward;
            }
        }
        
        public float MaxSpeedReverse
        {
            get
            {
                if (BommBoxApplied)
                {
                    return _abilitiesSettings.BommBoxMaxSpeed;
                }
                
                return _maxSpeedReverse;
            }
        }
    }
}
