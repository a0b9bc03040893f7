using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SYNONEX;

namespace Zentabex
{
    public class Enemy : LivingEntity
    {
        public event Action<string> OnDeath;

        // set on the prefab; data is this enemy's own copy of the repository model
        public string enemyId;
        public EnemyModel data;
        public bool isBoss;
        public HealthHUD healthHUD;
        public Vector3 hudOffset;

        public Player target;
        public string rewardItemId;

        // the attack clip calls Attack by its event
        public Animator animator;
        // seconds between two turns
        public float thinkDuration = 0.5f;

        private EnemyWeaponModel weapon;
        private Coroutine thinkCoroutine;

        // cell offsets of Up, Right, Down, Left
        private static readonly int[] stepX = { 0, 1, 0, -1 };
        private static readonly int[] stepY = { -1, 0, 1, 0 };
        private static readonly Direction[] stepDirections = { Direction.Up, Direction.Right, Direction.Down, Direction.Left };

        /// <summary>
        /// Data and health are ready right after Instantiate, before EnemyManager scales them.
        /// The copy keeps that scaling off the shared model.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            EnemyModel model = RepositoryManager.Instance.enemyDictionary[enemyId];
            data = new EnemyModel(model.order, model.enemyId, model.enemyName, model.attack, model.defense, model.hp, model.exp, model.sight, model.rewardRatio,
                model.attackType, model.movementType, model.rotationType, model.weaponType, model.isFloating, model.isKnockBackable, model.isKnockBackAttack, model.hasDirection, model.hasShield);
            data.item = model.item;
            data.itemRangeList = model.itemRangeList;
            data.maxItemRangeValue = model.maxItemRangeValue;

            startingHealth = data.hp;
            health = startingHealth;
        }

        /// <summary>
        /// Runs after Init, when EnemyManager has scaled data.attack.
        /// </summary>
        private void Start()
        {
            weapon = new EnemyWeaponModel(data.weaponType, data.attack);

            // a floating enemy hovers above its cell
            if (data.isFloating)
            {
                body.localPosition = new Vector3(0f, 0.5f, 0f);
            }

            StartThink();
        }

        /// <summary>
        /// Death is finished a frame later, as Box does, since a hit may land while EnemyManager is
        /// walking spawnedEnemyList.
        /// </summary>
        private void Update()
        {
            if (dead)
            {
                DestroyEnemy();
            }
        }

        public void MakeHealthHUD(bool isBoss = false)
        {
            healthHUD = pm.pum.MakeHealthHUD(transform, startingHealth, hudOffset, isBoss);
        }

        /// <summary>
        /// Health is left as it is: EnemyManager has scaled it by then.
        /// </summary>
        public void Init(MapNode _grid, Direction _direction, Player target, string rewardItemId)
        {
            this.target = target;
            this.rewardItemId = rewardItemId;
            Init(_grid, _direction);
        }

        /// <summary>
        /// Half-open ranges over data.itemRangeList, as in FieldThing.
        /// </summary>
        public string GetItemIdUsingRangeValue(int value)
        {
            string itemId = string.Empty;

            for (int i = 0; i < this.data.itemRangeList.Count; i++)
            {
                if (value >= this.data.itemRangeList[i].startValue && value < this.data.itemRangeList[i].endValue)
                {
                    itemId = this.data.itemRangeList[i].itemId;
                    break;
                }
            }

            return itemId;
        }

        #region Think
        public void StartThink()
        {
            if (thinkCoroutine != null)
            {
                StopCoroutine(thinkCoroutine);
            }
            thinkCoroutine = StartCoroutine(ThinkCo());
        }

        /// <summary>
        /// One turn every thinkDuration. The loop ends when this enemy or the player dies, so a
        /// revive must call StartThink again.
        /// </summary>
        private IEnumerator ThinkCo()
        {
            yield return new WaitForSeconds(thinkDuration);

            while (!dead && !pm.prm.isPlayerDead)
            {
                if (pm.isGamePlaying && !isCharacterMoving && !isCharacterRotating)
                {
                    Think();
                }
                yield return new WaitForSeconds(thinkDuration);
            }
        }

