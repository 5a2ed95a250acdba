/*
 * Saves and restores the state of one level's scene as level1.save in the Save folder under the
 * data path. The player, the music object and the arrays of enemies, doors, items, checkpoints,
 * triggers and movable objects are assigned in the Inspector. Level1Save snapshots them by array
 * index, and DataLoad writes each entry back to the object at the same index. The arrays must
 * therefore keep the same order and length between saving and loading. Awake picks its action from
 * GameData.levelStatus.
 */
using UnityEngine;
using System.Runtime.Serialization;
using System.IO;

public class Level1Data : MonoBehaviour
{
    /// <summary>
    /// Lets the static Save, Load and Default reach this instance; the last instance to wake wins.
    /// </summary>
    static GameObject thisGameObject;

    string path;

    public GameObject player;
    public GameObject bgm;
    public GameObject[] enemy;
    public GameObject[] Door;
    public GameObject[] item;
    public GameObject[] checkPoint;
    public GameObject[] trigger;
    public GameObject[] objects;

    private void Awake()
    {
        thisGameObject = this.gameObject;
        path = Application.dataPath + "/Save/level1.save";

        if (!Directory.Exists(Application.dataPath + "/Save"))
        {
            Directory.CreateDirectory(Application.dataPath + "/Save");
        }

        // "New Game" resets this level's save, and "Continue" loads it if it exists. Any other
        // status leaves both the file and the scene untouched.
        if (GameData.levelStatus == "New Game")
        {
            // Because this runs from Awake, the default save holds the scene as it stands when the
            // level starts.
            Default();
        }
        else if (GameData.levelStatus == "Continue")
        {
            if (!File.Exists(path))
            {
                Default();
            }
            else
            {
                Load();
            }
        }
    }

    private void Update()
    {
        
    }

    public static void Save()
    {
        thisGameObject.GetComponent<Level1Data>().DataSave();
    }

    public static void Load()
    {
        thisGameObject.GetComponent<Level1Data>().DataLoad();
    }

    public static void Default()
    {
        thisGameObject.GetComponent<Level1Data>().DataDefault();
    }

    public void DataSave()
    {
        Debug.Log("Level 1 Save");

        DataContractSerializer formatter = new DataContractSerializer(typeof(Level1Save));
        // FileMode.Create replaces any previous save for this level.
        FileStream stream = new FileStream(path, FileMode.Create);

        Level1Save data = new Level1Save(this);

        formatter.WriteObject(stream, data);
        stream.Close();
    }

    public void DataLoad()
    {
        Debug.Log("Level 1 Load");

        DataContractSerializer formatter = new DataContractSerializer(typeof(Level1Save));
        using FileStream stream = new FileStream(path, FileMode.Open);

        Level1Save data = formatter.ReadObject(stream) as Level1Save;
        stream.Close();

        player.transform.position = new Vector3(data.playerPosition[0], data.playerPosition[1], data.playerPosition[2]);
        // Only the clip and flags are set here. When this runs from Awake, BGMController.Start
        // later plays the clip unless isStop is true.
        bgm.GetComponent<AudioSource>().clip = bgm.GetComponent<BGMController>().bgm[data.bgmClip];
        bgm.GetComponent<BGMController>().isStop = data.bgmIsStop;
        bgm.GetComponent<BGMController>().musicNum = data.bgmClip;
        for (int i = 0; i < player.GetComponent<PlayerItem>().item.Length; i++)
        {
            // Each slot is loaded from Resources by the path Level1Save stored, "Prefabs/" plus
            // the item's name.
            player.GetComponent<PlayerItem>().item[i] = Resources.Load<GameObject>(data.playerItem[i]);
        }
        for (int i = 0; i < enemy.Length; i++)
        {
            enemy[i].SetActive(data.enemy[i]);
        }
        for (int i = 0; i < Door.Length; i++)
        {
            // The string lookup tells the two door kinds apart; a door without FrontDoor is
            // expected to carry SideDoor.
            if (Door[i].GetComponent("FrontDoor") != null)
            {
                Door[i].GetComponent<FrontDoor>().isLock = data.door[i];
            }
            else
            {
                Door[i].GetComponent<SideDoor>().isLock = data.door[i];
            }
        }
        for (int i = 0; i < item.Length; i++)
        {
            item[i].SetActive(data.item[i]);
        }
        for (int i = 0; i < objects.Length; i++)
        {
            objects[i].SetActive(data.objects[i]);
            // Position is restored even for objects saved as inactive.
            objects[i].transform.position = new Vector3(data.objectsPosX[i], data.objectsPosY[i], data.objectsPosZ[i]);
        }
        for (int i = 0; i < checkPoint.Length; i++)
        {
            checkPoint[i].SetActive(data.checkPoint[i]);
        }
        for (int i = 0; i < trigger.Length; i++)
        {
            trigger[i].SetActive(data.trigger[i]);
        }
    }

