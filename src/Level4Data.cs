/*
 * Saves and restores the state of the level-four scene through a binary file in the Save folder
 * under Application.dataPath. In Awake the component records its GameObject in a static field and,
 * depending on GameData.levelStatus, either writes a new file from the scene or loads the existing
 * one. The static wrappers reach the instance through that field. Level4Save captures the player,
 * music, arrays of scene objects, one panel flag and the lift's start position, and DataLoad
 * writes them back by index, so the inspector arrays must keep their order and length between a
 * save and a load.
 */
using UnityEngine;
using UnityEngine.Video;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class Level4Data : MonoBehaviour
{
    /// <summary>
    /// Set by the most recent Awake of this class, and read by Save, Load and Default to find the
    /// component.
    /// </summary>
    private static GameObject thisGameObject;
    private string path;

    public GameObject player;
    public GameObject bgm;
    /// <summary>
    /// Each array is paired index by index with the array of the same name in Level4Save.
    /// </summary>
    public GameObject[] enemy;
    public GameObject[] Door;
    public GameObject[] item;
    public GameObject[] checkPoint;
    public GameObject[] trigger;
    public GameObject[] objects;
    public GameObject panel;
    public GameObject lift;

    private void Awake()
    {
        // Must be set before Default or Load below, because both look up the component through it.
        thisGameObject = gameObject;
        path = Application.dataPath + "/Save/level4.save";

        // FileStream will not create the Save folder itself, so it is created here first.
        if (!Directory.Exists(Application.dataPath + "/Save"))
            Directory.CreateDirectory(Application.dataPath + "/Save");

        // A levelStatus other than New Game or Continue leaves both the file and the scene
        // untouched.
        if (GameData.levelStatus == "New Game")
            Default();
        else if (GameData.levelStatus == "Continue")
        {
            // A Continue with no file writes one from the scene as loaded instead of failing to
            // open it.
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
    /// Static wrapper that fetches the Level4Data component from the stored GameObject and
    /// delegates to it.
    /// </summary>
    public static void Save()
    {
        thisGameObject.GetComponent<Level4Data>().DataSave();
    }

    public static void Load()
    {
        thisGameObject.GetComponent<Level4Data>().DataLoad();
    }

    public static void Default()
    {
        thisGameObject.GetComponent<Level4Data>().DataDefault();
    }

    public void DataSave()
    {
        Debug.Log("Level 4 Save");

        BinaryFormatter formatter = new BinaryFormatter();
        // FileMode.Create overwrites level4.save completely on each save.
        FileStream fileStream = new FileStream(path, FileMode.Create);
        Level4Save data = new Level4Save(this);

        formatter.Serialize(fileStream, data);
        fileStream.Close();
    }

    public void DataLoad()
    {
        Debug.Log("Level 4 Load");

        BinaryFormatter formatter = new BinaryFormatter();
        // With this binder Deserialize only resolves the Level4Save type.
        formatter.Binder = new SaveBinder();
        using FileStream fileStream = new FileStream(path, FileMode.Open);
        Level4Save data = formatter.Deserialize(fileStream) as Level4Save;
        fileStream.Close();

        player.transform.position = new Vector3(data.playerPosition[0], data.playerPosition[1], data.playerPosition[2]);

        // The saved clip index selects from BGMController.bgm, and musicNum is set to match so the
        // controller and the AudioSource agree.
        bgm.GetComponent<AudioSource>().clip = bgm.GetComponent<BGMController>().bgm[data.bgmClip];
        bgm.GetComponent<BGMController>().isStop = data.bgmIsStop;
        bgm.GetComponent<BGMController>().musicNum = data.bgmClip;

        // Slots are counted on the player, not in the file; each stored Prefabs/ path is loaded
        // back through Resources.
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
            // Whether a door has FrontDoor, found by name, decides which component's isLock is
            // restored; otherwise SideDoor is used.
            if (Door[i].GetComponent("FrontDoor") != null)
                Door[i].GetComponent<FrontDoor>().isLock = data.door[i];
            else
                Door[i].GetComponent<SideDoor>().isLock = data.door[i];
        }

        for (int i = 0; i < item.Length; i++)
        {
            item[i].SetActive(data.item[i]);
        }

        // Restores both the active flag and the world position, including for inactive objects.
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

        // The panel and the lift are single objects, so each restores one value rather than
        // looping.
        panel.GetComponent<Level4Panel>().isItem = data.panel;

        lift.GetComponent<Level4Lift>().startPosition = data.lift;
    }

    /// <summary>
    /// Writes a snapshot exactly as DataSave does, reading the scene's current state.
    /// </summary>
    public void DataDefault()
    {
        Debug.Log("Level 4 Default");

        BinaryFormatter formatter = new BinaryFormatter();
        FileStream fileStream = new FileStream(path, FileMode.Create);
        Level4Save data = new Level4Save(this);

        formatter.Serialize(fileStream, data);
        fileStream.Close();
    }

    private class SaveBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // Matches only the full name of Level4Save and ignores the assembly; any other name
            // throws SerializationException.
            if (typeName == typeof(Level4Save).FullName)
                return typeof(Level4Save);
            throw new SerializationException("Unexpected type in save file: " + typeName);
        }
    }

    [Serializable]
    public class Level4Save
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
        public bool panel;
        /// <summary>
        /// Stores Level4Lift.startPosition as it is, an int.
        /// </summary>
        public int lift;
        public bool[] objects;
        public float[] objectsPosX;
        public float[] objectsPosY;
        public float[] objectsPosZ;

        public Level4Save(Level4Data level4Data)
        {
            playerPosition = new float[3];
            playerPosition[0] = level4Data.player.transform.position.x;
            playerPosition[1] = level4Data.player.transform.position.y;
            playerPosition[2] = level4Data.player.transform.position.z;

            // An empty slot is left null, and a filled one stores Prefabs/ plus the Item's object
            // name, for example Prefabs/Lamp for an object named Lamp.
            playerItem = new string[level4Data.player.GetComponent<PlayerItem>().item.Length];
            for (int i = 0; i < playerItem.Length; i++)
            {
                if (level4Data.player.GetComponent<PlayerItem>().item[i] != null)
                    playerItem[i] = "Prefabs/" + level4Data.player.GetComponent<PlayerItem>().item[i].GetComponent<Item>().name;
            }

            bgmClip = level4Data.bgm.GetComponent<BGMController>().musicNum;
            bgmIsStop = level4Data.bgm.GetComponent<BGMController>().isStop;

            enemy = new bool[level4Data.enemy.Length];
            for (int i = 0; i < enemy.Length; i++)
            {
                // activeSelf is the object's own flag, independent of its parents, which is what
                // SetActive sets back.
                enemy[i] = level4Data.enemy[i].activeSelf;
            }

            door = new bool[level4Data.Door.Length];
            for (int i = 0; i < door.Length; i++)
            {
                if (level4Data.Door[i].GetComponent("FrontDoor") != null)
                    door[i] = level4Data.Door[i].GetComponent<FrontDoor>().isLock;
                else
                    door[i] = level4Data.Door[i].GetComponent<SideDoor>().isLock;
            }

            item = new bool[level4Data.item.Length];
            for (int i = 0; i < item.Length; i++)
            {
                item[i] = level4Data.item[i].activeSelf;
            }

            // The active flags and the three per-axis position arrays are allocated together so
            // they stay parallel to objects.
            objects = new bool[level4Data.objects.Length];
            objectsPosX = new float[level4Data.objects.Length];
            objectsPosY = new float[level4Data.objects.Length];
            objectsPosZ = new float[level4Data.objects.Length];
            for (int i = 0; i < objects.Length; i++)
            {
                objects[i] = level4Data.objects[i].activeSelf;
                objectsPosX[i] = level4Data.objects[i].transform.position.x;
                objectsPosY[i] = level4Data.objects[i].transform.position.y;
                objectsPosZ[i] = level4Data.objects[i].transform.position.z;
            }

            checkPoint = new bool[level4Data.checkPoint.Length];
            for (int i = 0; i < checkPoint.Length; i++)
            {
                checkPoint[i] = level4Data.checkPoint[i].activeSelf;
            }

            trigger = new bool[level4Data.trigger.Length];
            for (int i = 0; i < trigger.Length; i++)
            {
                trigger[i] = level4Data.trigger[i].activeSelf;
            }

            panel = level4Data.panel.GetComponent<Level4Panel>().isItem;

            // Reads the lift's current startPosition, so the value saved is whatever that field
            // holds at the moment of saving.
            lift = level4Data.lift.GetComponent<Level4Lift>().startPosition;
        }
    }
}
