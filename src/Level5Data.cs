/*
 * Stores the state of the level-five scene in level5.save in the Save folder and restores it. In
 * Awake the component saves its GameObject to a static field, then writes a new file or loads the
 * existing one according to GameData.levelStatus. The static Save, Load and Default wrappers reach
 * the instance through that field. Level5Save covers the player, music, arrays of scene objects
 * and the on flag of one computer, and DataLoad restores them by array index, so each inspector
 * array needs the same order and length it had when saved.
 */
using UnityEngine;
using UnityEngine.Video;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class Level5Data : MonoBehaviour
{
    /// <summary>
    /// Holds the GameObject from the latest Awake of this class and serves the static wrappers; it
    /// must be assigned before they are used.
    /// </summary>
    private static GameObject thisGameObject;
    private string path;

    public GameObject player;
    public GameObject bgm;
    /// <summary>
    /// Element i of each array corresponds to element i of the same-named array in Level5Save.
    /// </summary>
    public GameObject[] enemy;
    public GameObject[] Door;
    public GameObject[] item;
    public GameObject[] checkPoint;
    public GameObject[] trigger;
    public GameObject[] objects;
    public GameObject computer;

    private void Awake()
    {
        // Assigned first, because Default and Load below find the component through this field.
        thisGameObject = gameObject;
        path = Application.dataPath + "/Save/level5.save";

        // The folder has to exist because FileStream fails on a missing directory.
        if (!Directory.Exists(Application.dataPath + "/Save"))
            Directory.CreateDirectory(Application.dataPath + "/Save");

        // Only New Game and Continue trigger file work; any other status does nothing here.
        if (GameData.levelStatus == "New Game")
            Default();
        else if (GameData.levelStatus == "Continue")
        {
            // If Continue finds no file, a new one is written from the scene as loaded.
            if (!File.Exists(path))
                Default();
            else
                Load();
        }
    }

    private void Update()
    {

    }

    /// <summary>
    /// The static wrappers give other scripts access to this level's save without a reference by
    /// fetching the Level5Data component.
    /// </summary>
    public static void Save()
    {
        thisGameObject.GetComponent<Level5Data>().DataSave();
    }

    public static void Load()
    {
        thisGameObject.GetComponent<Level5Data>().DataLoad();
    }

    public static void Default()
    {
        thisGameObject.GetComponent<Level5Data>().DataDefault();
    }

    public void DataSave()
    {
        Debug.Log("Level 5 Save");

        BinaryFormatter formatter = new BinaryFormatter();
        // FileMode.Create replaces any earlier level5.save.
        FileStream fileStream = new FileStream(path, FileMode.Create);
        Level5Save data = new Level5Save(this);

        formatter.Serialize(fileStream, data);
        fileStream.Close();
    }

    public void DataLoad()
    {
        Debug.Log("Level 5 Load");

        BinaryFormatter formatter = new BinaryFormatter();
        // The binder lets Deserialize resolve only Level5Save.
        formatter.Binder = new SaveBinder();
        using FileStream fileStream = new FileStream(path, FileMode.Open);
        Level5Save data = formatter.Deserialize(fileStream) as Level5Save;
        fileStream.Close();

        player.transform.position = new Vector3(data.playerPosition[0], data.playerPosition[1], data.playerPosition[2]);

        // bgmClip must be a valid index into BGMController.bgm; musicNum is set to the same value
        // so the controller matches the clip.
        bgm.GetComponent<AudioSource>().clip = bgm.GetComponent<BGMController>().bgm[data.bgmClip];
        bgm.GetComponent<BGMController>().isStop = data.bgmIsStop;
        bgm.GetComponent<BGMController>().musicNum = data.bgmClip;

        // Iterates over the player's slot count and loads each saved Prefabs/ path through
        // Resources.
        for (int i = 0; i < player.GetComponent<PlayerItem>().item.Length; i++)
        {
            player.GetComponent<PlayerItem>().item[i] = Resources.Load<GameObject>(data.playerItem[i]);
        }

        for (int i = 0; i < enemy.Length; i++)
        {
            enemy[i].SetActive(data.enemy[i]);
        }

        for (int i = 0; i < Door.Length; i++)
        {
            // A door that has no FrontDoor component, found by name, is treated as a SideDoor.
            if (Door[i].GetComponent("FrontDoor") != null)
                Door[i].GetComponent<FrontDoor>().isLock = data.door[i];
            else
                Door[i].GetComponent<SideDoor>().isLock = data.door[i];
        }

        for (int i = 0; i < item.Length; i++)
        {
            item[i].SetActive(data.item[i]);
        }

        // Both the active state and the world position are restored, so inactive objects are
        // repositioned too.
        for (int i = 0; i < objects.Length; i++)
        {
            objects[i].SetActive(data.objects[i]);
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

        // The computer restores a single isOn flag.
        computer.GetComponent<Level5Computer>().isOn = data.computer;
    }

    /// <summary>
    /// Writes the scene's current state just as DataSave does.
    /// </summary>
    public void DataDefault()
    {
        Debug.Log("Level 5 Default");

        BinaryFormatter formatter = new BinaryFormatter();
        FileStream fileStream = new FileStream(path, FileMode.Create);
        Level5Save data = new Level5Save(this);

        formatter.Serialize(fileStream, data);
        fileStream.Close();
    }

    private class SaveBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // Accepts only the full name of Level5Save, regardless of assembly, and throws
            // SerializationException for anything else.
            if (typeName == typeof(Level5Save).FullName)
                return typeof(Level5Save);
            throw new SerializationException("Unexpected type in save file: " + typeName);
        }
    }

    [Serializable]
    public class Level5Save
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
        public bool computer;
        public bool[] objects;
        public float[] objectsPosX;
        public float[] objectsPosY;
        public float[] objectsPosZ;

        public Level5Save(Level5Data level5Data)
        {
            playerPosition = new float[3];
            playerPosition[0] = level5Data.player.transform.position.x;
            playerPosition[1] = level5Data.player.transform.position.y;
            playerPosition[2] = level5Data.player.transform.position.z;

            // Null slots remain null, and filled slots store Prefabs/ plus the Item's object name,
            // for example an object named Lamp gives Prefabs/Lamp.
            playerItem = new string[level5Data.player.GetComponent<PlayerItem>().item.Length];
            for (int i = 0; i < playerItem.Length; i++)
            {
                if (level5Data.player.GetComponent<PlayerItem>().item[i] != null)
                    playerItem[i] = "Prefabs/" + level5Data.player.GetComponent<PlayerItem>().item[i].GetComponent<Item>().name;
            }

            bgmClip = level5Data.bgm.GetComponent<BGMController>().musicNum;
            bgmIsStop = level5Data.bgm.GetComponent<BGMController>().isStop;

            enemy = new bool[level5Data.enemy.Length];
            for (int i = 0; i < enemy.Length; i++)
            {
                // activeSelf ignores the parent hierarchy, which matches the flag that SetActive
                // restores.
                enemy[i] = level5Data.enemy[i].activeSelf;
            }

            door = new bool[level5Data.Door.Length];
            for (int i = 0; i < door.Length; i++)
            {
                if (level5Data.Door[i].GetComponent("FrontDoor") != null)
                    door[i] = level5Data.Door[i].GetComponent<FrontDoor>().isLock;
                else
                    door[i] = level5Data.Door[i].GetComponent<SideDoor>().isLock;
            }

            item = new bool[level5Data.item.Length];
            for (int i = 0; i < item.Length; i++)
            {
                item[i] = level5Data.item[i].activeSelf;
            }

            // The flags and the per-axis positions are sized alike so they stay parallel to
            // objects.
            objects = new bool[level5Data.objects.Length];
            objectsPosX = new float[level5Data.objects.Length];
            objectsPosY = new float[level5Data.objects.Length];
            objectsPosZ = new float[level5Data.objects.Length];
            for (int i = 0; i < objects.Length; i++)
            {
                objects[i] = level5Data.objects[i].activeSelf;
                objectsPosX[i] = level5Data.objects[i].transform.position.x;
                objectsPosY[i] = level5Data.objects[i].transform.position.y;
                objectsPosZ[i] = level5Data.objects[i].transform.position.z;
            }

            checkPoint = new bool[level5Data.checkPoint.Length];
            for (int i = 0; i < checkPoint.Length; i++)
            {
                checkPoint[i] = level5Data.checkPoint[i].activeSelf;
            }

            trigger = new bool[level5Data.trigger.Length];
            for (int i = 0; i < trigger.Length; i++)
            {
                trigger[i] = level5Data.trigger[i].activeSelf;
            }

            computer = level5Data.computer.GetComponent<Level5Computer>().isOn;
        }
    }
}
