/*
 * Inspector entry pairing a person prefab with its reference sprite.
 */
using UnityEngine;

[System.Serializable]
public class PeopleTable : RateTable
{
    [SerializeField]
    public Person person;

    [SerializeField]
    public Sprite referenceImage;
}
