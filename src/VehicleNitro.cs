/*
 * Pushes the Rigidbody forward in its own frame on a key. Impulse mode adds one velocity change
 * per press in Update, while Acceleration mode adds continuous acceleration in FixedUpdate for as
 * long as the key is held.
 */
using UnityEngine;

/// <summary>
/// Nitro boost for rigidbody vehicles.
/// </summary>
public class VehicleNitro : MonoBehaviour {

  public enum Mode { Acceleration, Impulse };
  public Mode mode = Mode.Acceleration;

  private Rigidbody m_rigidbody;
  public float value = 10.0f; // Nitro acceleration or impulse.
  public float maxVelocity = 50.0f;
  public KeyCode key = KeyCode.N;

  void OnEnable()
  {
    m_rigidbody = GetComponent<Rigidbody>();
  }

  void Update () {
    if(mode == Mode.Impulse)
      if (Input.GetKeyDown(key))
      {
        // The boost is skipped once speed reaches maxVelocity, but a single push can still carry
        // it past that value.
        if (m_rigidbody.velocity.magnitude < maxVelocity) m_rigidbody.AddRelativeForce(Vector3.forward * value, ForceMode.VelocityChange);
      }
  }

  void FixedUpdate ()
  {
    if (mode == Mode.Acceleration)
      if (Input.GetKey(key))
      {
        if (m_rigidbody.velocity.magnitude < maxVelocity) m_rigidbody.AddRelativeForce(Vector3.forward * value, ForceMode.Acceleration);
      }
  }

}
