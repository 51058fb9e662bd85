/*
 * Pools three kinds of explosion effect so that they are reused rather than created during play.
 * Start makes the set number of inactive copies of each prefab. A create call takes the first
 * sleeping copy, places and activates it, and gives it 1.1 seconds of life. Update counts those
 * times down and puts expired copies back to sleep. If a pool is empty, the request is dropped
 * with no sound or effect. For each kind, the active object list and its time list stay parallel
 * by index.
 */
using UnityEngine;
using System.Collections.Generic;

public class ExploderPool : MonoBehaviour {

    /// <summary>
    /// True only when all three prefabs are assigned.
    /// </summary>
    private bool m_init = false;

    public GameObject ExplodeObject;
    public GameObject AlternateExplodeObject;
    public GameObject AlternateDoubleExplodeObject;
    public GameObject m_MainCamera;

    // public variables to be changed in the editor
    public int m_numExploders = 5;
    /// <summary>
    /// Pool sizes fix how many effects of each kind can show at once.
    /// </summary>
    public int m_numAlternateExploders = 3;
    public int m_numAlternateDoubleExploders = 3;

    /// <summary>
    /// Copies from this list and the next are matched by index to their remaining time.
    /// </summary>
    private List<GameObject> SleepingExploders = new List<GameObject>();
    private List<GameObject> ActiveExploders = new List<GameObject>();
    private List<float> ActiveTime = new List<float>();

    private List<GameObject> SleepingAlternateExploders = new List<GameObject>();
    private List<GameObject> ActiveAlternateExploders = new List<GameObject>();
    private List<float> ActiveTimeOfAlternateExploders = new List<float>();

    private List<GameObject> SleepingAlternateDoubleExploders = new List<GameObject>();
    private List<GameObject> ActiveAlternateDoubleExploders = new List<GameObject>();
    private List<float> ActiveTimeOfAlternateDoubleExploders = new List<float>();

	// Use this for initialization
	void Start () {
        CheckStart();
    }

    void CheckStart(){
        // The && short-circuits, so once one prefab is missing, the pools after it are not built.
        m_init = InitializeExploderPool(ref ExplodeObject, m_numExploders, ref SleepingExploders) &&
                     InitializeExploderPool(ref AlternateExplodeObject, m_numAlternateExploders, ref SleepingAlternateExploders) &&
                     InitializeExploderPool(ref AlternateDoubleExplodeObject, m_numAlternateDoubleExploders, ref SleepingAlternateDoubleExploders);

        // Lookup is by object name, so this is null if no object has that name;
        // CreateAlternateExplosion checks for that.
        m_MainCamera = GameObject.Find("Main Camera");
    }

    /// <summary>
    /// Copies are parented like the prefab. Returns false without creating anything when the prefab
    /// is null.
    /// </summary>
    bool InitializeExploderPool(ref GameObject explodeObject, int numOfExploders, ref List<GameObject> sleepingExplodersContainer){

        if (null != explodeObject){
            for (int i = 0; i < numOfExploders; ++i){
                GameObject tempExploder = Instantiate(explodeObject) as GameObject;
                tempExploder.transform.parent = explodeObject.transform.parent;
                // Copies start inactive, with all their children, until requested.
                tempExploder.SetActiveRecursively(false);
                sleepingExplodersContainer.Add(tempExploder);
            }
            return true;
        }
        return false;
    }
	
	// Update is called once per frame
	void Update () {
        if (m_init){
            CheckExploders(ref ActiveExploders, ref SleepingExploders, ref ActiveTime);
            CheckExploders(ref ActiveAlternateExploders, ref SleepingAlternateExploders, ref ActiveTimeOfAlternateExploders);
            CheckExploders(ref ActiveAlternateDoubleExploders, ref SleepingAlternateDoubleExploders, ref ActiveTimeOfAlternateDoubleExploders);
        }
	}

    private void CheckExploders(ref List<GameObject> activeExploderList, ref List<GameObject> sleepingExploderList, 
                                ref List<float> activeTimeList){

        float dt = Time.deltaTime;
        // Each frame subtracts the frame time from every entry. Example: 1.1 seconds at 60 frames
        // per second expires after about 67 frames.
        for (int j = 0; j < activeTimeList.Count; ++j){
            float time = activeTimeList[j];
            time -= dt;
            activeTimeList[j] = time;

            if (time < 0.0f){

                // Both lists lose index j, so they stay aligned.
                activeTimeList.RemoveAt(j);

                GameObject tempExploder = activeExploderList[j];
                activeExploderList.RemoveAt(j);
                tempExploder.SetActiveRecursively(false);
                sleepingExploderList.Add(tempExploder);
                // Stepping back keeps the entry that moved into slot j from being skipped.
                j--;
            }
        }
    }

