/*
 * Timed bomb that pulses red while counting down, then plays an impact effect, may damage the
 * local player, and destroys itself. StartCountDown must be called to record the owner's team and
 * id and start the timer. Without that call, no countdown runs.
 */
using System.Collections;
using System.Linq;
using TestPlugins.DesertWars.Protobuff;
using UnityEngine;

namespace DesertWars
{
    public class DestroyerBomb : MonoBehaviour
    {
        private Team _ownerTeam;
        private int _ownerId;
        
        
        public Renderer rend;

        public float CountDownTime = 2f;       
        public float ExplosionRadius = 20f;
        public float Damage = 200f;

        private float time = 0f;

        public void StartCountDown(CarScript owner)
        {
            _ownerTeam = owner.Team;
            _ownerId = owner.ViewId;
            StartCoroutine(CountDown());
        }


        private IEnumerator CountDown()
        {
            yield return new WaitForSeconds(CountDownTime);
            // The first non-null car only supplies a weapon controller for the impact effect at
            // the bomb's position. If there is no such car, no effect plays.
            var car = CarScript.PlayersList.FirstOrDefault(c => c != null);

            if (car != null)
            {
                car.WeaponController.SeekerImpact(transform.position);
            }

            // Only the local player is checked, and only when the bomb's owner is on another team
            // and the player is strictly inside ExplosionRadius.
            if (CarScript.Player && _ownerTeam != CarScript.PlayerTeam &&
                Vector3.Distance(transform.position, CarScript.Player.transform.position) < ExplosionRadius)
            {
                CarScript.Player.damageable.RemoteApplyDamage(_ownerId, CarScript.Player.ViewId, Damage);
            }

            Destroy(gameObject);
        }


        private void Update()
        {
            // PingPong(time, 1) rises from 0 to 1 and back over 2 units of time. Scaling by 3
            // makes one full pulse last about 0.67 seconds.
            time += Time.deltaTime * 3f;
            float emission = Mathf.PingPong(time, 1f);
            Color color = Color.red * Mathf.LinearToGammaSpace(emission);
          
            // The renderer's own copy of the material, so only this bomb pulses.
            rend.material.SetColor("_EmissionColor", color);
            
        }
    }
}