    public void DataDefault()
    {
        Debug.Log("Level 1 Default");

        DataContractSerializer formatter = new DataContractSerializer(typeof(Level1Save));
        FileStream stream = new FileStream(path, FileMode.Create);

        Level1Save data = new Level1Save(this);

        formatter.WriteObject(stream, data);
        stream.Close();
    }

    /// <summary>
    /// Serializable snapshot of the level. The constructor reads it from the live scene, and
    /// DataLoad applies it back.
    /// </summary>
    [System.Serializable]
    public class Level1Save
    {
        public float[] playerPosition;
        public string[] playerItem;
        public int bgmClip;
        public bool bgmIsStop;
        public bool[] door;
        public bool[] item;
        public bool[] enemy;
        public bool[] checkPoint;
        public bool[] trigger;
        public bool[] objects;
        public float[] objectsPosX;
        public float[] objectsPosY;
        public float[] objectsPosZ;

        public Level1Save(Level1Data level1Data)
        {
            // World position is stored as x, y and z in three floats.
            playerPosition = new float[3];
            playerPosition[0] = level1Data.player.transform.position.x;
            playerPosition[1] = level1Data.player.transform.position.y;
            playerPosition[2] = level1Data.player.transform.position.z;
            playerItem = new string[level1Data.player.GetComponent<PlayerItem>().item.Length];
            for (int i = 0; i < playerItem.Length; i++)
            {
                // Empty slots stay null in the string array.
                if (level1Data.player.GetComponent<PlayerItem>().item[i] != null)
                {
                    // Component.name is the GameObject's name, so the saved path points at a
                    // Resources prefab named the same as the held item.
                    playerItem[i] = "Prefabs/" + level1Data.player.GetComponent<PlayerItem>().item[i].GetComponent<Item>().name;
                }
            }
            bgmClip = level1Data.bgm.GetComponent<BGMController>().musicNum;
            bgmIsStop = level1Data.bgm.GetComponent<BGMController>().isStop;
            enemy = new bool[level1Data.enemy.Length];
            for (int i = 0; i < enemy.Length; i++)
            {
                // activeSelf is the object's own flag, unaffected by inactive parents.
                enemy[i] = level1Data.enemy[i].activeSelf;
            }
            door = new bool[level1Data.Door.Length];
            for (int i = 0; i < door.Length; i++)
            {
                if (level1Data.Door[i].GetComponent("FrontDoor") != null)
                {
                    door[i] = level1Data.Door[i].GetComponent<FrontDoor>().isLock;
                }
                else
                {
                    door[i] = level1Data.Door[i].GetComponent<SideDoor>().isLock;
                }
            }
            item = new bool[level1Data.item.Length];
            for (int i = 0; i < item.Length; i++)
            {
                item[i] = level1Data.item[i].activeSelf;
            }
            objects = new bool[level1Data.objects.Length];
            // Positions are kept as three parallel arrays, indexed like objects.
            objectsPosX = new float[level1Data.objects.Length];
            objectsPosY = new float[level1Data.objects.Length];
            objectsPosZ = new float[level1Data.objects.Length];
            for (int i = 0; i < objects.Length; i++)
            {
                objects[i] = level1Data.objects[i].activeSelf;
                objectsPosX[i] = level1Data.objects[i].transform.position.x;
                objectsPosY[i] = level1Data.objects[i].transform.position.y;
                objectsPosZ[i] = level1Data.objects[i].transform.position.z;
            }
            checkPoint = new bool[level1Data.checkPoint.Length];
            for (int i = 0; i < checkPoint.Length; i++)
            {
                checkPoint[i] = level1Data.checkPoint[i].activeSelf;
            }
            trigger = new bool[level1Data.trigger.Length];
            for (int i = 0; i < trigger.Length; i++)
            {
                trigger[i] = level1Data.trigger[i].activeSelf;
            }
        }
    }
}
