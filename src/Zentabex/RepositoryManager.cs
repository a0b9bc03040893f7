/*
 * Loads the game's static data and the player's saved progress from two SQLite files into
 * in-memory dictionaries and lists, then answers lookups from memory. Init must run once before
 * any getter. It reads player progress first, because item stats are picked by the player's item
 * level. It reads stats before items, and drop tables before enemies and things, since later
 * loaders look up the earlier results. Weighted range lists are precomputed for stage items,
 * rocks, enemies and drops so a roll can be mapped to an id. Progress setters update the in-memory
 * copy and then write the same row to playerdb.db.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using System.Globalization;

namespace Zentabex
{
    /* RepositoryManager class
     * game data : read from doonadb.db (made by PatchManager) at Init
     * player progress : stage history, enemy history and item levels, kept in playerdb.db
     * prefabs : loaded from Resources under "enemy/" + enemyId, "character/" + characterId
     *           and "thing/" + thingId
     */
    public class RepositoryManager : MonoBehaviour
    {
        /// <summary>
        /// Single instance shared by all scenes, set by Awake or by the first Instance access.
        /// </summary>
        private static RepositoryManager _instance;

        /// <summary>
        /// On a first access before Awake has run, finds the manager already in the scene and keeps
        /// its object alive across scene loads.
        /// </summary>
        public static RepositoryManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<RepositoryManager>();
                    DontDestroyOnLoad(_instance.gameObject);
                }

                return _instance;
            }
        }

        [Header("Item")]
        public Dictionary<string, ItemModel> itemDictionary;
        public Dictionary<string, WeaponModel> weaponDictionary;
        public Dictionary<string, ToolModel> toolDictionary;
        public Dictionary<string, ArmorModel> armorDictionary;
        public Dictionary<string, ShieldModel> shieldDictionary;
        public Dictionary<string, HelmetModel> helmetDictionary;
        public Dictionary<string, PotionModel> potionDictionary;
        public Dictionary<string, BombModel> bombDictionary;
        public Dictionary<string, MaterialModel> materialDictionary;
        // item ids by type and difficulty 1 ~ 10
        public Dictionary<ItemType, Dictionary<int, List<string>>> itemValueDictionary;

        [Header("Stage")]
        public Dictionary<int, StageModel> stageDictionary;
        /// <summary>
        /// Stages in stageOrder; these are the same objects held in stageDictionary.
        /// </summary>
        public List<StageModel> stageList;
        public Dictionary<StageTheme, ThemeInfo> themeDictionary;

        [Header("Enemy")]
        public Dictionary<string, EnemyModel> enemyDictionary;
        public List<EnemyModel> enemyList;
        /// <summary>
        /// Prefabs by enemy id; an entry may be null when no asset exists at that Resources path.
        /// </summary>
        public Dictionary<string, GameObject> enemyPrefabDictionary;

        [Header("Thing")]
        public Dictionary<string, ThingModel> thingDictionary;
        public Dictionary<string, GameObject> thingPrefabDictionary;

        [Header("Character")]
        public Dictionary<string, CharacterModel> characterDictionary;
        public List<CharacterModel> characterList;
        public Dictionary<string, GameObject> fieldCharacterDictionary;

        // stats by item id, one entry per level from level 1
        private Dictionary<string, List<ItemStats>> itemStatsDictionary;
        /// <summary>
        /// Filled by Init from the color table and read through GetColor.
        /// </summary>
        private Dictionary<string, Color> colorDictionary;

        // player progress
        private Dictionary<int, int> stageHistory;
        private Dictionary<string, int> enemyHistory;
        private Dictionary<string, int> itemLevel;

        /// <summary>
        /// The first manager to wake becomes the instance and survives scene changes; any later
        /// copy, such as one in a reloaded scene, destroys its own object so only one set of
        /// dictionaries exists.
        /// </summary>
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

        /// <summary>
        /// Each loader replaces its dictionaries with new ones, so calling Init again reloads
        /// everything instead of adding to the old entries.
        /// </summary>
        public void Init()
        {
            Debug.Log("Repository Manager Init");

            // Must come before LoadItems: building each item calls GetItemStats, which reads the
            // player's item levels from itemLevel.
            LoadPlayerData();

            SQLiteDB db = new SQLiteDB();
            db.Open(Application.persistentDataPath + "/doonadb.db");

            LoadItems(db);
            LoadStages(db);
            LoadThemes(db);
            // Drop tables are read once and handed to both the enemy and the thing loaders, so an
            // enemy and a thing with the same id receive the same list object.
            Dictionary<string, List<StageItemSet>> dropLists = LoadDropLists(db);
            LoadEnemies(db, dropLists);
            LoadThings(db, dropLists);
            LoadCharacters(db);

            colorDictionary = new Dictionary<string, Color>();
            // Each row maps a key to a "#RRGGBB" color; a repeated key makes Add throw.
            ReadTable(db, "select * from color", q => colorDictionary.Add(q.GetString("key"), ParseColor(q.GetString("color"))));

            db.Close();
        }

        #region Load
        /// <summary>
        /// Runs readRow once per result row, in the order the query returns them, and releases the
        /// query after the last row; readRow reads the current row's columns through q.
        /// </summary>
        private void ReadTable(SQLiteDB db, string sql, Action<SQLiteQuery> readRow)
        {
            SQLiteQuery q = new SQLiteQuery(db, sql);
            while (q.Step())
            {
                readRow(q);
            }
            q.Release();
        }

        /// <summary>
        /// Rebuilds the three progress dictionaries from playerdb.db; a repeated key in any table
        /// makes Add throw, so each key is expected once.
        /// </summary>
        private void LoadPlayerData()
        {
            stageHistory = new Dictionary<int, int>();
            enemyHistory = new Dictionary<string, int>();
            itemLevel = new Dictionary<string, int>();

            SQLiteDB db = new SQLiteDB();
            db.Open(Application.persistentDataPath + "/playerdb.db");
            ReadTable(db, "select * from stagehistory", q => stageHistory.Add(q.GetInteger("stageNumber"), q.GetInteger("difficulty")));
            ReadTable(db, "select * from enemyhistory", q => enemyHistory.Add(q.GetString("enemyId"), q.GetInteger("difficulty")));
            ReadTable(db, "select * from itemlevel", q => itemLevel.Add(q.GetString("itemId"), q.GetInteger("level")));
            db.Close();
        }

        private void LoadItems(SQLiteDB db)
        {
            itemDictionary = new Dictionary<string, ItemModel>();
            weaponDictionary = new Dictionary<string, WeaponModel>();
            toolDictionary = new Dictionary<string, ToolModel>();
            armorDictionary = new Dictionary<string, ArmorModel>();
            shieldDictionary = new Dictionary<string, ShieldModel>();
            helmetDictionary = new Dictionary<string, HelmetModel>();
            potionDictionary = new Dictionary<string, PotionModel>();
            bombDictionary = new Dictionary<string, BombModel>();
            materialDictionary = new Dictionary<string, MaterialModel>();
            itemStatsDictionary = new Dictionary<string, List<ItemStats>>();

            // Ordering by itemId and then level appends each item's rows in rising level order, so
            // index 0 is its lowest level. Index i matches level i + 1 only when the levels run 1,
            // 2, 3 without gaps, and GetItemStats reads the list by that index.
            ReadTable(db, "select * from stats order by itemId, level", q =>
            {
                string itemId = q.GetString("itemId");
                if (!itemStatsDictionary.ContainsKey(itemId))
                {
                    itemStatsDictionary.Add(itemId, new List<ItemStats>());
                }

                ItemStats stats = new ItemStats();
                stats.attack = q.GetInteger("attack");
                stats.defense = q.GetInteger("defense");
                stats.efficiency = q.GetInteger("efficiency");
                stats.hp = q.GetInteger("hp");
                stats.durability = q.GetInteger("durability");
                // Enum.Parse needs an exact enum member name; an unknown name throws
                // ArgumentException and stops Init.
                stats.attackSpeed = (AttackSpeed)Enum.Parse(typeof(AttackSpeed), q.GetString("attackSpeed"));
                itemStatsDictionary[itemId].Add(stats);
            });

            // Stats are already loaded, so each item gets its stats at the player's current level;
            // its recipe list starts empty and is filled from the material table next.
            ReadTable(db, "select * from item order by itemOrder", q =>
            {
                ItemModel item = MakeItem(q);
                item.stats = GetItemStats(item.itemId);
                item.material = new List<MaterialSet>();
                itemDictionary.Add(item.itemId, item);
            });

            // craft recipes
            ReadTable(db, "select * from material", q => itemDictionary[q.GetString("itemId")].material.Add(new MaterialSet(q.GetString("materialId"), q.GetInteger("quantity"))));

            // every difficulty 1 ~ 10 of each type lists the items of that range
            itemValueDictionary = new Dictionary<ItemType, Dictionary<int, List<string>>>();
            // Every type gets all ten difficulty keys up front, even with empty lists, so a lookup
            // for difficulty 1 to 10 never misses a key.
            foreach (ItemType itemType in Enum.GetValues(typeof(ItemType)))
            {
                itemValueDictionary[itemType] = new Dictionary<int, List<string>>();
                for (int difficulty = 1; difficulty <= 10; difficulty++)
                {
                    itemValueDictionary[itemType][difficulty] = new List<string>();
                }
            }

            foreach (ItemModel item in itemDictionary.Values)
            {
                // The item's range is clipped to 1 to 10: minDifficulty 3 and maxDifficulty 12
                // list the item at 3 through 10, while a range with min above max, or max below 1,
                // lists it nowhere.
                for (int difficulty = Math.Max(item.minDifficulty, 1); difficulty <= Math.Min(item.maxDifficulty, 10); difficulty++)
                {
                    itemValueDictionary[item.itemType][difficulty].Add(item.itemId);
                }
            }
        }

        /// <summary>
        /// Builds the model for one item row and also registers it in the dictionary for its type;
        /// the caller adds it to itemDictionary. subType is parsed into the type's own enum, so a
        /// weapon row needs a WeaponType name, a potion row a PotionType name, and so on. Any
        /// itemType not matched by a branch becomes a plain ItemModel kept only in itemDictionary.
        /// </summary>
        private ItemModel MakeItem(SQLiteQuery q)
        {
            ItemType itemType = (ItemType)Enum.Parse(typeof(ItemType), q.GetString("itemType"));
            ItemQuality itemQuality = (ItemQuality)Enum.Parse(typeof(ItemQuality), q.GetString("itemQuality"));
            int order = q.GetInteger("itemOrder");
            string itemId = q.GetString("itemId");
            string itemName = q.GetString("itemName");
            string itemDesc = q.GetString("itemDesc");
            string itemImage = q.GetString("itemImage");
            int quantity = q.GetInteger("quantity");
            int value = q.GetInteger("value");
            int minDifficulty = q.GetInteger("minDifficulty");
            int maxDifficulty = q.GetInteger("maxDifficulty");
            int price = q.GetInteger("price");
            int maxLevel = q.GetInteger("maxLevel");
            string subType = q.GetString("subType");

            if (itemType == ItemType.weapon)
            {
                // Integer flag columns count as true only when they are exactly 1; capacity and
                // projectileRange are passed on as read.
                WeaponModel weapon = new WeaponModel(itemType, itemQuality, order, itemId, itemName, itemDesc, itemImage, quantity, value, minDifficulty, maxDifficulty, price, maxLevel,
                    (WeaponType)Enum.Parse(typeof(WeaponType), subType), q.GetInteger("isMultipleHit") == 1, q.GetInteger("isPiercing") == 1,
                    q.GetInteger("isReloadingType") == 1, q.GetInteger("isKnockBack") == 1, q.GetInteger("capacity"), q.GetInteger("projectileRange"));
                // InitRange runs once the model is built and before it is stored.
                weapon.InitRange();
                weaponDictionary.Add(itemId, weapon);
                return weapon;
            }
            else if (itemType == ItemType.tool)
            {
                ToolModel tool = new ToolModel(itemType, itemQuality, order, itemId, itemName, itemDesc, itemImage, quantity, value, minDifficulty, maxDifficulty, price, maxLevel, (ToolType)Enum.Parse(typeof(ToolType), subType));
                toolDictionary.Add(itemId, tool);
                return tool;
            }
            else if (itemType == ItemType.armor)
            {
                // Armor takes its durability from the stats at the player's current item level,
                // which is why stats load before items.
                ArmorModel armor = new ArmorModel(itemType, itemQuality, order, itemId, itemName, itemDesc, itemImage, GetItemStats(itemId).durability, quantity, value, minDifficulty, maxDifficulty, price, maxLevel);
                armorDictionary.Add(itemId, armor);
                return armor;
            }
            else if (itemType == ItemType.shield)
            {
                ShieldModel shield = new ShieldModel(itemType, itemQuality, order, itemId, itemName, itemDesc, itemImage, quantity, value, minDifficulty, maxDifficulty, price, maxLevel);
                shieldDictionary.Add(itemId, shield);
                return shield;
            }
            else if (itemType == ItemType.helmet)
            {
                HelmetModel helmet = new HelmetModel(itemType, itemQuality, order, itemId, itemName, itemDesc, itemImage, quantity, value, minDifficulty, maxDifficulty, price, maxLevel);
                helmetDictionary.Add(itemId, helmet);
                return helmet;
            }
            else if (itemType == ItemType.potion)
            {
                PotionModel potion = new PotionModel(itemType, itemQuality, order, itemId, itemName, itemDesc, itemImage, quantity, value, minDifficulty, maxDifficulty, price, maxLevel, (PotionType)Enum.Parse(typeof(PotionType), subType));
                potionDictionary.Add(itemId, potion);
                return potion;
            }
            else if (itemType == ItemType.material)
            {
                MaterialModel material = new MaterialModel(itemType, itemQuality, order, itemId, itemName, itemDesc, itemImage, quantity, value, minDifficulty, maxDifficulty, price, maxLevel, (MaterialType)Enum.Parse(typeof(MaterialType), subType));
                materialDictionary.Add(itemId, material);
                return material;
            }
            else if (itemType == ItemType.bomb)
            {
                BombModel bomb = new BombModel(itemType, itemQuality, order, itemId, itemName, itemDesc, itemImage, quantity, value, minDifficulty, maxDifficulty, price, maxLevel);
                bombDictionary.Add(itemId, bomb);
                return bomb;
            }

            // coins
            return new ItemModel(itemType, itemQuality, order, itemId, itemName, itemDesc, itemImage, quantity, value, minDifficulty, maxDifficulty, price, maxLevel);
        }

        /// <summary>
        /// Stages load in stageOrder into both stageList and stageDictionary keyed by stageNumber,
        /// and a repeated stageNumber makes Add throw. Range lists are built only after every
        /// stageset row is read, so each stage's sets are complete first.
        /// </summary>
        private void LoadStages(SQLiteDB db)
        {
            stageDictionary = new Dictionary<int, StageModel>();
            stageList = new List<StageModel>();

            ReadTable(db, "select * from stage order by stageOrder", q =>
            {
                StageModel stage = new StageModel(q.GetInteger("actNumber"), q.GetInteger("stageNumber"), q.GetInteger("nextStageNumber"), q.GetString("name"), q.GetString("description"),
                    q.GetInteger("difficulty"), q.GetInteger("enemyCount"), q.GetString("theme"), q.GetInteger("mapWidth"), q.GetInteger("mapHeight"), q.GetString("stageType"), q.GetString("boss"));
                stage.mapStartIndex = q.GetInteger("mapStartIndex");
                // Empty lists are needed here because the stageset rows below append to them.
                stage.item = new List<StageItemSet>();
                stage.rock = new List<StageItemSet>();
                stage.enemy = new List<StageEnemySet>();
                stageDictionary.Add(stage.stageNumber, stage);
                stageList.Add(stage);
            });

            // kind : item, rock or enemy
            ReadTable(db, "select * from stageset", q =>
            {
                // A stageset row whose stageNumber has no stage throws KeyNotFoundException.
                StageModel stage = stageDictionary[q.GetInteger("stageNumber")];
                string kind = q.GetString("kind");
                if (kind.Equals("enemy"))
                {
                    stage.enemy.Add(new StageEnemySet(q.GetString("id"), q.GetInteger("frequency")));
                }
                else if (kind.Equals("rock"))
                {
                    stage.rock.Add(new StageItemSet(q.GetString("id"), q.GetInteger("frequency")));
                }
                else
                {
                    // Any kind other than "enemy" or "rock" is treated as an item.
                    stage.item.Add(new StageItemSet(q.GetString("id"), q.GetInteger("frequency")));
                }
            });

            // Sets keep stageset row order, and that order decides the order of the ranges.
            foreach (StageModel stage in stageList)
            {
                stage.itemRangeList = MakeItemRangeList(stage.item, out stage.maxItemRangeValue);
                stage.rockRangeList = MakeItemRangeList(stage.rock, out stage.maxRockRangeValue);

                // same half-open ranges for enemies
                stage.enemyRangeList = new List<EnemyRange>();
                int value = 0;
                foreach (StageEnemySet set in stage.enemy)
                {
                    // Frequencies 20 and 50 give [0, 20) and [20, 70) with maxEnemyRangeValue 70;
                    // a frequency of 0 gives an empty range, and a stage with no enemies gets a
                    // max of 0.
                    stage.enemyRangeList.Add(new EnemyRange(set.enemyId, value, value + set.frequency));
                    value += set.frequency;
                }
                stage.maxEnemyRangeValue = value;
            }
        }

        // frequencies 30, 70 give [0, 30) and [30, 100), max 100
        private List<ItemRange> MakeItemRangeList(List<StageItemSet> sets, out int maxValue)
        {
            List<ItemRange> rangeList = new List<ItemRange>();
            int value = 0;
            foreach (StageItemSet set in sets)
            {
                rangeList.Add(new ItemRange(set.itemId, value, value + set.frequency));
                value += set.frequency;
            }
            // An empty set list leaves maxValue at 0 and returns an empty list.
            maxValue = value;
            return rangeList;
        }

        // drop tables of enemies and things by owner id
        private Dictionary<string, List<StageItemSet>> LoadDropLists(SQLiteDB db)
        {
            // Rows are grouped by ownerId in row order; an owner with no rows gets no key, and the
            // loaders give it an empty list instead.
            Dictionary<string, List<StageItemSet>> dropLists = new Dictionary<string, List<StageItemSet>>();
            ReadTable(db, "select * from drop_item", q =>
            {
                string ownerId = q.GetString("ownerId");
                if (!dropLists.ContainsKey(ownerId))
                {
                    dropLists.Add(ownerId, new List<StageItemSet>());
                }
                dropLists[ownerId].Add(new StageItemSet(q.GetString("itemId"), q.GetInteger("frequency")));
            });
            return dropLists;
        }

        /// <summary>
        /// Themes load before blocks because each block row appends to its theme's block list.
        /// </summary>
        private void LoadThemes(SQLiteDB db)
        {
            themeDictionary = new Dictionary<StageTheme, ThemeInfo>();

            ReadTable(db, "select * from theme", q =>
            {
                string themeName = q.GetString("themeName");
                // Parsing with the invariant culture reads "0.5" as one half on every device,
                // whatever decimal separator the device's locale uses.
                ThemeInfo theme = new ThemeInfo(themeName, new List<BlockInfo>(), ParseColor(q.GetString("themeColor")), ParseColor(q.GetString("lightColor")),
                    float.Parse(q.GetString("intensity"), CultureInfo.InvariantCulture), float.Parse(q.GetString("lacunarity"), CultureInfo.InvariantCulture));
                // The key is themeName parsed as a StageTheme, so each theme name must be a member
                // name of that enum; the ThemeInfo keeps the raw name.
                themeDictionary.Add((StageTheme)Enum.Parse(typeof(StageTheme), themeName), theme);
            });

            ReadTable(db, "select * from block", q =>
            {
                StageTheme theme = (StageTheme)Enum.Parse(typeof(StageTheme), q.GetString("themeName"));
                // A block whose theme is missing from the theme table throws KeyNotFoundException.
                themeDictionary[theme].block.Add(new BlockInfo(q.GetInteger("tileId"), q.GetString("blockName")));
            });
        }

        /// <summary>
        /// Enemies are kept in table row order in enemyList and by id in enemyDictionary.
        /// </summary>
        private void LoadEnemies(SQLiteDB db, Dictionary<string, List<StageItemSet>> dropLists)
        {
            enemyDictionary = new Dictionary<string, EnemyModel>();
            enemyList = new List<EnemyModel>();
            enemyPrefabDictionary = new Dictionary<string, GameObject>();

            ReadTable(db, "select * from enemy", q =>
            {
                EnemyModel enemy = new EnemyModel(q.GetInteger("enemyOrder"), q.GetString("enemyId"), q.GetString("enemyName"), q.GetInteger("attack"), q.GetInteger("defense"), q.GetInteger("hp"),
                    q.GetInteger("exp"), q.GetInteger("sight"), q.GetInteger("rewardRatio"),
                    (EnemyAttackType)Enum.Parse(typeof(EnemyAttackType), q.GetString("attackType")),
                    (EnemyMovementType)Enum.Parse(typeof(EnemyMovementType), q.GetString("movementType")),
                    (EnemyRotationType)Enum.Parse(typeof(EnemyRotationType), q.GetString("rotationType")),
                    (EnemyWeaponType)Enum.Parse(typeof(EnemyWeaponType), q.GetString("weaponType")),
                    q.GetInteger("isFloating") == 1, q.GetInteger("isKnockBackable") == 1, q.GetInteger("isKnockBackAttack") == 1, q.GetInteger("hasDirection") == 1, q.GetInteger("hasShield") == 1);
                enemyDictionary.Add(enemy.enemyId, enemy);
                enemyList.Add(enemy);
            });

            foreach (EnemyModel enemy in enemyList)
            {
                // Drop lists are attached after all enemies are read; an enemy without drop rows
                // gets its own empty list and a max range value of 0.
                enemy.item = dropLists.ContainsKey(enemy.enemyId) ? dropLists[enemy.enemyId] : new List<StageItemSet>();
                enemy.itemRangeList = MakeItemRangeList(enemy.item, out enemy.maxItemRangeValue);
                // Resources.Load returns null when no prefab exists at "enemy/" plus the id, and
                // that null is stored under the id.
                enemyPrefabDictionary.Add(enemy.enemyId, Resources.Load<GameObject>("enemy/" + enemy.enemyId));
            }
        }

        private void LoadThings(SQLiteDB db, Dictionary<string, List<StageItemSet>> dropLists)
        {
            thingDictionary = new Dictionary<string, ThingModel>();
            thingPrefabDictionary = new Dictionary<string, GameObject>();

            ReadTable(db, "select * from thing", q =>
            {
                // The drop list starts null and is set in the loop below, once all things are
                // read.
                ThingModel thing = new ThingModel(q.GetString("thingId"), (ThingType)Enum.Parse(typeof(ThingType), q.GetString("thingType")), q.GetInteger("rewardRatio"), null);
                thingDictionary.Add(thing.thingId, thing);
            });

            foreach (ThingModel thing in thingDictionary.Values)
            {
                // As with enemies, missing drop rows give an empty list, and a thing whose id is
                // also an enemy id shares that enemy's list object.
                thing.item = dropLists.ContainsKey(thing.thingId) ? dropLists[thing.thingId] : new List<StageItemSet>();
                thing.itemRangeList = MakeItemRangeList(thing.item, out thing.maxItemRangeValue);
                thingPrefabDictionary.Add(thing.thingId, Resources.Load<GameObject>("thing/" + thing.thingId));
            }
        }

        private void LoadCharacters(SQLiteDB db)
        {
            characterDictionary = new Dictionary<string, CharacterModel>();
            characterList = new List<CharacterModel>();
            fieldCharacterDictionary = new Dictionary<string, GameObject>();

            // Characters keep characterOrder in characterList; the prefab at "character/" plus the
            // id is loaded per row and stored even when null.
            ReadTable(db, "select * from character order by characterOrder", q =>
            {
                CharacterModel character = new CharacterModel(q.GetInteger("characterOrder"), q.GetString("characterId"), q.GetString("characterName"), q.GetString("characterDesc"),
                    q.GetInteger("hp"), q.GetInteger("attack"), q.GetInteger("efficiency"), q.GetInteger("defense"),
                    q.GetString("startWeaponId"), q.GetString("startToolId"), q.GetString("startArmorId"), q.GetString("startShieldId"), q.GetString("startHelmetId"));
                characterDictionary.Add(character.characterId, character);
                characterList.Add(character);
                fieldCharacterDictionary.Add(character.characterId, Resources.Load<GameObject>("character/" + character.characterId));
            });
        }

        // "#RRGGBB"
        private Color ParseColor(string hex)
        {
            // Substring(1) drops the "#". "#FF8000" gives 0xFF8000, whose bytes 255, 128 and 0
            // become red 1, green about 0.502 and blue 0. The three-value Color constructor leaves
            // alpha at 1.
            int rgb = Convert.ToInt32(hex.Substring(1), 16);
            return new Color(((rgb >> 16) & 255) / 255f, ((rgb >> 8) & 255) / 255f, (rgb & 255) / 255f);
        }
        #endregion

        #region Data
        /// <summary>
        /// A new copy of the stats at the player's level of the item; a level above the data
        /// gets the last row, an item without stats gets zeros.
        /// </summary>
        public ItemStats GetItemStats(string itemId)
        {
            if (!itemStatsDictionary.ContainsKey(itemId))
            {
                return new ItemStats();
            }

            List<ItemStats> statsList = itemStatsDictionary[itemId];
            // Level 5 with three stat rows gives Math.Min(5, 3) - 1 = 2, the last row, and level 2
            // gives index 1. An item with no saved level counts as level 1 and reads the first
            // row.
            ItemStats stats = statsList[Math.Min(GetPlayerItemLevel(itemId), statsList.Count) - 1];

            ItemStats copy = new ItemStats();
            copy.attack = stats.attack;
            copy.defense = stats.defense;
            copy.efficiency = stats.efficiency;
            copy.hp = stats.hp;
            copy.durability = stats.durability;
            copy.attackSpeed = stats.attackSpeed;
            return copy;
        }

        /// <summary>
        /// An unknown stage number throws KeyNotFoundException; the character and color lookups
        /// below behave the same way for unknown keys.
        /// </summary>
        public StageModel GetStageData(int stageNumber)
        {
            return stageDictionary[stageNumber];
        }

        public CharacterModel GetCharacterData(string characterId)
        {
            return characterDictionary[characterId];
        }

        public Color GetColor(string key)
        {
            return colorDictionary[key];
        }
        #endregion

        #region Player Data
        /// <summary>
        /// Opens playerdb.db for every single write and closes it afterwards. bind must call Bind
        /// once per "?" in sql, in placeholder order, before the single Step runs the statement.
        /// </summary>
        private void WritePlayerRow(string sql, Action<SQLiteQuery> bind)
        {
            SQLiteDB db = new SQLiteDB();
            db.Open(Application.persistentDataPath + "/playerdb.db");
            SQLiteQuery q = new SQLiteQuery(db, sql);
            bind(q);
            q.Step();
            q.Release();
            db.Close();
        }

        // highest difficulty reached on the stage, 0 = never
        public int GetStageHistory(int stageNumber)
        {
            return stageHistory.ContainsKey(stageNumber) ? stageHistory[stageNumber] : 0;
        }

        /// <summary>
        /// Memory is updated before the file, so reads in this session see the new value at once;
        /// the value is stored as given, with no comparison to the one already recorded.
        /// </summary>
        public void SetStageHistory(int stageNumber, int value)
        {
            stageHistory[stageNumber] = value;

            WritePlayerRow("insert or replace into stagehistory (stageNumber, difficulty) values (?, ?)", q =>
            {
                q.Bind(stageNumber);
                q.Bind(value);
            });
        }

        // highest difficulty the enemy was met at, 0 = never
        public int GetEnemyHistory(string enemyId)
        {
            return enemyHistory.ContainsKey(enemyId) ? enemyHistory[enemyId] : 0;
        }

        /// <summary>
        /// Same write-through as SetStageHistory, applied to the enemyhistory table.
        /// </summary>
        public void SetEnemyHistory(string enemyId, int value)
        {
            enemyHistory[enemyId] = value;

            WritePlayerRow("insert or replace into enemyhistory (enemyId, difficulty) values (?, ?)", q =>
            {
                q.Bind(enemyId);
                q.Bind(value);
            });
        }

        // upgrade level of the item, from 1
        public int GetPlayerItemLevel(string itemId)
        {
            return itemLevel.ContainsKey(itemId) ? itemLevel[itemId] : 1;
        }

        /// <summary>
        /// Refreshes the stats cached on the item model, since those were copied at load time for
        /// the old level; itemId must be a loaded item or the lookup throws.
        /// </summary>
        public void SetPlayerItemLevel(string itemId, int level)
        {
            itemLevel[itemId] = level;
            itemDictionary[itemId].stats = GetItemStats(itemId);

            WritePlayerRow("insert or replace into itemlevel (itemId, level) values (?, ?)", q =>
            {
                q.Bind(itemId);
                q.Bind(level);
            });
        }
        #endregion
    }
}
