/*
 * Drives one walker: it moves sideways each frame, grows and comes forward to z -1 while hovered
 * or selected, and on click waits a random delay before stopping to be scored. Scoring compares
 * its id, a celebrity index or -1 for ordinary people, with GameManager.currentTargetId, and a
 * correct pick asks the parent PeopleBehavior for a new target. The static
 * PeopleBehavior.aPersonIsSelected flag lets only one person be stopped at a time, and a celebrity
 * leaves PeopleBehavior.CurrentCelebrities when destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Person : MonoBehaviour
{
    [HideInInspector]
    public Direction direction;

    private SoundManager soundManager;
    [HideInInspector]
    public float speed = 1;

    /// <summary>
    /// -1 means ordinary person; PeopleBehavior sets a celebrity's list index before spawning.
    /// </summary>
    [HideInInspector]
    public int id = -1;

    private Vector3 defaultScale;

    private float defaultZPosition;

    private Vector3 zoomScale;

    bool isWalking = true;
    bool isOver = false;
    bool isSelected = false;

    public enum Direction
    {
        Left,
        Right
    }

    private PeopleBehavior peopleBehaviorReference;

    private AudioSource soundManagerAudioSource;

    // Start is called before the first frame update
    void Start()
    {
        defaultScale = transform.localScale;
        defaultZPosition = transform.position.z;
        // Zoom adds 1 to x and y; left walkers are mirrored to (-2, 2, 1), so their x is lowered
        // instead, giving (-3, 3, 1).
        zoomScale = new Vector3(transform.localScale.x + 1f, transform.localScale.y + 1, transform.localScale.z);
        if (direction == Direction.Left)
        {
            transform.localScale = new Vector3(-2, 2, 1);
            defaultScale = transform.localScale;
            zoomScale = new Vector3(transform.localScale.x - 1f, transform.localScale.y + 1, transform.localScale.z);
        }

        peopleBehaviorReference = GetComponentInParent<PeopleBehavior>();
        soundManager = GameObject.FindGameObjectWithTag("SoundManager").GetComponent<SoundManager>();
        soundManagerAudioSource = soundManager.GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        if (direction == Direction.Left && isWalking)
        {
            transform.Translate(Vector3.left * speed * Time.deltaTime);
        }
        else if (direction == Direction.Right && isWalking)
        {
            transform.Translate(Vector3.right * speed * Time.deltaTime);
        }

        Vector3 position = transform.position;

        if (isOver || isSelected)
        {
            // z -1 draws the person in front; otherwise the z and scale saved in Start are
            // restored.
            Vector3 selectedPosition = new Vector3(position.x, position.y, -1);
            transform.position = selectedPosition;
            transform.localScale = zoomScale;
        }
        else
        {
            Vector3 defaultPosition = new Vector3(position.x, position.y, defaultZPosition);
            transform.position = defaultPosition;
            transform.localScale = defaultScale;
        }
        
    }

   

    private void OnMouseDown()
    {
        StartCoroutine(SelectPerson());
    }

    private void OnMouseOver()
    {
        isOver = true;
    }

    private void OnMouseExit()
    {
        isOver = false;
    }

    private void GiveScore()
    {
        if(id == GameManager.currentTargetId)
        {
            GameManager.currentScore += 5;
            speed += 3f;
            soundManagerAudioSource.PlayOneShot(soundManager.correctPerson);
        }
        else
        {

            GameManager.currentScore -= 5;
            soundManagerAudioSource.PlayOneShot(soundManager.failure);
        }
        
    }

    IEnumerator SelectPerson()
    {
        if (!PeopleBehavior.aPersonIsSelected)
        {
            // Rechecks after the delay because another click may have taken the lock meanwhile.
            yield return new WaitForSeconds(Random.Range(2.2f, 3f));
            if (PeopleBehavior.aPersonIsSelected)
            {
                yield break;
            }
            isWalking = false;
            isSelected = true;
            PeopleBehavior.aPersonIsSelected = true;

            // Read by OnHandCollision, which awards a bonus only when this matches the target.
            GameManager.selectedTargetId = id;
            GiveScore();
            yield return new WaitForSeconds(2f);

            // A new target is chosen only after the 2-second pause, and only for a correct pick.
            if (GameManager.currentTargetId == id)
            {
                peopleBehaviorReference.SelectRandomTarget();
            }

            isWalking = true;
            isSelected = false;
            PeopleBehavior.aPersonIsSelected = false;
        }
    }

    private void OnDestroy()
    {
        // Only celebrities were added to CurrentCelebrities; the entry is found by matching id.
        if(id != -1)
        {
            int index = PeopleBehavior.CurrentCelebrities.FindIndex(x => x.id == id);
            PeopleBehavior.CurrentCelebrities.RemoveAt(index);
            Debug.Log("Removed! " + "Current Celebrities: " + PeopleBehavior.CurrentCelebrities.Count);

        }
        
    }


}
