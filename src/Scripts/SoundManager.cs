/*
 * Holds audio clips; persons play correctPerson and failure when selected.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    [SerializeField]
    public AudioClip correctPerson;

    [SerializeField]
    public AudioClip failure;

    [SerializeField]
    public AudioClip mumble;
}
