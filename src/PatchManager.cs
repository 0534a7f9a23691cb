/*
 * Pools two inactive instances of every patch prefab, parented under the given transform, parked
 * at z -500 and indexed as patchList[part][prefab][copy]. reset parks and deactivates all of them
 * again, so the generator can restart placement on an empty track.
 */
using System;
using UnityEngine;

public class PatchManager 
{
    public GameObject[][][] patchList;
    private PatchPrefabs[] patchPrefabList;

    public PatchManager(PatchPrefabs[] p, Transform patchParent)
    {
        patchPrefabList = p;
        
        patchList = new GameObject[patchPrefabList.Length][][];

        for (int i = 0; i < patchPrefabList.Length; i++)
        {
            patchList[i] = new GameObject[patchPrefabList[i].Length][]; 
            for (int j = 0; j < patchPrefabList[i].Length; j++)
            {
                // Two copies per prefab let back-to-back placements of the same prefab use
                // different instances.
                patchList[i][j] = new GameObject[2];
                patchList[i][j][0]=UnityEngine.Object.Instantiate(patchPrefabList[i][j], new Vector3(0, 0, -500), Quaternion.identity);
                patchList[i][j][1] = UnityEngine.Object.Instantiate(patchPrefabList[i][j], new Vector3(0, 0, -500), Quaternion.identity);

                patchList[i][j][0].transform.parent = patchParent;
                patchList[i][j][1].transform.parent = patchParent;

                patchList[i][j][0].SetActive(false);
                patchList[i][j][1].SetActive(false);
            }
        }
    }

    public void reset()
    {
        for (int i = 0; i < patchPrefabList.Length; i++)
        {
            for (int j = 0; j < patchPrefabList[i].Length; j++)
            {
                patchList[i][j][0].transform.position = new Vector3(0, 0, -500);
                patchList[i][j][1].transform.position = new Vector3(0, 0, -500);
                patchList[i][j][0].SetActive(false);
                patchList[i][j][1].SetActive(false);
            }
        }
    }
}
