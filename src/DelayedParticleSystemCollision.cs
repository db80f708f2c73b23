/*
 * Keeps a particle system's collision module off for a set delay each time this object is enabled,
 * then turns it on from a coroutine; disabling turns it off again.
 */
using System.Collections;
using UnityEngine;

public class DelayedParticleSystemCollision : MonoBehaviour
{
    [SerializeField]
    private float _delay;

    private ParticleSystem _particleSystem;

    private void OnEnable()
    {
        if (_particleSystem == null)
        {
            _particleSystem = GetComponent<ParticleSystem>();
        }

        var collision = _particleSystem.collision;
        collision.enabled = false;

        StartCoroutine(EnableCollision());
    }

    private IEnumerator EnableCollision()
    {
        // WaitForSeconds uses scaled time, so a lower time scale lengthens the delay.
        yield return new WaitForSeconds(_delay);
        var collision = _particleSystem.collision;
        collision.enabled = true;
    }

    private void OnDisable()
    {
        var collision = _particleSystem.collision;
        collision.enabled = false;
    }
}
