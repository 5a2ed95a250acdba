/*
 * Keeps the game settings in static fields and saves them to setting.save in the Save folder under
 * the data path. Awake stores its GameObject for the static Save, Load and Default wrappers, then
 * loads the file if it exists or writes defaults otherwise. Saving copies the statics into a
 * serializable SettingSave and loading copies them back, so other scripts read and change the
 * statics directly and call Save to persist them.
 */
using UnityEngine;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class SettingData : MonoBehaviour
{
    private static GameObject thisGameObject;
    private string path;

    /// <summary>
    /// These fields are static so every scene shares the same values; each stays zero until Awake
    /// here loads or defaults it.
    /// </summary>
    public static int language;
    public static int screenMode;
    public static int resolution;
    public static int difficulty;

    public static float masterVolume; 
    public static float bgmVolume;
    public static float sfxVolume;

    public static float cameraSpeed;

    private void Awake()
    {        
        thisGameObject = gameObject;
        path = Application.dataPath + "/Save/setting.save";

        if (!Directory.Exists(Application.dataPath + "/Save"))
            Directory.CreateDirectory(Application.dataPath + "/Save");

        // With no file present, defaults are assigned and written at once, so later runs take the
        // Load branch.
        if (!File.Exists(path))
            Default();
        
        else
            Load();
    }

    private void Update()
    {

    }

    public static void Save()
    {
        thisGameObject.GetComponent<SettingData>().DataSave();
    }

    public static void Load()
    {
        thisGameObject.GetComponent<SettingData>().DataLoad();
    }

    public static void Default()
    {
        thisGameObject.GetComponent<SettingData>().DataDefault();
    }

    private void DataSave()
    {
        Debug.Log("Setting Save");

        BinaryFormatter formatter = new BinaryFormatter();
        // FileMode.Create truncates the old setting.save before the new snapshot is written.
        FileStream fileStream = new FileStream(path, FileMode.Create);
        SettingSave data = new SettingSave(this);

        formatter.Serialize(fileStream, data);
        fileStream.Close();
    }

    private void DataLoad()
    {
        Debug.Log("Setting Load");

        BinaryFormatter formatter = new BinaryFormatter();
        // The binder lets Deserialize resolve only SettingSave and throws SerializationException
        // for any other type.
        formatter.Binder = new SaveBinder();
        using FileStream fileStream = new FileStream(path, FileMode.Open);
        SettingSave data = formatter.Deserialize(fileStream) as SettingSave;
        fileStream.Close();

        // Fields are copied one at a time, so a setting added to SettingSave also has to be added
        // here and in its constructor.
        language = data.language;
        screenMode = data.screenMode;
        resolution = data.resolution;
        difficulty = data.difficulty;
        cameraSpeed = data.cameraSpeed;

        masterVolume = data.masterVolume;
        bgmVolume = data.bgmVolume;
        sfxVolume = data.sfxVolume;
    }

    private void DataDefault()
    {
        // The statics are set before SettingSave is built because its constructor reads them; in
        // the reverse order the previous values would be written.
        language = 0;
        screenMode = 0;
        resolution = 8;
        difficulty = 1;
        cameraSpeed = 5;
        masterVolume = 5;
        bgmVolume = 5;
        sfxVolume = 5;

        Debug.Log("Setting Default");

        BinaryFormatter formatter = new BinaryFormatter();
        FileStream fileStream = new FileStream(path, FileMode.Create);
        SettingSave data = new SettingSave(this);

        formatter.Serialize(fileStream, data);
        fileStream.Close();
    }

    private class SaveBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            if (typeName == typeof(SettingSave).FullName)
                return typeof(SettingSave);
            throw new SerializationException("Unexpected type in save file: " + typeName);
        }
    }

    [Serializable]
    public class SettingSave
    {
        public int language;
        public int screenMode;
        public int resolution;
        public int difficulty;

        public float masterVolume;
        public float bgmVolume;
        public float sfxVolume;
        public float cameraSpeed;

        /// <summary>
        /// Copies the current static fields of SettingData, so the snapshot reflects whatever
        /// values are set when it is constructed.
        /// </summary>
        public SettingSave(SettingData settingData)
        {
            language = SettingData.language;
            screenMode = SettingData.screenMode;
            resolution = SettingData.resolution;
            difficulty = SettingData.difficulty;

            masterVolume = SettingData.masterVolume;
            bgmVolume = SettingData.bgmVolume;
            sfxVolume = SettingData.sfxVolume;
            cameraSpeed = SettingData.cameraSpeed;
        }
    }
}
