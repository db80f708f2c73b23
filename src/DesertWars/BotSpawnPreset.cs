/*
 * Describes a named bot spawn layout edited in the Unity inspector: a list of spawn points, each a
 * Transform with a starting health fraction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DesertWars {
    [Serializable]
    public class BotSpawnPreset  {

        public string name;
        public List<PositionAndHealth> spawnPoints;

        private string _verticalName;
        private string _horizontalName;
        /// <summary>
        /// Caches the name plus one " | " per spawn point; for example, "North" with 2 points gives
        /// "North |  | ". The cache is rebuilt only while the result is empty, so later changes to
        /// the list do not show.
        /// </summary>
        public string verticalName{
            get{
                if (string.IsNullOrEmpty(_verticalName)){
                    _verticalName = name;
                    for(int i =0; i<spawnPoints.Count; i++) {
                        _verticalName += " | ";
                    }
                }
                return _verticalName;
            }
        }
        /// <summary>
        /// Works like verticalName but adds " -- " per point; for example, "North" with 3 points
        /// gives "North --  --  -- ".
        /// </summary>
        public string horizontalName{
            get{
                if (string.IsNullOrEmpty(_horizontalName)){
                    _horizontalName = name;
                    for(int i =0; i<spawnPoints.Count; i++) {
                        _horizontalName += " -- ";
                    }
                }
                return _horizontalName;
            }
        }

        [Serializable]
        public class PositionAndHealth {
            public Transform point;
            /// <summary>
            /// Health is a fraction from 0 to 1, shown as a slider in the inspector, and defaults
            /// to full.
            /// </summary>
            [Range(0, 1)]
            public float health = 1f;
        }
        
    }
}
