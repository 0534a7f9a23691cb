/*
 * Serializable wrapper around a prefab array, so an array of these can be edited in the inspector
 * as a jagged array, with an indexer and Length.
 */
using System;
using UnityEngine;

[Serializable]
public class PatchPrefabs
{
    public GameObject[] patchPrefab= new GameObject[0];

    public GameObject this [int index]
    {
        get
        {
            return patchPrefab[index];
        }
        set
        {
            patchPrefab[index] = value;
        }
    }

    public int Length
    {
        get
        {
            return patchPrefab.Length;
        }
    }
}
