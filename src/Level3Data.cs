/*
 * Captures the state of the level-three scene and restores it from a binary file in a Save folder
 * under Application.dataPath. In Awake the component stores its GameObject in a static field and
 * then reads GameData.levelStatus to decide whether to write a new file from the scene or load an
 * existing one. The static Save, Load and Default wrappers reach the instance through that field.
 * The Level3Save constructor reads every object assigned in the inspector, and DataLoad writes the
 * same fields back by index, so both sides depend on the arrays keeping their order and length.
 */
using UnityEngine;
using UnityEngine.Video;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class Level3Data : MonoBehaviour
{
    /// <summary>
    /// Shared by the static wrappers and set by the most recent Awake of this class, so it must be
    /// assigned before any wrapper is called.
    /// </summary>
    private static GameObject thisGameObject;
    private string path;

    public GameObject player;
    public GameObject bgm;
    /// <summary>
    /// Each inspector array is saved and restored by position: element i pairs with element i of
    /// the matching Level3Save array.
    /// </summary>
    public GameObject[] enemy;
    public GameObject[] Door;
    public GameObject[] item;
    public GameObject[] checkPoint;
    public GameObject[] trigger;
    public GameObject[] objects;
    public GameObject[] groove;

    private void Awake()
    {
        // Assigned before Default or Load below, because those wrappers look up the component
        // through this field.
        thisGameObject = gameObject;
        path = Application.dataPath + "/Save/level3.save";

        // FileStream does not create missing folders, so the Save directory has to exist before
        // the first write.
        if (!Directory.Exists(Application.dataPath + "/Save"))
            Directory.CreateDirectory(Application.dataPath + "/Save");

        // If levelStatus is any string other than these two, no file is written or read and the
        // scene stays as loaded.
        if (GameData.levelStatus == "New Game")
            Default();
        else if (GameData.levelStatus == "Continue")
        {
            // Continuing with no file on disk falls back to writing one from the scene's current
            // state.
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
    /// Lets other scripts save without holding a reference, by fetching the Level3Data component
    /// from the stored GameObject.
    /// </summary>
    public static void Save()
    {
        thisGameObject.GetComponent<Level3Data>().DataSave();
    }

    public static void Load()
    {
        thisGameObject.GetComponent<Level3Data>().DataLoad();
    }

    public static void Default()
    {
        thisGameObject.GetComponent<Level3Data>().DataDefault();
    }

    public void DataSave()
    {
        Debug.Log("Level 3 Save");

        BinaryFormatter formatter = new BinaryFormatter();
        // FileMode.Create truncates any existing level3.save, so each call replaces the previous
        // snapshot.
        FileStream fileStream = new FileStream(path, FileMode.Create);
        Level3Save data = new Level3Save(this);

        formatter.Serialize(fileStream, data);
        fileStream.Close();
    }

    public void DataLoad()
    {
        Debug.Log("Level 3 Load");

        BinaryFormatter formatter = new BinaryFormatter();
        // The binder limits what Deserialize can resolve to the Level3Save type.
        formatter.Binder = new SaveBinder();
        using FileStream fileStream = new FileStream(path, FileMode.Open);
        Level3Save data = formatter.Deserialize(fileStream) as Level3Save;
        fileStream.Close();

        // The position is restored in world space from the x, y, z array written by the
        // constructor.
        player.transform.position = new Vector3(data.playerPosition[0], data.playerPosition[1], data.playerPosition[2]);

        // bgmClip indexes BGMController.bgm, so it must fall within that array. musicNum gets the
        // same index so the controller matches the clip it is now playing.
        bgm.GetComponent<AudioSource>().clip = bgm.GetComponent<BGMController>().bgm[data.bgmClip];
        bgm.GetComponent<BGMController>().isStop = data.bgmIsStop;
        bgm.GetComponent<BGMController>().musicNum = data.bgmClip;

        // The loop runs over the player's current slot count rather than the saved length. Each
        // stored path, for example Prefabs/Lamp, is loaded through Resources.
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
            // This string lookup decides which component holds the lock flag; any door without
            // FrontDoor is assumed to carry SideDoor.
            if (Door[i].GetComponent("FrontDoor") != null)
                Door[i].GetComponent<FrontDoor>().isLock = data.door[i];
            else
                Door[i].GetComponent<SideDoor>().isLock = data.door[i];
        }

        for (int i = 0; i < item.Length; i++)
        {
            item[i].SetActive(data.item[i]);
        }

        // Objects get back both their active state and their world position, and inactive ones are
        // moved as well.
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

        for (int i = 0; i < groove.Length; i++)
        {
            // For grooves only the isItem flag is restored, since their active state is not part
            // of the save.
            groove[i].GetComponent<Level3Groove>().isItem = data.groove[i];
        }
    }

    /// <summary>
    /// Performs the same write as DataSave, taking the snapshot from the scene as it currently
    /// stands.
    /// </summary>
    public void DataDefault()
    {
        Debug.Log("Level 3 Default");

        BinaryFormatter formatter = new BinaryFormatter();
        FileStream fileStream = new FileStream(path, FileMode.Create);
        Level3Save data = new Level3Save(this);

        formatter.Serialize(fileStream, data);
        fileStream.Close();
    }

    private class SaveBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // Only the exact full name of Level3Save matches; the assembly name is ignored, and
            // any other type name throws SerializationException.
            if (typeName == typeof(Level3Save).FullName)
                return typeof(Level3Save);
            throw new SerializationException("Unexpected type in save file: " + typeName);
        }
    }

    [Serializable]
    public class Level3Save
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
        public bool[] groove;
        public bool[] objects;
        /// <summary>
        /// Object positions are split into one array per axis, each parallel to objects.
        /// </summary>
        public float[] objectsPosX;
        public float[] objectsPosY;
        public float[] objectsPosZ;

        public Level3Save(Level3Data level3Data)
        {
            playerPosition = new float[3];
            playerPosition[0] = level3Data.player.transform.position.x;
            playerPosition[1] = level3Data.player.transform.position.y;
            playerPosition[2] = level3Data.player.transform.position.z;

            // Sized to the player's slot count. Empty slots stay null, and a filled slot stores
            // Prefabs/ followed by the Item's object name, so an item object named Lamp becomes
            // Prefabs/Lamp.
            playerItem = new string[level3Data.player.GetComponent<PlayerItem>().item.Length];
            for (int i = 0; i < playerItem.Length; i++)
            {
                if (level3Data.player.GetComponent<PlayerItem>().item[i] != null)
                    playerItem[i] = "Prefabs/" + level3Data.player.GetComponent<PlayerItem>().item[i].GetComponent<Item>().name;
            }

            bgmClip = level3Data.bgm.GetComponent<BGMController>().musicNum;
            bgmIsStop = level3Data.bgm.GetComponent<BGMController>().isStop;

            enemy = new bool[level3Data.enemy.Length];
            for (int i = 0; i < enemy.Length; i++)
            {
                // activeSelf records the object's own flag regardless of its parents, which
                // matches what SetActive restores.
                enemy[i] = level3Data.enemy[i].activeSelf;
            }

            door = new bool[level3Data.Door.Length];
            for (int i = 0; i < door.Length; i++)
            {
                // Uses the same FrontDoor/SideDoor choice as DataLoad, so both read and write the
                // same component.
                if (level3Data.Door[i].GetComponent("FrontDoor") != null)
                    door[i] = level3Data.Door[i].GetComponent<FrontDoor>().isLock;
                else
                    door[i] = level3Data.Door[i].GetComponent<SideDoor>().isLock;
            }

            item = new bool[level3Data.item.Length];
            for (int i = 0; i < item.Length; i++)
            {
                item[i] = level3Data.item[i].activeSelf;
            }

            objects = new bool[level3Data.objects.Length];
            objectsPosX = new float[level3Data.objects.Length];
            objectsPosY = new float[level3Data.objects.Length];
            objectsPosZ = new float[level3Data.objects.Length];
            for (int i = 0; i < objects.Length; i++)
            {
                objects[i] = level3Data.objects[i].activeSelf;
                objectsPosX[i] = level3Data.objects[i].transform.position.x;
                objectsPosY[i] = level3Data.objects[i].transform.position.y;
                objectsPosZ[i] = level3Data.objects[i].transform.position.z;
            }

            checkPoint = new bool[level3Data.checkPoint.Length];
            for (int i = 0; i < checkPoint.Length; i++)
            {
                checkPoint[i] = level3Data.checkPoint[i].activeSelf;
            }

            trigger = new bool[level3Data.trigger.Length];
            for (int i = 0; i < trigger.Length; i++)
            {
                trigger[i] = level3Data.trigger[i].activeSelf;
            }

            groove = new bool[level3Data.groove.Length];
            for (int i = 0; i < groove.Length; i++)
            {
                groove[i] = level3Data.groove[i].GetComponent<Level3Groove>().isItem;
            }
        }
    }
}