        /// <summary>
        /// A player farther than sight (cells across plus cells along) is ignored. Otherwise a
        /// toPlayer enemy first turns to the player, which takes the turn; then it attacks when the
        /// player is in reach, or a chasing enemy steps toward the player.
        /// </summary>
        private void Think()
        {
            MapNode goal = target.mapNode;
            int dx = goal.x - mapNode.x;
            int dy = goal.y - mapNode.y;

            if (Mathf.Abs(dx) + Mathf.Abs(dy) > data.sight)
            {
                return;
            }

            if (data.rotationType == EnemyRotationType.toPlayer)
            {
                Direction toPlayer = Mathf.Abs(dx) > Mathf.Abs(dy) ? (dx > 0 ? Direction.Right : Direction.Left) : (dy > 0 ? Direction.Down : Direction.Up);
                if (toPlayer != direction)
                {
                    Turn(toPlayer);
                    return;
                }
            }

            if (GetAttackGrid().Exists(n => n.x == goal.x && n.y == goal.y))
            {
                animator.SetTrigger("attack");
                return;
            }

            if (data.movementType == EnemyMovementType.chase)
            {
                MapNode next = GetNextStep(goal);
                if (next != null)
                {
                    Turn(stepDirections[GetStepIndex(next.x - mapNode.x, next.y - mapNode.y)]);
                    MoveTo(next);
                }
            }
        }

        /// <summary>
        /// An enemy without a direction keeps its body as it is.
        /// </summary>
        private void Turn(Direction _direction)
        {
            if (data.hasDirection)
            {
                RotateBody(_direction, rotationDuration, true, false);
            }
            else
            {
                direction = _direction;
            }
        }

        /// <summary>
        /// The cells' codes and path-finding values change before the move starts, as the
        /// player's do.
        /// </summary>
        private void MoveTo(MapNode next)
        {
            MapNode before = new MapNode(mapNode.x, mapNode.y);
            pm.mm.map.SetObjectData(before, MapObjectType.empty);
            pm.mm.map.SetObjectData(next, MapObjectType.enemy);
            pm.mm.map.UpdateGridValues(before);
            pm.mm.map.UpdateGridValues(next);
            MoveCharacter(next.x, next.y, false, false, false);
        }

        /// <summary>
        /// Breadth-first from the player over the walkable grid, so the first neighbour of this
        /// enemy that is reached is its next step on a shortest way. Null when there is no way or
        /// the player is already next to it.
        /// </summary>
        private MapNode GetNextStep(MapNode goal)
        {
            Map map = pm.mm.map;
            bool[,] visited = new bool[map.width, map.height];
            Queue<MapNode> queue = new Queue<MapNode>();
            visited[goal.x, goal.y] = true;
            queue.Enqueue(goal);

            while (queue.Count > 0)
            {
                MapNode node = queue.Dequeue();
                for (int i = 0; i < 4; i++)
                {
                    MapNode next = new MapNode(node.x + stepX[i], node.y + stepY[i]);
                    if (next.x < 0 || map.width <= next.x || next.y < 0 || map.height <= next.y || visited[next.x, next.y])
                    {
                        continue;
                    }

                    if (next.x == mapNode.x && next.y == mapNode.y)
                    {
                        return node == goal ? null : node;
                    }

                    visited[next.x, next.y] = true;
                    if (map.walkable[next.x, next.y])
                    {
                        queue.Enqueue(next);
                    }
                }
            }

            return null;
        }

        private int GetStepIndex(int dx, int dy)
        {
            for (int i = 0; i < 4; i++)
            {
                if (stepX[i] == dx && stepY[i] == dy)
                {
                    return i;
                }
            }
            return 0;
        }
        #endregion

