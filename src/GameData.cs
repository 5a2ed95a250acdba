/*
 * Keeps global progress in static fields and stores it as game.save in a Save folder under the
 * application's data path. Awake records its object for the static Save, Load and Default wrappers
 * and creates the folder. It then loads the file, or writes defaults if there is none. Data passes
 * through the nested GameSave snapshot, written and read with DataContractSerializer. The level
 * data scripts read levelStatus to decide whether to load or reset their own saves.
 */
using UnityEngine;
using System.Runtime.Serialization;
using System.IO;

public class GameData : MonoBehaviour
{
    /// <summary>
    /// The static wrappers reach the instance through this field, so they need Awake to have run.
    /// </summary>
    static GameObject thisGameObject;

    string path;

    /// <summary>
    /// Level1Data and Level2Data compare this with "New Game" and "Continue".
    /// </summary>
    public static string levelStatus;
    public static bool level1;
    public static bool level2;
    public static bool level3;
    public static bool level4;
    public static bool level5;
    public static bool[] cg = new bool[16];

    private void Awake()
    {
        thisGameObject = this.gameObject;
        path = Application.dataPath + "/Save/game.save";

        if (!Directory.Exists(Application.dataPath + "/Save"))
        {
            Directory.CreateDirectory(Application.dataPath + "/Save");
        }

        if (!File.Exists(path))
        {
            Default();
        }
        else
        {
            Load();
        }
    }

    private void Update()
    {
        
    }

    public static void Save()
    {
        thisGameObject.GetComponent<GameData>().DataSave();
    }

    public static void Load()
    {
        thisGameObject.GetComponent<GameData>().DataLoad();
    }

    public static void Default()
    {
        thisGameObject.GetComponent<GameData>().DataDefault();
    }

    void DataSave()
    {
        Debug.Log("Game Save");

        DataContractSerializer formatter = new DataContractSerializer(typeof(GameSave));
        // FileMode.Create replaces any existing file.
        FileStream stream = new FileStream(path, FileMode.Create);

        GameSave data = new GameSave(this);

        formatter.WriteObject(stream, data);
        stream.Close();
    }

    void DataLoad()
    {
        Debug.Log("Game Load");

        DataContractSerializer formatter = new DataContractSerializer(typeof(GameSave));
        using FileStream stream = new FileStream(path, FileMode.Open);

        GameSave data = formatter.ReadObject(stream) as GameSave;
        stream.Close();

        levelStatus = data.levelStatus;
        level1 = data.level1;
        level2 = data.level2;
        level3 = data.level3;
        level4 = data.level4;
        level5 = data.level5;
        // Copies indices 0 to 15 from the loaded array into the existing static array.
        for (int i = 0; i < cg.Length; i++)
        {
            cg[i] = data.cg[i];
        }
    }

    void DataDefault()
    {
        levelStatus = "New Game";
        level1 = true;
        level2 = false;
        level3 = false;
        level4 = false;
        level5 = false;
        for (int i = 0; i < cg.Length; i++)
        {
            cg[i] = false;
        }

        Debug.Log("Game Default");

        // Defaults are written to disk at once, overwriting any earlier save.
        DataContractSerializer formatter = new DataContractSerializer(typeof(GameSave));
        FileStream stream = new FileStream(path, FileMode.Create);

        GameSave data = new GameSave(this);

        formatter.WriteObject(stream, data);
        stream.Close();
    }

    [System.Serializable]
    public class GameSave
    {
        public string levelStatus;
        public bool level1;
        public bool level2;
        public bool level3;
        public bool level4;
        public bool level5;
        public bool[] cg;

        public GameSave(GameData gameData)
        {
            levelStatus = GameData.levelStatus;
            level1 = GameData.level1;
            level2 = GameData.level2;
            level3 = GameData.level3;
            level4 = GameData.level4;
            level5 = GameData.level5;
            // A fresh array, so later changes to GameData.cg don't alter this snapshot.
            cg = new bool[GameData.cg.Length];
            for (int i = 0; i < cg.Length; i++)
            {
                cg[i] = GameData.cg[i];
            }
        }
    }
}
