/*
 * Holds one named set of turret settings, which a switcher applies to the turret after finding it
 * by Name.
 */
using System;
using UnityEngine;

namespace AlteDex
{
    [Serializable]
    public class F3DTurretPreset
    {
        public string Name = "Default";
        public float HeadingTrackingSpeed = 2f;
        public float ElevationTrackingSpeed = 2f;
        public Vector2 HeadingLimit = new Vector2(-20f, 20f);
        public Vector2 ElevationLimit = new Vector2(-10f, 10f);
        public bool TargetAreaActive = true;
        public bool smoothControlling = false;
        /// <summary>
        /// Enabled by the switcher when this preset becomes active, after every controller in its
        /// list has been disabled.
        /// </summary>
        public MonoBehaviour TurretController;
    }
}