        #region Attack
        /// <summary>
        /// The weapon's range turned to the enemy's facing, as the player's attack grid is. Walls
        /// stop it and other enemies' cells are never in it; a single-hit weapon also stops at the
        /// player or a thing.
        /// </summary>
        private List<MapNode> GetAttackGrid()
        {
            Map map = pm.mm.map;
            List<MapNode> attackGrid = new List<MapNode>();

            foreach (MapNode n in weapon.range)
            {
                MapNode cell = new MapNode(mapNode.x + n.x, mapNode.y + n.y);

                if (direction == Direction.Right)
                {
                    cell = new MapNode(mapNode.x - n.y, mapNode.y + n.x);
                }
                else if (direction == Direction.Down)
                {
                    cell = new MapNode(mapNode.x - n.x, mapNode.y - n.y);
                }
                else if (direction == Direction.Left)
                {
                    cell = new MapNode(mapNode.x + n.y, mapNode.y - n.x);
                }

                if (cell.x < 0 || map.width <= cell.x || cell.y < 0 || map.height <= cell.y)
                {
                    continue;
                }

                if (map.terrain[cell.x, cell.y] > 8)
                {
                    break;
                }

                int code = map.objects[cell.x, cell.y];
                if (code == (int)MapObjectType.enemy || code == (int)MapObjectType.nonstandable)
                {
                    if (weapon.isMultipleHit)
                    {
                        continue;
                    }
                    break;
                }

                attackGrid.Add(cell);

                if (!weapon.isMultipleHit && cell.x == target.mapNode.x && cell.y == target.mapNode.y)
                {
                    break;
                }
            }

            return attackGrid;
        }

        /// <summary>
        /// Called by the attack clip's event, so the hit lands on whoever is in reach by then. The
        /// enemy's name is the source the game-over text shows.
        /// </summary>
        public void Attack()
        {
            if (dead || pm.prm.isPlayerDead)
            {
                return;
            }

            pm.em.AttackOnGrids(GetAttackGrid(), true, weapon.damage, direction, data.isKnockBackAttack, data.enemyName);
        }
        #endregion

        #region Damage
        /// <summary>
        /// Defense takes off part of each hit, but every hit does at least 1. A knock-back pushes
        /// the enemy one walkable cell along the hit's direction unless it is moving.
        /// </summary>
        public override void TakeDamage(int damage, Direction _direction, bool isKnockBack, string from)
        {
            if (dead)
            {
                return;
            }

            damage = Math.Max(1, damage - data.defense);
            health -= damage;
            pm.pum.MakeCanvasMessageHud(transform, damage.ToString(), Color.red, Vector3.zero);

            if (healthHUD == null)
            {
                MakeHealthHUD(isBoss);
            }
            healthHUD.UpdateHealthUI(health, startingHealth);

            if (health <= 0)
            {
                Die(from);
                return;
            }

            // Direction.None (a staff's hit) pushes nowhere
            int i = Array.IndexOf(stepDirections, _direction);
            if (isKnockBack && data.isKnockBackable && !isCharacterMoving && i >= 0)
            {
                MapNode knockBackNode = new MapNode(mapNode.x + stepX[i], mapNode.y + stepY[i]);
                Map map = pm.mm.map;

                if (0 <= knockBackNode.x && knockBackNode.x < map.width && 0 <= knockBackNode.y && knockBackNode.y < map.height
                    && map.walkable[knockBackNode.x, knockBackNode.y])
                {
                    MoveTo(knockBackNode);
                }
            }
        }

        /// <summary>
        /// Kill and combo score, the bestiary, and OnDeath ("boss" for a boss, else the enemy id)
        /// come at once; the cell and the drop follow in the next Update.
        /// </summary>
        protected override void Die(string from)
        {
            dead = true;

            if (healthHUD != null)
            {
                healthHUD.DestroyHealthHUD();
            }

            pm.em.EnemyKilled(from);
            pm.em.UpdateEnemyHistory(data.enemyId);

            if (OnDeath != null)
            {
                OnDeath(isBoss ? "boss" : data.enemyId);
            }
        }

        /// <summary>
        /// The reward item takes the enemy's cell; without one the cell is left empty.
        /// </summary>
        private void DestroyEnemy()
        {
            pm.mm.map.SetObjectData(mapNode, MapObjectType.empty);

            if (!string.IsNullOrEmpty(rewardItemId))
            {
                ObjectProperty op = new ObjectProperty();
                op.objectId = rewardItemId;
                pm.om.SpawnObject(mapNode, MapObjectType.item, op, -1, 1, false);
                pm.mm.map.SetObjectData(mapNode, MapObjectType.item);
            }

            pm.mm.map.UpdateGridValues(mapNode);
            pm.em.spawnedEnemyList.Remove(this);
            Destroy(this.gameObject);
        }
        #endregion
    }
}
