/*
 * Streams obstacle groups ahead of the player on the z axis by copying the layout of a randomly
 * chosen pattern object onto pooled obstacle instances. Patterns are grouped by difficulty for the
 * current zone. The highest group that can be picked comes from the patch generator's difficulty
 * counter. reInit is raised by the controller: it clears the group lists, rewinds the pools and
 * places four groups. After that, Update retires the oldest group once the player is past it and
 * places a new one, so four stay queued. A coroutine fills the pools one prefab per frame, so they
 * are complete only some frames after Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Script Handles to place Obstacles
// This class uses object pooling, and co-routine to place obstacles in advance

public class ObstacleManager : MonoBehaviour
{
    /// <summary>
    /// Running value that shrinks by deltaTime times decrementSpeed on each placed group; while it
    /// stays positive, its rounded value is copied into internalPading.
    /// </summary>
    private float PadingDecrement;

    public List<GameObject> patternsPrefabsZone1;
    public List<GameObject> patternsPrefabsZone2;
    public List<GameObject> patternsPrefabsZone3;

    public List<GameObject> obstaclesPrefabs;
    public GameObject UnifiedNumber;

    /// <summary>
    /// Gap in world units added after each group's length when advancing nextGroupZ.
    /// </summary>
    public float pading = 10f;
    public float internalPading = 5f;
    public float decrementSpeed=4.0f;
    /// <summary>
    /// Pattern lists indexed by zone number, read by changeZone and reInit.
    /// </summary>
    private List<GameObject>[] petternsList;

    private Transform[] NumberSpool;
    private int spoolFirstItemIndex;
    private int spoolSize = 20;
    private int spoolSizeOther = 20;
    private Transform[] deathBlockRightSpool;
    private int deathBlockRightSpoolIndex;
    private Transform[] deathBlockLeftSpool;
    private int deathBlockLeftSpoolIndex;
    private Transform[] snakeRightSpool;
    private int snakeRightSpoolIndex;
    private Transform[] snakeLeftSpool;
    private int snakeLeftSpoolIndex;
    /// <summary>
    /// World z where the next group starts; advanced by the group's length plus pading after each
    /// placement.
    /// </summary>
    private float nextGroupZ = 100;
    /// <summary>
    /// One pool per entry of obstaclesPrefabs, at the same index, each holding spoolSize instances;
    /// spoolIntexList holds the next instance to hand out from each pool.
    /// </summary>
    private List<Transform>[] obstaclesSpools;
    private int[] spoolIntexList;
    /// <summary>
    /// The newest group is at the front of both lists, and the two lists are added to and removed
    /// from together so their entries stay paired.
    /// </summary>
    private LinkedList<Transform> ObsGroupList;
    private LinkedList<float> ObsGroupEndPointList;
    private Transform playerTransform;
    private float currentGroupEndZ=0.0f;
    private DifficultyAI difficultyAI;
    private Controller controller;
    private CameraFollow cameraFollow;
    private PatchGenerator patchGenerator;
    /// <summary>
    /// Patterns of the current zone split by difficulty; bucket i holds the patterns whose
    /// difficulty is the i-th smallest value in levels.
    /// </summary>
    private List<GameObject>[] patternsGroups;
    /// <summary>
    /// Sorted distinct difficulties, rebuilt by getNumberOfDificulties and read by groupPatterns to
    /// find each pattern's bucket.
    /// </summary>
    private List<int> levels;
    private float ObsCount;
    private bool camTog = false;
    
    void OnEnable()
    {
        ScoreManagers.ChangeZone += changeZone;
        Controller._reInit += reInit;
    }

    void OnDisable()
    {
        ScoreManagers.ChangeZone -= changeZone;
        Controller._reInit -= reInit;
    }

    // Use this for initialization
    void Start()
    {
        init();
    }

    void init()
    {
        PadingDecrement = internalPading;

        ObsGroupList = new LinkedList<Transform>();
        ObsGroupEndPointList = new LinkedList<float>();
        playerTransform = GameObject.Find("Player").transform;
        difficultyAI = GameObject.Find("Player").GetComponent<DifficultyAI>();
        controller = GameObject.Find("Controller").GetComponent<Controller>();
        cameraFollow = GameObject.Find("CamPointGroup").GetComponent<CameraFollow>();
        patchGenerator = GameObject.Find("PatchesGroup").GetComponent<PatchGenerator>();
        NumberSpool = new Transform[spoolSize];
        deathBlockRightSpool = new Transform[spoolSizeOther];
        deathBlockLeftSpool = new Transform[spoolSizeOther];
        snakeRightSpool = new Transform[spoolSizeOther];
        snakeLeftSpool = new Transform[spoolSizeOther];

        // Bucketing runs before petternsList is filled, so it reads the zone 1 list directly.
        groupPatterns(patternsPrefabsZone1);

        obstaclesSpools = new List<Transform>[obstaclesPrefabs.Count];
        spoolIntexList = new int[obstaclesPrefabs.Count];
        // Runs across several frames, so reInit needs every pool to hold spoolSize entries before
        // it rewinds them.
        StartCoroutine(initiatObs());
        petternsList = new List<GameObject>[3];
        petternsList[0] = patternsPrefabsZone1;
        petternsList[1] = patternsPrefabsZone2;
        petternsList[2] = patternsPrefabsZone3;
    }

    /// <summary>
    /// Creates spoolSize inactive instances of each obstacle prefab far from the track, yielding
    /// after each prefab to spread the instantiation cost over frames.
    /// </summary>
    IEnumerator initiatObs()
    {
        for (int i = 0; i < obstaclesPrefabs.Count; i++)
        {
            spoolIntexList[i] = 0;
            obstaclesSpools[i] = new List<Transform>();
            for (int j = 0; j < spoolSize; j++)
            {
                Transform tempObs = (Instantiate(obstaclesPrefabs[i], new Vector3(0, 500, 0), Quaternion.identity) as GameObject).transform;
                tempObs.parent = transform;
                tempObs.setPosZ(5000);
                tempObs.gameObject.SetActive(false);
                obstaclesSpools[i].Add(tempObs);
            }
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Restarts placement from the controller's chosen start: the starting zone's patterns, a first
    /// group 100 units past the start point, rewound pools and four placed groups.
    /// </summary>
    void reInit()
    {
        ObsGroupEndPointList = new LinkedList<float>();
        ObsGroupList = new LinkedList<Transform>();

        groupPatterns(petternsList[controller.startingZone]);

        nextGroupZ = 100 + controller.getStartPoint();
        currentGroupEndZ = 0.0f;

        for (int i = 0; i < obstaclesPrefabs.Count; i++)
        {
            spoolIntexList[i] = 0;
            for (int j = 0; j < spoolSize; j++)
            {
                // Parking every pooled instance behind the player (z -500) hides leftovers from
                // the previous run without deactivating them.
                obstaclesSpools[i][j].setPosZ(-500);
            }
        }
        spoolFirstItemIndex = 0;

        for (int i = 0; i < 4; i++)
        {
            placeNextGroup();
        }
    }

    /// <summary>
    /// Example: difficulties 3, 1, 3, 2 give levels [1, 2, 3] and three buckets; bucket 0 holds the
    /// difficulty-1 pattern and bucket 2 the two difficulty-3 ones.
    /// </summary>
    void groupPatterns(List<GameObject> list)
    {
        // getNumberOfDificulties must run first because it rebuilds levels, which the IndexOf
        // below depends on.
        patternsGroups = new List<GameObject>[getNumberOfDificulties(list)];
        for (int i = 0; i < patternsGroups.Length; i++)
        {
            patternsGroups[i] = new List<GameObject>();
        }
        foreach(GameObject t in list)
        {
            patternsGroups[levels.IndexOf(getDifficulty(t))].Add(t);
        }
    }

    /// <summary>
    /// Collects each distinct difficulty once, sorts them ascending and returns their count; a
    /// pattern without ObstacleGroupProperties counts as difficulty 5.
    /// </summary>
    int getNumberOfDificulties(List<GameObject> list)
    {
        int ret = 0;
        levels = new List<int>();
        for(int i=0;i<list.Count;i++)
        {
            if(levels.Count==0)
            {
                levels.Add(getDifficulty(list[i]));
            }
            else if(!levels.Contains(getDifficulty(list[i])))
            {
                levels.Add(getDifficulty(list[i]));
            }
        }
        levels.Sort();

        return levels.Count;
    }

    /// <summary>
    /// Chooses a pattern for a group starting at pos: a bucket index uniform in [0, d), where d is
    /// the generator's difficulty clamped to the bucket count, then a random pattern within that
    /// bucket.
    /// </summary>
    GameObject getNextPatterns(float pos)
    {
        GameObject retObj;
        int d = patchGenerator.Diffculty;
        // Example: Diffculty 2 with five buckets allows buckets 0 and 1 only; Diffculty 9 with
        // three buckets allows all three.
        if (d > patternsGroups.Length)
            d = patternsGroups.Length;
        int diffIndex = Random.Range(0, d);

        int l = patternsGroups[diffIndex].Count;
        List<int> forbiddenPattern = new List<int>();
        // When the camera is not up, only patterns whose name lacks "M" are candidates;
        // forbiddenPattern holds the indices of those allowed patterns.
        if (!cameraIsUpArea(pos))
        {
            for (int i = 0; i < l; i++)
            {
                if (!patternsGroups[diffIndex][i].name.Contains("M"))
                {
                    forbiddenPattern.Add(i);
                }
            }
            retObj = patternsGroups[diffIndex][(forbiddenPattern[Random.Range(0, forbiddenPattern.Count)])];
            if (retObj.transform.name.Contains("M"))
                Debug.LogError("Selected" + retObj.transform.name);
        }
        else
        {
            retObj = patternsGroups[diffIndex][Random.Range(0, l)];
        }
        return retObj;
    }

    void changeZone(int zone)
    {
        groupPatterns(petternsList[zone]);
    }

    /// <summary>
    /// Places one group at nextGroupZ: the pattern is moved there so its children's world positions
    /// become obstacle positions, those are copied onto pooled instances, then the pattern goes
    /// back to z 0.
    /// </summary>
    void placeNextGroup() {
        ObsCount = 0.0f;
        GameObject tempObs = (getNextPatterns(nextGroupZ));
        tempObs.transform.setPosZ(nextGroupZ);

        Transform[] tTr = new Transform[tempObs.transform.childCount];
        Transform bubbleSort;
        Vector3 tPos = Vector3.zero;

        for (int i = 0; i < tempObs.transform.childCount; i++)
        {
            tTr[i] = tempObs.transform.GetChild(i);
        }

        // Bubble sort by world z, so pool instances are handed out nearest-first within the group.
        for (int i = 1; i <= tTr.Length - 1; i++)
        {
            for (int j = 0; j <= tTr.Length - 2; j++)
            {
                if (tTr[j].position.z > tTr[j + 1].position.z)
                {
                    bubbleSort = tTr[j + 1];
                    tTr[j + 1] = tTr[j];
                    tTr[j] = bubbleSort;
                }
            }
        }

        for (int i = 0; i < tTr.Length; i++)
        {
            replaceTransform(tTr[i],tTr[i].name);
            ObsCount++;
        }

        // The stored end point is the start of the following group, that is, this group's start
        // plus its length plus pading.
        nextGroupZ += getLenght(tempObs.transform) + pading;

        ObsGroupList.AddFirst(tempObs.transform);
        ObsGroupEndPointList.AddFirst(nextGroupZ);
        PadingDecrement -= (Time.deltaTime * decrementSpeed);
        if (PadingDecrement > 0)
        {
            internalPading = Mathf.Round(PadingDecrement);
        }
        tempObs.transform.setPosZ(0);
    }

    /// <summary>
    /// Copies a pattern child's name, pose and scale onto the next instance of the pool whose first
    /// instance's name contains that name. Pools are used round-robin, so with 20 instances the
    /// 21st request reuses the first. Children inside a checkpoint window are skipped.
    /// </summary>
    void replaceTransform(Transform t, string name)
    {
        GameObject tempObs = null;
        if (nearGate(t.position.z)) {
            return;
        }
        int index = getIndexFromName(name);

        if (index != -1)
        {
            tempObs = obstaclesSpools[index][spoolIntexList[index]].gameObject;
            // Wraps to 0 after the last instance.
            spoolIntexList[index] = (spoolIntexList[index] + 1) % obstaclesSpools[index].Count;

        }
        tempObs.SetActive(true);
        tempObs.transform.name = t.name;
        tempObs.transform.position = t.position;
        tempObs.transform.rotation = t.rotation;
        tempObs.transform.localScale = t.localScale;

        // Re-arms the distance trigger on the instance itself; otherwise it enables the trigger on
        // direct children, without calling reset on them.
        if (tempObs.GetComponent<DistanceBasedAnimationTriger>() != null)
        {
            tempObs.GetComponent<DistanceBasedAnimationTriger>().enabled = true;
            tempObs.GetComponent<DistanceBasedAnimationTriger>().reset();
        } else
        {
            foreach (Transform t1 in tempObs.transform)
            {
                if (t1.transform.GetComponent<DistanceBasedAnimationTriger>())
                {
                    t1.transform.GetComponent<DistanceBasedAnimationTriger>().enabled = true;
                }
            }
        }
    }
    /// <summary>
    /// Converts world z to checkpoint units and returns true when the result lies strictly between
    /// 10 below and 5 above any checkpoint. Example: with checkpoint 99, unscaled positions between
    /// 89 and 104 count as near.
    /// </summary>
    bool nearGate(float pos)
    {
        pos = pos / controller.DistanceFactor;
        int l = patchGenerator.CheckPointsPositionList.Length;
        for (int i = 0; i < l; i++)
        {
            if (pos > patchGenerator.CheckPointsPositionList[i]-10 && pos< patchGenerator.CheckPointsPositionList[i]+5)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Rounds the unscaled position to the nearest hundred and tests whether it lies within 5 of
    /// that value. Example: 302 rounds to 300 and is near; 248 rounds to 200 and is not.
    /// </summary>
    bool near99(float pos)
    {
        pos = pos / controller.DistanceFactor;
        int p = (((int)pos+50) / 100);
        float p2 = (p * 100.00f);
        if (pos > p2 -5 && pos < p2 + 5 )
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Flips camTog whenever the unscaled position is a nonzero exact multiple of 100, but the
    /// result comes only from the camera's camUp flag.
    /// </summary>
    bool cameraIsUpArea(float pos)
    {
        pos = pos / controller.DistanceFactor;
        if (pos %100==0 && pos != 0)
        {
            camTog = !camTog;
        }
        return  cameraFollow.camUp ;
    }

    // Update is called once per frame
    void Update()
    {
        if (controller.gamePaused)
            return;
        // A group is retired once the player is past its stored end point plus its length plus 5.
        // Example: a 50-long group started at 100 with pading 10 stores 160 and is retired when
        // the player passes 215. Nothing fills the lists before reInit places its four groups.
        if (playerTransform.transform.position.z > ObsGroupEndPointList.Last.Value + getLenght(ObsGroupList.Last.Value) + 5)
        {
            ObsGroupList.RemoveLast();
            ObsGroupEndPointList.RemoveLast();
            placeNextGroup();
        }
    }
            
    
    /// <summary>
    /// Linear search by substring, so the first pool whose first instance's name contains s wins;
    /// returns -1 when none matches.
    /// </summary>
    int getIndexFromName(string s)
    {
        for (int i=0;i< obstaclesSpools.Length; i++)
        {
            if (obstaclesSpools[i][0].name.Contains(s))
            {
                return i;
            }
        }
        return -1;

    }

    /// <summary>
    /// A group's length comes from its ObstacleGroupProperties, or is 50 without one.
    /// </summary>
    float getLenght(Transform t)
    {
        if (t.GetComponent<ObstacleGroupProperties>())
        {
            return t.GetComponent<ObstacleGroupProperties>().lenght;
        }
        return 50;
    }
    int getDifficulty(GameObject t)
    {
        if (t.GetComponent<ObstacleGroupProperties>())
        {
            return t.GetComponent<ObstacleGroupProperties>().DifficultyLevel;
        }
        return 5;
    }
    void setLenght(Transform t, float l)
    {
        if (t.GetComponent<ObstacleGroupProperties>())
        {
            t.GetComponent<ObstacleGroupProperties>().lenght=l;
        }
    }
}
