/*
 * Named entry with a 0–100 weight for weighted random picks.
 */
using UnityEngine;

[System.Serializable]
public class RateTable
{
    [SerializeField]
    public string name;

    [Range(0f, 100f)]
    [SerializeField]
    public float rate;
}