    public void CreateExplosion(Vector3 position){

        if (SleepingExploders.Count > 0){

            NrSound.ImmedatePlay(AudioItemTags.UI.FLAIR_POPPER);

            // Takes from the front and returns to the back, so copies are used in rotation.
            GameObject expl = SleepingExploders[0];
            SleepingExploders.RemoveAt(0);
            expl.transform.position = position;

            expl.SetActiveRecursively(true);
            ActiveExploders.Add(expl);

            ActiveTime.Add(1.1f);
        }
    }

    /// <summary>
    /// Maps a resource id to a texture sheet row; 78007 and any unknown id both give row 0.
    /// </summary>
    int ResourceUniqueToInt(long resourceUnique)
    {
        switch (resourceUnique)
        {
            case 40001:
                return 1;
            case 40002:
                return 2;
            case 40003:
                return 3;
            case 40004:
                return 4;
            case 78007:
                return 0;
            default:
                return 0;
        }
    }
    


    /// <summary>
    /// With the default amount of 99, the two-digit effect is used.
    /// </summary>
    public void CreateAlternateExplosion(Vector3 position, int amount = 99, long resourceUnique = 0)
    {
        Vector3 moveUp = position;

        Vector3 tempVec;
        // temporarily doing a camera distance hack to get the explosions closer to the player.
        if (position.y < 5.0f && null != m_MainCamera)
        {
            // Moves the point toward the camera by (5 - y) units. Example: y = 2 moves it 3 units
            // along the direction to the camera.
            tempVec = m_MainCamera.transform.position - position;
            tempVec.Normalize();
            moveUp = position + tempVec * (5.0f - position.y);
        }

        // Two-digit amounts use the double effect: 47 sets "number" to row 4 and "number_02" to
        // row 7.
        if (amount >= 10)
        {
            if (SleepingAlternateDoubleExploders.Count > 0)
            {

                NrSound.ImmedatePlay(AudioItemTags.UI.FLAIR_POPPER2);

                GameObject expl = SleepingAlternateDoubleExploders[0];
                SleepingAlternateDoubleExploders.RemoveAt(0);
                // The prefab must have children named "resource_type", "number" and "number_02",
                // or Find returns null.
                ParticleSystem partSystem = expl.transform.Find("resource_type").GetComponent<ParticleSystem>();
                // The module is a struct that acts on the particle system, so setting rowIndex on
                // it changes the system itself.
                ParticleSystem.TextureSheetAnimationModule textureSheetModule = partSystem.textureSheetAnimation;
                textureSheetModule.rowIndex = ResourceUniqueToInt(resourceUnique);

                partSystem = expl.transform.Find("number").GetComponent<ParticleSystem>();
                textureSheetModule = partSystem.textureSheetAnimation;
                textureSheetModule.rowIndex = amount / 10;

                partSystem = expl.transform.Find("number_02").GetComponent<ParticleSystem>();
                textureSheetModule = partSystem.textureSheetAnimation;
                textureSheetModule.rowIndex = amount % 10;

                expl.transform.position = moveUp;

                expl.SetActiveRecursively(true);
                ActiveAlternateDoubleExploders.Add(expl);

                ActiveTimeOfAlternateDoubleExploders.Add(1.1f);
            }            
        }
        else
        {

            if (SleepingAlternateExploders.Count > 0)
            {
                NrSound.ImmedatePlay(AudioItemTags.UI.FLAIR_POPPER2);

                GameObject expl = SleepingAlternateExploders[0];
                SleepingAlternateExploders.RemoveAt(0);
                ParticleSystem partSystem = expl.transform.Find("resource_type").GetComponent<ParticleSystem>();
                ParticleSystem.TextureSheetAnimationModule textureSheetModule = partSystem.textureSheetAnimation;
                textureSheetModule.rowIndex = ResourceUniqueToInt(resourceUnique);

                partSystem = expl.transform.Find("number").GetComponent<ParticleSystem>();
                textureSheetModule = partSystem.textureSheetAnimation;
                // Here amount is below 10, so it selects the row for a single digit directly.
                textureSheetModule.rowIndex = amount;

                expl.transform.position = moveUp;

                expl.SetActiveRecursively(true);

                ActiveAlternateExploders.Add(expl);

                ActiveTimeOfAlternateExploders.Add(1.1f);
            }
        }
    }
}
