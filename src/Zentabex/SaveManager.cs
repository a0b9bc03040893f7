/*
 * Keeps one persistent SaveManager and stores a single SaveData run as a binary file named
 * fileName under Application.persistentDataPath. Save serializes with BinaryFormatter. Load
 * deserializes through SaveDataBinder, so only game, Unity and plain .NET value types can be
 * created from the file. RemoveSave deletes the file.
 */
using UnityEngine;
using SYNONEX;
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace Zentabex
{
    public class SaveManager : MonoBehaviour
    {
        //=======================================
        // Variables
        //=======================================
        private static SaveManager _instance;
        public string fileName = "save.data";
        //=======================================
        // Properties
        //=======================================
        public static SaveManager Instance
        {
            // A SaveManager must exist in a loaded scene on first access; otherwise
            // FindObjectOfType returns null and the next line throws.
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<SaveManager>();
                    DontDestroyOnLoad(_instance.gameObject);
                }
                return _instance;
            }
        }
        //=======================================
        // Unity Methods
        //=======================================
        private void Awake()
        {
            // The first instance to wake is kept across scene loads, and any later one, such as a
            // copy in a reloaded scene, destroys its own GameObject.
            if (_instance == null)
            {
                DontDestroyOnLoad(this.gameObject);
                _instance = this;
            }
            else if (_instance != this)
            {
                Destroy(this.gameObject);
            }
        }
        //=======================================
        // Methods
        //=======================================
        /// <summary>
        /// init
        /// </summary>
        public void Init()
        {
        }

        public void Save(SaveData saveData)
        {
            Debug.Log("SaveManager.Save()");

            BinaryFormatter formatter   = new BinaryFormatter();
            FileStream file             = File.Open(Application.persistentDataPath + "/" + fileName, FileMode.OpenOrCreate);
            formatter.Serialize(file, saveData);
            file.Close();
        }

        public SaveData Load()
        {
            // When no file exists this returns null, so callers must handle a missing save.
            if (File.Exists(Application.persistentDataPath + "/" + fileName))
            {
                BinaryFormatter formatter   = new BinaryFormatter();
                // Every type named in the stream passes through the binder before it is created,
                // and a rejected type throws SerializationException out of Load.
                formatter.Binder            = new SaveDataBinder();
                using FileStream file       = File.Open(Application.persistentDataPath + "/" + fileName, FileMode.Open);
                SaveData saveData           = (SaveData)formatter.Deserialize(file);
                file.Close();

                return saveData;
            }
            else
            {
                Debug.Log("there is no " + fileName);
                return null;
            }
        }

        public void RemoveSave()
        {
            Debug.Log("SaveManager.RemoveSave()");
            // File.Delete does not throw when the file is absent, so calling this with no save
            // present does nothing.
            File.Delete(Application.persistentDataPath + "/" + fileName);
        }

        /// <summary>
        /// only lets the save file resolve game, unity and plain value types
        /// </summary>
        private sealed class SaveDataBinder : SerializationBinder
        {
            /// <summary>
            /// Resolves the assembly-qualified name with Type.GetType and rejects a name it cannot
            /// resolve the same way as a disallowed type.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName);

                if (type == null || !IsAllowed(type))
                    throw new SerializationException("type not allowed in save data: " + typeName);

                return type;
            }

            /// <summary>
            /// Checks recursively. Arrays pass by their element type, so int[,] passes. Primitives,
            /// enums and string pass, and so do non-generic value types in System such as DateTime
            /// and any type from the game assembly or from UnityEngine's Vector3 assembly.
            /// System.Collections.Generic types pass only when all their type arguments pass, so
            /// List&lt;SaveEnemyData&gt; is allowed but List&lt;object&gt; is not.
            /// </summary>
            private static bool IsAllowed(Type type)
            {
                if (type.IsArray)
                    return IsAllowed(type.GetElementType());

                if (type.IsPrimitive || type.IsEnum || type == typeof(string))
                    return true;

                if (type.IsValueType && type.Namespace == "System" && !type.IsGenericType)
                    return true;

                if (type.Assembly == typeof(SaveData).Assembly || type.Assembly == typeof(Vector3).Assembly)
                    return true;

                if (type.IsGenericType && type.Namespace == "System.Collections.Generic")
                {
                    foreach (Type argument in type.GetGenericArguments())
                    {
                        if (!IsAllowed(argument))
                            return false;
                    }
                    return true;
                }

                return false;
            }
        }
    }
}
