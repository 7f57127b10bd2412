/*
 * When a Hand-tagged collider enters, adds 1 to 5 points if the selected person is the target.
 */
using UnityEngine;

public class OnHandCollision : MonoBehaviour {
    void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "Hand")
        {
            if (GameManager.selectedTargetId == GameManager.currentTargetId)
            {
                GameManager.currentScore += (int)Random.Range(1f, 5f);
            }
        }
    }
}
