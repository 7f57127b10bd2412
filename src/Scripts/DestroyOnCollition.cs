/*
 * Destroys any object whose 2D or 3D collider enters this object's trigger.
 */
using UnityEngine;

public class DestroyOnCollition : MonoBehaviour {
    void OnTriggerEnter2D(Collider2D collision)
    {
        Destroy(collision.gameObject);
    }

    void OnTriggerEnter(Collider other)
    {
        Destroy(other.gameObject);
    }
}
