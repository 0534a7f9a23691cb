/*
 * Streams ground patches end to end in front of the player and tracks progress through a fixed
 * list of checkpoint distances. These distances are in unscaled units, and GetFectoredDistance
 * turns them into world z. Each frame, patchUpdate first handles a passed checkpoint: it saves
 * progress, grants achievements, raises Diffculty (which ObstacleManager reads) and moves the
 * checkpoint marker. Then, once the player is 20 units past the last patch start, it places
 * another patch. Near a zone's end it places the start patch as a separator and advances
 * CurrentPart. reInit, raised by the controller, rebuilds state for the chosen starting
 * checkpoint.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PatchGenerator : MonoBehaviour
{
    public PatchPrefabs[] patchPrefabList = new PatchPrefabs[10];
    public List<GameObject> startPatchPrefabList;
    private int CurrentPart;
   


    public Texture2D[] Zone1TextureList;
    public Texture2D[] Zone2TextureList;

    private Controller controller;
    private PlayerController playerController;
    private ScoreManagers scoreManager;
    /// <summary>
    /// World z of the most recently placed patch; the next patch goes at this value plus
    /// lastPatchLenght.
    /// </summary>
    private float lastPatchZ;
    private float lastPatchLenght;
    private float patchHeight;
    private Transform playerTransform;
    private Transform CheckPoint;
    private Transform winGate;
    private GameObject startPatch;
    private PatchManager patchManager;
    private MusicManager musicManager;
    public StartMenu startMenu;
    private float patchCount;
    /// <summary>
    /// Checkpoint distances in unscaled units, ascending; zoneEndIndex picks the entries at indices
    /// 0, 4, 8 and 12 as zone boundaries.
    /// </summary>
    public int[] CheckPointsPositionList;
    public int[] zoneEndIndex;
    /// <summary>
    /// Index of the next checkpoint to be reached.
    /// </summary>
    private int CpPassedCount;
    /// <summary>
    /// Raised by one per checkpoint passed; ObstacleManager uses it as the bucket bound when
    /// picking patterns.
    /// </summary>
    public int Diffculty;
    private GameObject go;
    /// <summary>
    /// Alternates between 0 and 1, so consecutive patches come from different pooled copies and the
    /// patch under the player is not moved when the same prefab is picked twice in a row.
    /// </summary>
    private int FreePatchIndex;
    private int storedlastCp = 1;

    private int ZoneMark = 999;

    // Start is called before the first frame update
    void Start()
    {
        init();
        // The pool must exist before reInit, which resets it and draws patches from it.
        patchManager = new PatchManager(patchPrefabList,transform);
        startPatch = Instantiate(startPatchPrefabList[0], new Vector3(0, 0, -500), Quaternion.identity);
        startPatch.transform.parent = transform;
    }

    void init()
    {
        playerTransform = GameObject.Find("Player").transform;
        controller = GameObject.Find("Controller").GetComponent<Controller>();
        scoreManager = GameObject.Find("Controller").GetComponent<ScoreManagers>();
        musicManager = GameObject.Find("MusicManager").GetComponent<MusicManager>();
        playerController = playerTransform.GetComponent<PlayerController>();
        lastPatchZ = playerTransform.position.z;
        CheckPoint = transform.Find("CheckPoint");
        winGate = transform.Find("WinGate");
        CheckPointsPositionList = new int[] { 0, 99, 299, 599, 999, 1098, 1298, 1598, 1999, 2099, 2299, 2599, 2999};

        zoneEndIndex = new int[] { 0,4,8,12 };
    }

    void reInit()
    {
        lastPatchZ = playerController.PlayerStartPos.z+200 ;
        patchManager.reset();

        lastPatchLenght = 0;
        
        // Example: starting checkpoint 299 with DistanceFactor 2 gives 299 / (200 / 2) = 2.99,
        // rounded up to 3.
        patchCount = Mathf.Ceil(Mathf.Ceil(CheckPointsPositionList[controller.startingCpindex] * 1.0f / (200f  / controller.DistanceFactor)));
        Diffculty = controller.startingCpindex;
        startPatch.transform.setPosZ(-50);
        CurrentPart = controller.startingZone;
        print("CurrentPart" + CurrentPart);
        CpPassedCount = controller.startingCpindex;
        // The marker goes to the checkpoint after the starting one, since the starting one is
        // already behind the player.
        setCheckpoint(CheckPointsPositionList[CpPassedCount + 1]);
        generateStartPatches();
    }

    void OnEnable()
    {
        Controller._reInit += reInit;
    }

    void OnDisable()
    {
        Controller._reInit -= reInit;
    }

    public int currentPart
    {
        get
        {
            return CurrentPart;
        }
    }

    /// <summary>
    /// A zone boundary distance hides the marker at z -50 instead of moving it there; the last
    /// boundary also moves the win gate to that distance.
    /// </summary>
    public void setCheckpoint(int newPos)
    {
        bool ignorLastCheckPoint = false;
        for (int i = 0; i < zoneEndIndex.Length; i++)
        {
            if (newPos == CheckPointsPositionList[zoneEndIndex[i]])
            {
                ignorLastCheckPoint = true;
            }
        }
        if (!ignorLastCheckPoint)
        {
            Vector3 tempPos = CheckPoint.position;
            tempPos.z = GetFectoredDistance(newPos);
            CheckPoint.position = tempPos;
        }
        else
        {
            Vector3 tempPos = CheckPoint.position;
            tempPos.z = -50;
            CheckPoint.position = tempPos;
            if (newPos == CheckPointsPositionList[zoneEndIndex[zoneEndIndex.Length-1]])
            {
                Vector3 winPos = winGate.position;
                winPos.z = GetFectoredDistance(newPos);
                winGate.position = winPos;
            }
        }
        
        
    }

    /// <summary>
    /// Runs as a coroutine started after CpPassedCount has advanced. In zone 0 it swaps the texture
    /// on the first pooled patch's Object004 mesh; because it uses sharedMaterial, every renderer
    /// using that material changes.
    /// </summary>
    public IEnumerator setCheckpointDelayed(object newPosO)
    {
        if (CurrentPart == 0 && CpPassedCount<= Zone1TextureList.Length)
        {
            patchManager.patchList[0][0][0].transform.Find("Object004").GetComponent<MeshRenderer>().sharedMaterial.mainTexture = Zone1TextureList[CpPassedCount-1];
        }
        int newPos = (int)newPosO;
        scoreManager.displayScores = newPos;
        
        // If the marker is still at the previous checkpoint it needs moving; a visible marker (z
        // above 0) first plays the player's checkpoint animation and waits two seconds.
        if (Mathf.Ceil(CheckPoint.position.z) != GetFectoredDistance(CheckPointsPositionList[CpPassedCount]))
        {
            if (CheckPoint.position.z > 0) {
                playerController.playCheckPointAnim();
                yield return new WaitForSeconds(2);
            }
            setCheckpoint(newPos);
        }
        
    }

    /// <summary>
    /// Example: distance 99 with DistanceFactor 2 and start z 0 gives world z 198; the cast
    /// truncates toward zero.
    /// </summary>
    int GetFectoredDistance(int newPos)
    {
        return (int) (((newPos) * controller.DistanceFactor) + playerController.PlayerStartPos.z);
    }

    // Update is called once per frame
    void Update()
    {
        patchUpdate();
    }

    void patchUpdate()
    {
        
        
        if (controller.gamePaused)
            return;
        // Passing the world z of the next checkpoint triggers this block once, since CpPassedCount
        // advances at its end.
        if (playerTransform.position.z >= GetFectoredDistance(CheckPointsPositionList[CpPassedCount]) && CpPassedCount < CheckPointsPositionList.Length)
        {
            //PlayerPrefs

            if (PlayerPrefs.HasKey("CpPassed"))
            {
                storedlastCp = PlayerPrefs.GetInt("CpPassed");
                // PlayerPrefs "CpPassed" keeps the highest checkpoint index reached. An
                // achievement is granted only when that record is beaten, and Enum.Parse needs an
                // AchList member named CheckPoint_ followed by the index.
                if (CpPassedCount > storedlastCp)
                {
                    PlayerPrefs.SetInt("CpPassed", CpPassedCount);
                    
                    //Achivements
                    
                    AchList ach = (AchList) Enum.Parse(typeof(AchList), "CheckPoint_" + CpPassedCount);
                    AchScript.achievementDone(ach);

                }

            }
            else
            {
                PlayerPrefs.SetInt("CpPassed", CpPassedCount);
            }
            // The restart checkpoint is saved only when the game is unlocked or this is the zone 2
            // entry checkpoint, and it is never moved back behind the current starting index.
            if(controller.GameUnlocked || CpPassedCount == startMenu.Zone2Index)
            {
                Debug.Log(CpPassedCount + ">=" + controller.startingCpindex);


                if (CpPassedCount >= controller.startingCpindex)
                {
                    PlayerPrefs.SetInt("StoredSelectedCP", CpPassedCount);
                    controller.startingCp = CheckPointsPositionList[CpPassedCount];
                    controller.startingCpindex = CpPassedCount;
                }
            }
            PlayerPrefs.Save();
            CpPassedCount++;
            Diffculty++;
            if (CpPassedCount<CheckPointsPositionList.Length) {
                
                // The string form of StartCoroutine passes one boxed argument, which
                // setCheckpointDelayed unboxes.
                StartCoroutine("setCheckpointDelayed", (CheckPointsPositionList[CpPassedCount]));
                
            }
            else
            {
                // After the last checkpoint the run is won, and the index is set to the
                // second-to-last entry.
                scoreManager.win();
                CpPassedCount = CheckPointsPositionList.Length - 2;

                if (controller.GameUnlocked && CpPassedCount > storedlastCp)
                {
                    PlayerPrefs.SetInt("StoredSelectedCP", CpPassedCount);
                    controller.startingCp = CheckPointsPositionList[CpPassedCount];
                    controller.startingCpindex = CpPassedCount;
                }
            }
            
        }


        // Example: with lastPatchZ 100 and a 60-long last patch, once the player passes 120 the
        // next patch is placed at 160.
        if (playerTransform.position.z - 20 > lastPatchZ)
        {
            // Within 200 units of the current zone's end (its distance times DistanceFactor,
            // without the start offset) and before the last part, the start patch is placed and
            // the zone advances, so the next check uses the following zone's end.
            if (playerTransform.position.z + 200>= (CheckPointsPositionList[zoneEndIndex[CurrentPart+1]] * controller.DistanceFactor) && CurrentPart != 2)
            {
                print("Run Only Once ");
                
                go = placeNewPatch(startPatch);
                ZoneChanged(0);
                scoreManager.ChangeZoned();
            }
            else
            {
                // A random prefab from the current part, with the copy chosen by FreePatchIndex.
                go = placeNewPatch(patchManager.patchList[CurrentPart][UnityEngine.Random.Range(0, patchManager.patchList[CurrentPart].Length)][FreePatchIndex]);
                FreePatchIndex +=1;

                if (FreePatchIndex == 2)
                {
                    FreePatchIndex = 0;
                }

            }
        }
    }

    /// <summary>
    /// Places the first patch 10 units behind the player: the start patch when the starting
    /// checkpoint index is a zone boundary, otherwise a random patch of the current part.
    /// </summary>
    void generateStartPatches()
    {
        GameObject obj = startPatch;
        bool ignorLastCheckPoint = false;
        for (int i = 0; i < zoneEndIndex.Length; i++)
        {
            if (CpPassedCount==zoneEndIndex[i])
            {
                ignorLastCheckPoint = true;
                break;
            }
        }

        if (!ignorLastCheckPoint)
        {
            obj = patchManager.patchList[CurrentPart][UnityEngine.Random.Range(0, patchManager.patchList[CurrentPart].Length)][FreePatchIndex];
            FreePatchIndex += 1;

            if (FreePatchIndex == 2)
            {
                FreePatchIndex = 0;
            }
        } else {
            obj = placeNewPatch(obj);
        }
        obj.transform.parent = transform;
        obj.transform.position = new Vector3(-1.5f, 0, playerTransform.position.z - 10);
        obj.transform.localEulerAngles = new Vector3(0, 0, 0);
        lastPatchLenght = getPatchProperties(obj).lenght;
        lastPatchZ = obj.transform.position.z;

        obj.SetActive(true);
        patchCount++;
        
        
    }

    /// <summary>
    /// Moves the patch to lastPatchZ + lastPatchLenght, records that z as lastPatchZ and takes the
    /// new length from the patch's PatchProperties, so patches abut end to end.
    /// </summary>
    GameObject placeNewPatch(GameObject go)
    {
        patchCount++;
         
        go.SetActive(true);
        if (go.GetComponent<PatchReset>() != null)
        {
            go.GetComponent<PatchReset>().reset();
        }
        
        go.transform.parent = transform;
        

        go.transform.position = new Vector3(-1.5f, patchHeight, lastPatchZ = lastPatchZ + lastPatchLenght);
        go.transform.localEulerAngles = new Vector3(0, 0, 0);
        lastPatchLenght = getPatchProperties(go).lenght;
        return go;
    }

    void clearWorld()
    {
    }

    PatchProperties getPatchProperties(GameObject patch)
    {
        return patch.GetComponent<PatchProperties>();
    }

    


    /// <summary>
    /// Advances CurrentPart by one, up to 3, and stores it as the controller's starting zone so a
    /// restart begins there.
    /// </summary>
    public void ZoneChanged(int zone)
    {
        print(zoneEndIndex.Length+" < "+CurrentPart);
        if (CurrentPart < zoneEndIndex.Length-1)
        {
            CurrentPart++;
            print (" new CurrentPart " + CurrentPart);
            controller.startingZone = CurrentPart;
        }
    }
}
