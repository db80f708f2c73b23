/*
 * A PID controller. Update takes the current error and the elapsed time, and returns Kp times the
 * error, plus Ki times the running integral, plus Kd times the change since the last call divided
 * by dt.
 */
using System;
using UnityEngine;

namespace DesertWars
{
    [Serializable]
    public class SimplePID
    {
        public float Kp;
        public float Ki;
        public float Kd;

        private float lastError = 0f;
        private float P, I, D;

        public SimplePID()
        {
            Kp = 1;
            Ki = 0;
            Kd = 0.1f;
        }

        public SimplePID(float pFactor, float iFactor, float dFactor)
        {
            this.Kp = pFactor;
            this.Ki = iFactor;
            this.Kd = dFactor;
        }

        public void Reset()
        {
            lastError = 0;
        }

        public float Update(float error, float dt)
        {
            P = error;
            I += error * dt;
            // dt must be nonzero, since it is the divisor here.
            D = (error - lastError) / dt;
            lastError = error;

            return P * Kp + I * Ki + D * Kd;
        }
    }
}
