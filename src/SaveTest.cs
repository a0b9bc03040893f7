/*
 * Keeps a list of integers that buttons can grow, shrink, write to a binary file under the
 * persistent data path, and read back. Awake connects each button to one action. The
 * load-save-data button instead takes an object from the save manager's singleton. Save and Load
 * share one format: a 32-bit count followed by that many 32-bit integers.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using UnityEngine.UI;
using UnityEngine.Events;

[System.Serializable]
public class TestSet
{
    public string testSetId;
    public int testSetValue;

}

public class SaveTest : MonoBehaviour
{
    public Button saveButton;
    public Button loadButton;
    public Button addNumberButton;
    public Button removeNumberButton;
    public Button loadSaveDataButton;

    public Zentabex.SaveData saveData;

    public List<int> integerList = new List<int>();
    public List<TestSet> testSetList = new List<TestSet>();

    public string fileName = "save.data";

    private void Awake()
    {
        saveButton.onClick.AddListener(() =>
        {
            Save();
        });

        loadButton.onClick.AddListener(() =>
        {
            Load();
        });

        addNumberButton.onClick.AddListener(() =>
        {
            AddNumber();
        });

        removeNumberButton.onClick.AddListener(() =>
        {
            RemoveNumber();
        });


        loadSaveDataButton.onClick.AddListener(() =>
        {
            saveData = Zentabex.SaveManager.Instance.Load();
        });
    }

    public void Save()
    {
        // FileMode.Create makes the file or truncates an existing one, so every save replaces the
        // whole file.
        FileStream file = File.Open(Application.persistentDataPath + "/" + fileName, FileMode.Create);
        BinaryWriter writer = new BinaryWriter(file);
        // The count goes first so Load knows how many values follow. An empty list writes only a
        // zero count.
        writer.Write(integerList.Count);
        for (int i = 0; i < integerList.Count; i++)
        {
            writer.Write(integerList[i]);
        }
        writer.Flush();
        file.Close();
    }

    public void Load()
    {
        if (File.Exists(Application.persistentDataPath + "/" + fileName))
        {
            using FileStream file = File.Open(Application.persistentDataPath + "/" + fileName, FileMode.Open);
            BinaryReader reader = new BinaryReader(file);
            // Reading must mirror Save. If the file holds fewer values than its count says,
            // ReadInt32 throws before integerList is replaced, so the current list stays as it
            // was.
            int count = reader.ReadInt32();
            List<int> loadedList = new List<int>();
            for (int i = 0; i < count; i++)
            {
                loadedList.Add(reader.ReadInt32());
            }
            integerList = loadedList;
            file.Close();
        }
        else
        {
            Debug.Log("there is no " + fileName);
        }
    }

    public void AddNumber()
    {
        // With int arguments Range excludes the maximum, so values run from 0 to 99.
        integerList.Add(UnityEngine.Random.Range(0, 100));
    }

    public void RemoveNumber()
    {
        // Removes the last item. On an empty list nothing happens.
        if(integerList.Count > 0)
            integerList.RemoveAt(integerList.Count - 1);
    }
}
