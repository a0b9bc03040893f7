/*
 * Keeps one crafting component alive across scene loads and picks a random item id for a given
 * item type and difficulty from RepositoryManager's item table.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

namespace Zentabex
{
    public class CraftManager : MonoBehaviour
    {
        private static CraftManager _instance;

        public static CraftManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<CraftManager>();
                    DontDestroyOnLoad(_instance.gameObject);
                }

                return _instance;
            }
        }

        private void Awake()
        {
            if (_instance == null)
            {
                DontDestroyOnLoad(gameObject);
                _instance = this;
            }

            else if (_instance != this)
            {
                Destroy(gameObject);
            }
        }

        public void Init()
        {
            Debug.Log("Craft Manager Init");

        }

        public string GetCraftItemId(ItemType itemType, int difficulty)
        {
            // Difficulty is clamped to 1 through 10 before the lookup, so 0 reads the level 1 list
            // and 15 reads the level 10 list. The list for that type and level must not be empty.
            difficulty = Mathf.Clamp(difficulty, 1, 10);
            List<string> itemIdList = RepositoryManager.Instance.itemValueDictionary[itemType][difficulty];
            // The int form of Range excludes its upper bound, so each index from 0 to Count-1 is
            // equally likely.
            return itemIdList[UnityEngine.Random.Range(0, itemIdList.Count)];
        }
    }
}
