/*
 * Tracks the enemies on the current stage and resolves attacks against map cells. SpawnEnemy turns
 * saved or stage data into an Enemy, rolls its reward item, scales it by game difficulty and
 * registers it in spawnedEnemyList and on the map. AttackOnGrids later damages whatever stands on
 * the attacked cells by matching mapNode against that list. Kills reported through EnemyKilled
 * build a combo: LateUpdate announces it on each kill frame, and Update scores it once no further
 * kill arrives within decisionStep seconds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zentabex
{
    [Serializable]
    public struct EnemyRange
    {
        public string enemyId;
        public int startValue;
        public int endValue;
        

        public EnemyRange(string _enemyId, int _startValue, int _endValue)
        {
            enemyId = _enemyId;
            startValue = _startValue;
            endValue = _endValue;
        }
    }

    public class EnemyManager : MonoBehaviour
    {
        private PlayManager _pm;
        public List<Enemy> spawnedEnemyList = new List<Enemy>();

        //콤보
        float decisionTime;
        [Header("Combo")]
        float decisionStep =  3.0f;
        bool isCombo;
        bool isComboing;
        int comboCount;

        //레퍼런스
        PlayManager pm
        {
            get
            {
                // Covers calls that arrive before Awake; PlayManager must be on the same
                // GameObject as this component.
                if(_pm == null)
                {
                    _pm = GetComponent<PlayManager>();
                }

                return _pm;
            }
        }

        System.Random prng
        {
            get
            {
                // Reward rolls draw from GameManager's System.Random, while critical hits below
                // use UnityEngine.Random, so the two streams advance separately.
                return GameManager.Instance.prng;
            }
        }

        private void Awake()
        {
            _pm = GetComponent<PlayManager>();
        }

        private void Update()
        {
            // realtimeSinceStartup ignores timeScale, so the combo window keeps counting down even
            // while the game is paused or slowed.
            if (isCombo && Time.realtimeSinceStartup > decisionTime)
            {
                // A single kill earns no bonus. For longer combos the bonus is comboCount squared
                // times the difficulty's enum value: 3 kills at a difficulty value of 2 add 9 * 2
                // = 18.
                if (comboCount > 1)
                {
                    int gameDifficulty = (int)GameManager.Instance.GetGameDifficulty();
                    int addValue = (int)Mathf.Pow(comboCount, 2) * gameDifficulty;
                    ScoreManager.Instance.AddScore(addValue, ScoreType.combo);
                    pm.pum.UpdateScoreUI(ScoreManager.Instance.GetScore());

                    //GPGS 
                    if (comboCount >= 5)
                    {
                        GPGSManager.Instance.Achievement("PLAYGAMES_APP_ID-ACHIEVEMENT_COMBO_5", 100.0f);
                    }
                }

                // Resetting here makes the next kill start a new combo at 1.
                isCombo = false;
                comboCount = 0;
            }
        }

        private void LateUpdate()
        {
            // Runs on the frame of each kill rather than when the combo ends, so the message and
            // shake repeat and grow with every extra kill. The third kill in a row shows the
            // 3-kill message and shakes by 0.03 for 0.2 s.
            if(isComboing)
            {
                if(comboCount > 1)
                {
                    pm.pum.MakeCanvasMessageHud(pm.prm.player.transform, GetMultiKillMessage(comboCount) , Color.red, new Vector3(0f, -1.5f, 0f));
                    pm.cc.Shake(0.01f * comboCount, 0.2f);
                }

                isComboing = false;
            }
        }

        public void EnemyKilled(string from)
        {
            //from으로 들어온 주체가 플레이어 혹은 폭탄일 시 콤보 증가
            if (from.Equals("Player") || from.Equals("Bomb"))
            {
                // Each counted kill pushes the decision time decisionStep seconds ahead, so kills
                // less than 3 s apart keep extending one combo. Kills from any other source
                // neither score here nor break a running combo.
                isCombo = true;
                isComboing = true;
                comboCount++;
                decisionTime = Time.realtimeSinceStartup + decisionStep;
                pm.AddScore(1, ScoreType.kill);
            } 
        }

        public void OnEnemyDeath(string message)
        {
            // Only the message boss is handled, with a success sound, pm.om.OpenGate and 10 kill
            // points; any other message is ignored.
            if (message.Equals("boss"))
            {
                SoundManager.Instance.Play("success");
                pm.om.OpenGate();
                pm.AddScore(10, ScoreType.kill);
            }
        }

        public void SpawnEnemy(MapNode grid, SaveEnemyData sed, GameDifficulty gameDifficulty)
        {
            SYNONEX.ObjectProperty op = new SYNONEX.ObjectProperty();
            op.objectId = sed.enemyId;
            op.durability = sed.health;

            // The boss flag travels as the string boss in generalParam1, which the other overload
            // checks. A saved health of 0 leaves durability at 0, which means no health override.
            if (sed.isBoss)
            {
                op.generalParam1 = "boss";
            }

            SpawnEnemy(grid, op, gameDifficulty);
        }

        public void SpawnEnemy(MapNode grid, SYNONEX.ObjectProperty op, GameDifficulty gameDifficulty)
        {
            // Spawning happens only when the terrain value at the cell is 8 or lower; otherwise
            // the call does nothing and no enemy is listed.
            if (pm.mm.map.terrain[grid.x, grid.y] <= 8)
            {
                Vector3 tempPosition = pm.mm.GetPositionFromMapNode(grid);
                GameObject enemyPrefab = RepositoryManager.Instance.enemyPrefabDictionary[op.objectId];
                GameObject enemyGameObject = Instantiate(enemyPrefab, tempPosition, Quaternion.identity);
                Enemy tempEnemy = enemyGameObject.GetComponent<Enemy>();
                tempEnemy.OnDeath += OnEnemyDeath;

                // Next(0, 100) yields 0 to 99, so a rewardRatio of 30 gives a 30 in 100 chance of
                // a drop, 0 never drops and 100 or more always does.
                int rewardRatioRandValue = prng.Next(0, 100);
                bool isPossibleReward 
                    = rewardRatioRandValue < tempEnemy.data.rewardRatio;

                //리워드 아이템 획득 루틴
                //1. 드랍 가능한지
                //2. (50퍼센트 확률로) 적 마다 존재하는 고유 테이블에서 드랍하는지 스테이지 테이블에서 드랍하는지
                //3. 적마다 존재하는 고유 테이블에서 (적이 보유한) 아이템Id, 스테이지 테이블에서 스테이지Id
                string rewardItemId = string.Empty;
                if (isPossibleReward)
                {
                    //히든 variable을 사용하는 random table에서는 values에 있는 값들을 보고
                    //그 value사이 값중 랜덤하게 지점을 찍어서 그 때의 itemvalue를 검사 
                    //나온 itemvalue로 아이템 리워드를 정하는 방식 
                    bool isEnemyRewardTable = prng.Next(0, 100) < 50;
                    if (isEnemyRewardTable)
                    {
                        // The roll runs from 0 up to maxItemRangeValue minus 1, and
                        // GetItemIdUsingRangeValue maps it to an item id; without a drop,
                        // rewardItemId stays empty.
                        int enemyTableValue = prng.Next(0, tempEnemy.data.maxItemRangeValue); 
                        rewardItemId = tempEnemy.GetItemIdUsingRangeValue(enemyTableValue);
                    }
                    else
                    {
                        int currentStageTableValue = prng.Next(0, pm.currentStageData.maxItemRangeValue);
                        rewardItemId = pm.currentStageData.GetItemIdUsingRangeValue(currentStageTableValue);
                    }
                }

                //게임 난이도 조정
                switch ((int)gameDifficulty)
                {
                    // EASY keeps base health, NORMAL doubles health and attack, HARD quadruples
                    // both, and any other value leaves the enemy unchanged, boss flag included.
                    // Bosses then add 4 health, so a base-5 boss has 9 on EASY, 14 on NORMAL and
                    // 24 on HARD.
                    case (int)GameDifficulty.EASY:
                        {
                            if(op.generalParam1 != null && op.generalParam1.Equals("boss"))
                            {
                                tempEnemy.isBoss = true;
                                tempEnemy.startingHealth += 4;
                                tempEnemy.health = tempEnemy.startingHealth;
                                tempEnemy.MakeHealthHUD(true);
                            }
                            break;
                        }
                    case (int)GameDifficulty.NORMAL:
                        {
                            tempEnemy.startingHealth *= 2;
                            tempEnemy.health = tempEnemy.startingHealth;
                            tempEnemy.data.attack *= 2;

                            if (op.generalParam1 != null && op.generalParam1.Equals("boss"))
                            {
                                tempEnemy.isBoss = true;
                                tempEnemy.startingHealth += 4;
                                tempEnemy.health = tempEnemy.startingHealth;
                                tempEnemy.MakeHealthHUD(true);
                            }
                            break;
                        }
                    case (int)GameDifficulty.HARD:
                        {
                            tempEnemy.startingHealth *= 4;
                            tempEnemy.health = tempEnemy.startingHealth;
                            tempEnemy.data.attack *= 4;

                            if (op.generalParam1 != null && op.generalParam1.Equals("boss"))
                            {
                                tempEnemy.isBoss = true;
                                tempEnemy.startingHealth += 4;
                                tempEnemy.health = tempEnemy.startingHealth;
                                tempEnemy.MakeHealthHUD(true);
                            }
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }

                tempEnemy.Init(grid, Direction.Down, pm.prm.player, rewardItemId);

                // A nonzero durability, such as restored save health, replaces the health set
                // above without being scaled. The HUD appears only when it differs from
                // startingHealth, for example 3 of 10.
                if (op.durability != 0)
                {
                    tempEnemy.health = op.durability;

                    if (tempEnemy.startingHealth != tempEnemy.health)
                    {
                        tempEnemy.MakeHealthHUD();
                        tempEnemy.healthHUD.UpdateHealthUI(tempEnemy.health, tempEnemy.startingHealth);
                    }
                }

                spawnedEnemyList.Add(tempEnemy);
                // Listing the enemy is what lets AttackOnGrids and ContinueGame reach it; the map
                // cell is also marked as holding an enemy.
                pm.mm.map.SetObjectData(grid, MapObjectType.enemy);

                //맵 계층구조 세분화
                int sectorLevel = grid.y / Map.sectorHeight;
                // Integer division groups rows into sectors: if Map.sectorHeight were 10, row 25
                // would go under sector 2. enemySectorList therefore needs an entry for every
                // sector the map reaches.
                enemyGameObject.transform.SetParent(pm.mm.enemySectorList[sectorLevel]);
            }
        }

        public void AttackOnGrids(List<MapNode> attackRange, bool isIncludePlayer, int damage, Direction direction, bool isKnockBack, string from)
        {
            bool isCriticalAttack = false;

            // Only attacks whose source is exactly Player can crit; Range(0, 100) gives 0 to 99,
            // so the chance is 10 in 100.
            if (from.Equals("Player"))
            {
                isCriticalAttack = UnityEngine.Random.Range(0, 100) < 10 ? true : false;
            }

            if (isCriticalAttack)
            {
                // A crit adds half the damage, truncated: 5 becomes 7, while 1 stays 1 even though
                // the crit message and sound still play.
                damage += (int)(damage * 0.5f);
                pm.pum.MakeCanvasMessageHud(pm.prm.player.transform, LanguageManager.Instance.GetTranslate("ui_critical"), Color.green, Vector3.zero);
                SoundManager.Instance.Play("critical");
            }

            // List.Reverse works in place, so the caller's list is left reversed after the call,
            // and passing the same list twice visits the cells in opposite orders.
            attackRange.Reverse();

            foreach (MapNode unit in attackRange)
            {
                // Every listed enemy on the cell is hit, so two enemies sharing a cell both take
                // damage; null entries are logged and skipped.
                foreach(Enemy enemy in spawnedEnemyList)
                {
                    if(enemy == null)
                    {
                        Debug.Log("enemy in enemylist is null!!!!?????");
                        continue;
                    }

                    if (unit.x == enemy.mapNode.x && unit.y == enemy.mapNode.y)
                    {
                        enemy.TakeDamage(damage, direction, isKnockBack, from);
                    }
                }

                // The player is hit only when isIncludePlayer is set, once for each matching cell
                // in the range.
                if (isIncludePlayer && unit.x == pm.prm.player.mapNode.x && unit.y == pm.prm.player.mapNode.y)
                {
                    pm.prm.player.TakeDamage(damage, direction, isKnockBack, from);
                }
            }
        }

        /// <summary>
        /// Works like the overload above, except that each target's damage direction is worked out
        /// from origin instead of being shared.
        /// </summary>
        public void AttackOnGrids(List<MapNode> attackRange, bool isIncludePlayer, int damage, MapNode origin, bool isKnockBack, string from)
        {
            bool isCriticalAttack = false;

            if (from.Equals("Player"))
            {
                isCriticalAttack = UnityEngine.Random.Range(0, 100) < 10 ? true : false;
            }

            if (isCriticalAttack)
            {
                damage += (int)(damage * 0.5f);
                pm.pum.MakeCanvasMessageHud(pm.prm.player.transform, LanguageManager.Instance.GetTranslate("ui_critical"), Color.green, Vector3.zero);
                SoundManager.Instance.Play("critical");

            }

            attackRange.Reverse();

            foreach (MapNode unit in attackRange)
            {
                foreach (Enemy enemy in spawnedEnemyList)
                {
                    if (enemy == null)
                    {
                        Debug.Log("enemy in enemylist is null!!!!?????");
                        continue;
                    }

                    if (unit.x == enemy.mapNode.x && unit.y == enemy.mapNode.y)
                    {
                        enemy.TakeDamage(damage, GetDamageDirectionFromOrigin(enemy.mapNode, origin), isKnockBack, from);
                    }
                }

                if (isIncludePlayer && unit.x == pm.prm.player.mapNode.x && unit.y == pm.prm.player.mapNode.y)
                {
                    pm.prm.player.TakeDamage(damage, GetDamageDirectionFromOrigin(pm.prm.player.mapNode, origin), isKnockBack, from);
                }
            }
        }

        /// <summary>
        /// Picks the axis with the larger distance; ties and purely vertical offsets fall to the
        /// vertical case, where a larger y maps to Down. For target (2, 5) and origin (3, 3), dx 1
        /// is not above dy 2 and 5 &gt; 3, so the result is Down; a target on the origin itself
        /// gives Up.
        /// </summary>
        Direction GetDamageDirectionFromOrigin(MapNode target, MapNode origin)
        {
            if (target.x < origin.x)
            {
                int distanceX = Mathf.Abs(target.x - origin.x);
                int distanceY = Mathf.Abs(target.y - origin.y);

                if (distanceX > distanceY)
                {
                    return Direction.Left;
                }

                if (target.y > origin.y)
                {
                    return Direction.Down;
                }

                else
                {
                    return Direction.Up;
                }
            }

            else
            {
                int distanceX = Mathf.Abs(target.x - origin.x);
                int distanceY = Mathf.Abs(target.y - origin.y);

                if (distanceX > distanceY)
                {
                    return Direction.Right;
                }

                if (target.y > origin.y)
                {
                    return Direction.Down;
                }

                else
                {
                    return Direction.Up;
                }
            }
        }

        public void ContinueGame()
        {
            // Calls StartThink on every listed enemy in list order.
            for (int i = 0; i < spawnedEnemyList.Count; i++)
            {
                Enemy tempEnemy = spawnedEnemyList[i].GetComponent<Enemy>();
                tempEnemy.StartThink();
            }
        }

        public string GetMultiKillMessage(int value)
        {
            // Counts 2 to 10 use translated keys; any other count falls back to untranslated text
            // such as 11 Kill!.
            if (value == 2)
            {
                return LanguageManager.Instance.GetTranslate("ui_combo_2");
            }
            else if (value == 3)
            {
                return LanguageManager.Instance.GetTranslate("ui_combo_3");
            }
            else if (value == 4)
            {
                return LanguageManager.Instance.GetTranslate("ui_combo_4");
            }
            else if (value == 5)
            {
                return LanguageManager.Instance.GetTranslate("ui_combo_5");
            }
            else if (value == 6)
            {
                return LanguageManager.Instance.GetTranslate("ui_combo_6");
            }
            else if (value == 7)
            {
                return LanguageManager.Instance.GetTranslate("ui_combo_7");
            }
            else if (value == 8)
            {
                return LanguageManager.Instance.GetTranslate("ui_combo_8");
            }
            else if (value == 9)
            {
                return LanguageManager.Instance.GetTranslate("ui_combo_9");
            }
            else if (value == 10)
            {
                return LanguageManager.Instance.GetTranslate("ui_combo_10");
            }
            else
            {
                return value + " Kill!";
            }
        }

        //난이도에 맞는 rank로 Enemy 현황 갱신
        public void UpdateEnemyHistory(string enemyId)
        {
            int recordedDifficulty = RepositoryManager.Instance.GetEnemyHistory(enemyId);
            int gameDifficulty = (int)GameManager.Instance.GetGameDifficulty();

            // A recorded value of 0 means no history yet, so any difficulty is recorded. Otherwise
            // only a strictly higher difficulty replaces it: recorded 1 with current 2 updates and
            // unlocks, while current 1 again changes nothing.
            if(recordedDifficulty == 0)
            {
                RepositoryManager.Instance.SetEnemyHistory(enemyId, gameDifficulty);
                pm.pum.UnlockEnemy(enemyId, gameDifficulty);
                SoundManager.Instance.Play("success");
            }
            else
            {
                if (gameDifficulty > recordedDifficulty)
                {
                    RepositoryManager.Instance.SetEnemyHistory(enemyId, gameDifficulty);
                    pm.pum.UnlockEnemy(enemyId, gameDifficulty);
                    SoundManager.Instance.Play("success");
                }
            }
        }
    }

}
