/*
 * Saves and restores level 2's scene state as level2.save in the Save folder under the data path.
 * It follows the same pattern as Level1Data but also stores a power button's on state. Inspector
 * arrays are saved and restored by index, so their order and length must match between save and
 * load. Awake resets the save on "New Game" and loads it on "Continue" when the file exists.
 * Unlike Level1Data, DataLoad starts or stops the music itself after setting the clip.
 */
using UnityEngine;
using System.Runtime.Serialization;
using System.IO;

public class Level2Data : MonoBehaviour
{
    /// <summary>
    /// Static route for Save, Load and Default. It is set in Awake, so those calls need this object
    /// to have woken.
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
    /// <summary>
    /// Object carrying Level2PowerButton; its isOn flag is saved and restored.
    /// </summary>
    public GameObject powerButton;

    private void Awake()
    {
        thisGameObject = this.gameObject;
        path = Application.dataPath + "/Save/level2.save";

        if (!Directory.Exists(Application.dataPath + "/Save"))
        {
            Directory.CreateDirectory(Application.dataPath + "/Save");
        }

        // levelStatus is read here; if it is neither value, nothing is loaded or written.
        if (GameData.levelStatus == "New Game")
        {
            Default();
        }
        else if (GameData.levelStatus == "Continue")
        {
            // Continuing into a level that was never saved falls back to writing the scene's
            // starting state.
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
        thisGameObject.GetComponent<Level2Data>().DataSave();
    }

    public static void Load()
    {
        thisGameObject.GetComponent<Level2Data>().DataLoad();
    }

    public static void Default()
    {
        thisGameObject.GetComponent<Level2Data>().DataDefault();
    }

    public void DataSave()
    {
        Debug.Log("Level 2 Save");

        DataContractSerializer formatter = new DataContractSerializer(typeof(Level2Save));
        // FileMode.Create truncates any earlier level 2 save before writing.
        FileStream stream = new FileStream(path, FileMode.Create);

        Level2Save data = new Level2Save(this);

        formatter.WriteObject(stream, data);
        stream.Close();
    }

    public void DataLoad()
    {
        Debug.Log("Level 2 Load");

        DataContractSerializer formatter = new DataContractSerializer(typeof(Level2Save));
        using FileStream stream = new FileStream(path, FileMode.Open);

        Level2Save data = formatter.ReadObject(stream) as Level2Save;
        stream.Close();

        player.transform.position = new Vector3(data.playerPosition[0], data.playerPosition[1], data.playerPosition[2]);
        bgm.GetComponent<AudioSource>().clip = bgm.GetComponent<BGMController>().bgm[data.bgmClip];
        bgm.GetComponent<BGMController>().isStop = data.bgmIsStop;
        bgm.GetComponent<BGMController>().musicNum = data.bgmClip;
        // Playing or stopping here makes the restored state audible at once, even if
        // BGMController.Start has already run.
        if (!bgm.GetComponent<BGMController>().isStop)
        {
            bgm.GetComponent<AudioSource>().Play();
        }
        else
        {
            bgm.GetComponent<AudioSource>().Stop();
        }
        for (int i = 0; i < player.GetComponent<PlayerItem>().item.Length; i++)
        {
            // Each slot is reloaded from Resources using the stored "Prefabs/" path.
            player.GetComponent<PlayerItem>().item[i] = Resources.Load<GameObject>(data.playerItem[i]);
        }
        for (int i = 0; i < enemy.Length; i++)
        {
            enemy[i].SetActive(data.enemy[i]);
        }
        for (int i = 0; i < Door.Length; i++)
        {
            // Doors are told apart by the string lookup; any door lacking FrontDoor must carry
            // SideDoor.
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
            // Objects are moved back even when restored as inactive.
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
        // Only the flag is set; whatever Level2PowerButton does with isOn is left to that script.
        powerButton.GetComponent<Level2PowerButton>().isOn = data.powerButton;
    }

    public void DataDefault()
    {
        Debug.Log("Level 2 Default");

        DataContractSerializer formatter = new DataContractSerializer(typeof(Level2Save));
        FileStream stream = new FileStream(path, FileMode.Create);

        Level2Save data = new Level2Save(this);

        formatter.WriteObject(stream, data);
        stream.Close();
    }

    [System.Serializable]
    public class Level2Save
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
        public bool powerButton;
        public bool[] objects;
        public float[] objectsPosX;
        public float[] objectsPosY;
        public float[] objectsPosZ;

        public Level2Save(Level2Data level2Data)
        {
            playerPosition = new float[3];
            playerPosition[0] = level2Data.player.transform.position.x;
            playerPosition[1] = level2Data.player.transform.position.y;
            playerPosition[2] = level2Data.player.transform.position.z;
            playerItem = new string[level2Data.player.GetComponent<PlayerItem>().item.Length];
            for (int i = 0; i < playerItem.Length; i++)
            {
                // Empty inventory slots leave their string null.
                if (level2Data.player.GetComponent<PlayerItem>().item[i] != null)
                {
                    // The path uses the held item's GameObject name, so Resources must hold a
                    // prefab of that name under Prefabs.
                    playerItem[i] = "Prefabs/" + level2Data.player.GetComponent<PlayerItem>().item[i].GetComponent<Item>().name;
                }
            }
            bgmClip = level2Data.bgm.GetComponent<BGMController>().musicNum;
            bgmIsStop = level2Data.bgm.GetComponent<BGMController>().isStop;
            enemy = new bool[level2Data.enemy.Length];
            for (int i = 0; i < enemy.Length; i++)
            {
                // activeSelf records each object's own flag, regardless of its parents.
                enemy[i] = level2Data.enemy[i].activeSelf;
            }
            door = new bool[level2Data.Door.Length];
            for (int i = 0; i < door.Length; i++)
            {
                if (level2Data.Door[i].GetComponent("FrontDoor") != null)
                {
                    door[i] = level2Data.Door[i].GetComponent<FrontDoor>().isLock;
                }
                else
                {
                    door[i] = level2Data.Door[i].GetComponent<SideDoor>().isLock;
                }
            }
            item = new bool[level2Data.item.Length];
            for (int i = 0; i < item.Length; i++)
            {
                item[i] = level2Data.item[i].activeSelf;
            }
            objects = new bool[level2Data.objects.Length];
            // Three parallel arrays hold each object's world position by index.
            objectsPosX = new float[level2Data.objects.Length];
            objectsPosY = new float[level2Data.objects.Length];
            objectsPosZ = new float[level2Data.objects.Length];
            for (int i = 0; i < objects.Length; i++)
            {
                objects[i] = level2Data.objects[i].activeSelf;
                objectsPosX[i] = level2Data.objects[i].transform.position.x;
                objectsPosY[i] = level2Data.objects[i].transform.position.y;
                objectsPosZ[i] = level2Data.objects[i].transform.position.z;
            }
            checkPoint = new bool[level2Data.checkPoint.Length];
            for (int i = 0; i < checkPoint.Length; i++)
            {
                checkPoint[i] = level2Data.checkPoint[i].activeSelf;
            }
            trigger = new bool[level2Data.trigger.Length];
            for (int i = 0; i < trigger.Length; i++)
            {
                trigger[i] = level2Data.trigger[i].activeSelf;
            }
            // Stored alongside the arrays so DataLoad can set the button back.
            powerButton = level2Data.powerButton.GetComponent<Level2PowerButton>().isOn;
        }
    }
}
