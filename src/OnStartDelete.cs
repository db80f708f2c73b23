/*
 * Destroys its own GameObject on the first frame it starts.
 */
using UnityEngine;


public class OnStartDelete : MonoBehaviour
{
    void Start()
    {
        Destroy(this.gameObject);
    }
}
