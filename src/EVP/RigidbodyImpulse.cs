/*
 * Adds an instant velocity change along a world direction to the attached Rigidbody on each press
 * of the key.
 */
using UnityEngine;

namespace EVP
{

  [RequireComponent(typeof(Rigidbody))]
  public class RigidbodyImpulse : MonoBehaviour
  {
    private Rigidbody m_rigidbody;
    public float velocity = 6.0f;
    public Vector3 direction = Vector3.up;
    public KeyCode key = KeyCode.E;

    void OnEnable()
    {
      m_rigidbody = GetComponent<Rigidbody>();
    }

    void Update()
    {
      if (Input.GetKeyDown(key))
      {
        // VelocityChange ignores mass, and normalizing means only velocity sets the speed added.
        m_rigidbody.AddForce(direction.normalized * velocity, ForceMode.VelocityChange);
      }
    }
  }

}
