/*
 * Drives the player character on the tile map: it turns touch input into stepping, turning,
 * interacting with the thing in front, or starting an attack animation, and it resolves attacks,
 * pickups and incoming damage. Action handles each input; it sets isPlayerAttacking and fires an
 * animator trigger, Attack applies the hit for the current facing, and AttackCo clears the flag so
 * Action accepts input again. Equipment is read through the weapon, tool, armor, shield and helmet
 * getters, which fall back to default models when a slot holds no item of their type, and the
 * buffed totals add up their stats. Steps and knockbacks write the map's object grid before
 * MovePlayer animates, and CheckItemGetCo waits one move duration before collecting items at the
 * arrival cell. Projectile weapons share remainProjectile, which a three-second coroutine refills,
 * and TakeDamage wears armor, rolls a block and, when the block fails, starts a one-second
 * invincible flicker.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SYNONEX;

namespace Zentabex
{
    /// <summary>
    /// Uses mapNode, direction, health, dead, moveDuration, rotationDuration, body and pm, together
    /// with MoveCharacter, RotateBody and the move callbacks, from its LivingEntity base; the
    /// overrides below hook those callbacks to refresh the attack grid and check the cell the
    /// player lands on.
    /// </summary>
    public class Player : LivingEntity
    {
        /// <summary>
        /// Set by the three-argument Init. The weapon and tool getters copy its attack and
        /// efficiency into the fist and hand fallbacks, so it must be assigned before either getter
        /// runs with an empty slot.
        /// </summary>
        public CharacterModel characterData;
        /// <summary>
        /// Filled by InitRendererArray with every Renderer under body, inactive ones included;
        /// DamageEffectCo swaps their materials during the hit flicker.
        /// </summary>
        public Renderer[] bodyRenderer;
        /// <summary>
        /// One new Material per renderer, copied from that renderer's material in InitRendererArray
        /// and kept in the same order as bodyRenderer.
        /// </summary>
        public Material[] bodyMaterial;
        public Material damagedMaterial;
        /// <summary>
        /// Taken from the first body renderer only; after each flash DamageEffectCo puts this
        /// single material back on every renderer that is not on the EquipItem layer.
        /// </summary>
        public Material originalMaterial;
        public Animator animator;
        /// <summary>
        /// Flipped on each move trigger and passed to the animator as isRightLeg, so consecutive
        /// steps alternate legs.
        /// </summary>
        public bool isRightLeg;

        // 슬롯 Model에는 아이템의 Durability 변수 자체가 없기 때문에
        // 슬롯에 저장되어 있는 아이템의 종류와 Id를 기반으로 원본 데이터에 접근해서 무기, 방등용구, 방패를 가져옴
        // 또한 템플릿의 경우 원본 데이터에 있는 Stats에 플러스를 하지 않음 24.04.16

        // Projectiles
        public Projectile crossBowProjectile;
        /// <summary>
        /// FireProjectile picks crossBowProjectile or bowProjectile by weapon type; FireWandMissile
        /// instantiates wandProjectile one to three times per cast.
        /// </summary>
        public Projectile bowProjectile;
        public Projectile wandProjectile;

        // Bomb
        public Bomb bombPrefab;

        // Attack
        public LayerMask attackMask;

        // Message
        public MessageHUD messageHUD;
        /// <summary>
        /// Offset passed to MakeMessageHUD only when Speak creates the HUD for the first time.
        /// </summary>
        public Vector3 hudOffset;

        // Character Body
        public bool isEquipWeaponVisual;
        public bool isEquipToolVisual;

        public Transform[] hand;
        public Transform[] bodies;
        public Transform[] lefthand;
        public Transform[] heads;
        public Transform defaultHelmet;

        // attack
        public bool isPlayerAttacking;
        /// <summary>
        /// True for the one-second flicker started by DamageEffect; TakeDamage returns early while
        /// it is set, so hits during the flicker neither wear armor nor cost health.
        /// </summary>
        public bool isPlayerInvincible;
        /// <summary>
        /// Overwritten by SetAnimatorTrigger from the weapon's attack speed; AttackCo waits half of
        /// it before clearing isPlayerAttacking.
        /// </summary>
        public float attackDuration = 0.4f;

        // Capacity
        [Header("Capacity")]
        public int remainProjectile = 100;
        /// <summary>
        /// remainProjectile counts the shots left for reloading-type weapons, and Action refuses to
        /// attack with them while it is 0. isProjectileReloading stays true from the shot that
        /// empties the count until ReloadProjectileCo refills it from weapon.capacity.
        /// </summary>
        public bool isProjectileReloading;
        public float reloadingCompleteTime;
        public CapacityHUD capacityHUD;
        /// <summary>
        /// Handle kept so UseEquipmentDurability can stop a running reload when the weapon breaks.
        /// </summary>
        public Coroutine reloadingCoroutine;

        [Header("Effect")]
        public GameObject broadSwordEffect;
        public GameObject longSwordEffect;
        public GameObject spearEffect;
        public GameObject daggerEffect;
        public GameObject yellowMagicEffect;
        public GameObject redMagicEffect;
        public GameObject greenMagicEffect;
        public GameObject blueMagicEffect;

        /// <summary>
        /// Hidden when the player dies after a revive has already been used.
        /// </summary>
        public Transform deathRing;

        #region Computed Property
        public int buffedDefense
        {
            get
            {
                // Block chance in TakeDamage comes from this sum, and the weapon and tool are left
                // out. An empty slot's getter returns its default model, so the default pieces'
                // defense counts then.
                return armor.stats.defense + helmet.stats.defense + shield.stats.defense;
            }
        }

        public int buffedHp
        {
            get
            {
                // startingHealth plus the hp bonus of all five equipment getters, default pieces
                // included when slots are empty.
                return startingHealth +
                    weapon.stats.hp +
                    tool.stats.hp +
                    armor.stats.hp +
                    shield.stats.hp +
                    helmet.stats.hp;
            }
        }

        public int buffedAttack
        {
            get
            {
                // Damage used for grid hits, projectiles and wand missiles, without tool stats.
                // With no weapon item the fist fallback contributes characterData.attack.
                return weapon.stats.attack +
                    armor.stats.attack +
                    shield.stats.attack +
                    helmet.stats.attack;
            }
        }

        public int buffedEfficiency
        {
            get
            {
                // Sum that leaves out the weapon. Attack itself damages trees and rocks with
                // tool.stats.efficiency alone, not with this total.
                return tool.stats.efficiency +
                    armor.stats.efficiency +
                    shield.stats.efficiency +
                    helmet.stats.efficiency;
            }
        }
        #endregion

        /// <summary>
        /// Called once per shot by FireProjectile and by the shotgun branch of Attack. Only
        /// reaching exactly 0 starts a reload, so each emptied magazine calls ReloadProjectile
        /// once, and the HUD is updated first so it shows 0.
        /// </summary>
        private void UseProjectile()
        {
            remainProjectile--;
            capacityHUD.UpdateCapacityHUD(remainProjectile);

            if(remainProjectile == 0)
            {
                isProjectileReloading = true;
                ReloadProjectile();
            }
        }

        private void ReloadProjectile()
        {
            // The 1/reloadTime speed below stretches the HUD's reloading animation: at 3 seconds
            // the animator runs at about 0.333, so a clip lasting one second at normal speed spans
            // the whole reload.
            float reloadTime = 3f; // 원래는 무기 종류에 따라 재장전 시간이 차이가 있었는데 짧은게 무의미해서 지금은 전부 3초임 24.05.14

            capacityHUD.animator.speed = 1 / reloadTime;
            capacityHUD.animator.SetTrigger("reloading");

            // The handle lets a weapon break stop the refill. The sound below is chosen only for
            // shotgun, bow and crossbow; other weapon types reload silently.
            reloadingCoroutine = StartCoroutine(ReloadProjectileCo(reloadTime));

            if (weapon.weaponType == WeaponType.shotgun)
            {
                SoundManager.Instance.Play("reload_shotgun");
            }

            else if (weapon.weaponType == WeaponType.bow || weapon.weaponType == WeaponType.crossbow)
            {
                SoundManager.Instance.Play("equipment");
            }
            
        }

        /// <summary>
        /// Refills from weapon.capacity read after the wait, so the capacity of the weapon equipped
        /// when the three seconds end is used, and only then clears the reloading flag.
        /// </summary>
        private IEnumerator ReloadProjectileCo(float reloadTime)
        {
            yield return new WaitForSeconds(reloadTime);

            // Complete Reloading
            remainProjectile = weapon.capacity;
            capacityHUD.UpdateCapacityHUD(remainProjectile);

            isProjectileReloading = false;
        }

        private void FireProjectile()
        {
            // 발사해서 사용했음! UseProjectile() 만약 이 함수가 끝날때 탄알이 0이 되면 재장전 코루틴 시작
            UseProjectile();

            // Projectiles start at the cell in front of the player, or at the player's own cell
            // when that front cell lies off the map.
            MapNode impactMapNode = GetInteractionGrid(direction, pm.mm.map);

            Projectile projectile = null;

            if (weapon.weaponType == WeaponType.crossbow)
                projectile = Instantiate(crossBowProjectile);
            else if (weapon.weaponType == WeaponType.bow)
                projectile = Instantiate(bowProjectile);
            
            // Only bow and crossbow create a projectile; for any other weapon type the shot has
            // still been counted by UseProjectile above.
            if (projectile != null)
            {
                // Random.Range with integers excludes the upper bound, so 0 to 99 is drawn and 0
                // to 4 count as critical: a 5 in 100 chance.
                bool isCritical = Random.Range(0, 100) < 5 ? true : false;

                int totalAttackPower = buffedAttack;

                if (isCritical)
                {
                    // A critical adds half the attack, truncated: attack 7 becomes 7 + (int)3.5 =
                    // 10, while attack 1 gains (int)0.5 = 0 and stays 1.
                    totalAttackPower += (int)(totalAttackPower * 0.5f);
                    pm.pum.MakeCanvasMessageHud(pm.prm.player.transform, LanguageManager.Instance.GetTranslate("ui_critical"), Color.red, Vector3.zero);
                }

                // The shooter's tag is passed along as the source; for the player itself,
                // TakeDamage ignores any source equal to "Player".
                projectile.Init(impactMapNode, direction, totalAttackPower, weapon.projectileRange,
                3f, true, true, attackMask, this.gameObject.tag);
                SoundManager.Instance.Play("bow_release");
            }
        }
        
        /// <summary>
        /// Casts wand missiles without a critical roll. Burnt and bone wands fire one missile
        /// straight ahead, tomb wands fire two diagonal missiles from the cells beside the impact
        /// cell, and ghost wands pass both tests and fire all three. Unlike FireProjectile it never
        /// touches remainProjectile.
        /// </summary>
        private void FireWandMissile(WeaponType weaponType)
        {
            MapNode impactMapNode = GetInteractionGrid(direction, pm.mm.map);

            // These defaults keep both side missiles on the impact cell heading Up when the facing
            // is not one of the four cardinal directions.
            MapNode adjacentNode1 = impactMapNode; // to fire more than one missile
            MapNode adjacentNode2 = impactMapNode; // to fire more than one missile
            Direction adjacentDirection1 = Direction.Up;
            Direction adjacentDirection2 = Direction.Up;

            // Set Adjacent Node and Direction
            if (direction == Direction.Up)
            {
                // Side cells sit across the facing: facing Up with the impact cell at (4,2) gives
                // (3,2) heading UpLeft and (5,2) heading UpRight. The other three cases rotate the
                // same pattern.
                adjacentNode1 = new MapNode(impactMapNode.x - 1, impactMapNode.y);
                adjacentNode2 = new MapNode(impactMapNode.x + 1, impactMapNode.y);
                adjacentDirection1 = Direction.UpLeft;
                adjacentDirection2 = Direction.UpRight;
            }
            else if (direction == Direction.Right)
            {
                adjacentNode1 = new MapNode(impactMapNode.x, impactMapNode.y - 1);
                adjacentNode2 = new MapNode(impactMapNode.x, impactMapNode.y + 1);
                adjacentDirection1 = Direction.UpRight;
                adjacentDirection2 = Direction.DownRight;
            }
            else if (direction == Direction.Down)
            {
                adjacentNode1 = new MapNode(impactMapNode.x + 1, impactMapNode.y);
                adjacentNode2 = new MapNode(impactMapNode.x - 1, impactMapNode.y);
                adjacentDirection1 = Direction.DownRight;
                adjacentDirection2 = Direction.DownLeft;
            }
            else if (direction == Direction.Left)
            {
                adjacentNode1 = new MapNode(impactMapNode.x, impactMapNode.y + 1);
                adjacentNode2 = new MapNode(impactMapNode.x, impactMapNode.y - 1);
                adjacentDirection1 = Direction.DownLeft;
                adjacentDirection2 = Direction.UpLeft;
            }

            // 지팡이가 토분족, 유령족일때 발사
            if (weaponType == WeaponType.wand_burnt || weaponType == WeaponType.wand_bone || weaponType == WeaponType.wand_ghost)
            {
                // The straight missile uses the player's facing and the same buffedAttack as the
                // side missiles.
                Projectile projectile = Instantiate(wandProjectile);
                projectile.Init(impactMapNode, direction, buffedAttack, weapon.projectileRange,
                    1.5f, true, false, attackMask, this.gameObject.tag);
            }

            // 지팡이가 돌사람, 유령족일때 발사
            if (weaponType == WeaponType.wand_tomb || weaponType == WeaponType.wand_ghost)
            {
                Projectile projectile1 = Instantiate(wandProjectile);
                Projectile projectile2 = Instantiate(wandProjectile);
                int totalAttackPower = buffedAttack;
                projectile1.Init(adjacentNode1, adjacentDirection1, totalAttackPower, weapon.projectileRange,
                    1.5f, true, false, attackMask, this.gameObject.tag);
                projectile2.Init(adjacentNode2, adjacentDirection2, totalAttackPower, weapon.projectileRange,
                    1.5f, true, false, attackMask, this.gameObject.tag);
            }

            SoundManager.Instance.Play("magic3");
        }

        /// <summary>
        /// Places a bomb prefab at the world position of the player's current cell and passes that
        /// same cell to Bomb.Init.
        /// </summary>
        public void InstallBomb()
        {
            Bomb bomb = Instantiate(bombPrefab, pm.mm.GetPositionFromMapNode(mapNode), Quaternion.identity);
            bomb.Init(mapNode);
        }

        #region 무기, 방어구 데이터
        /// <summary>
        /// Returns the slot's item when it is a weapon. Otherwise it builds the fist fallback on
        /// every access: it looks up "fist", assigns fresh stats, overwrites attack with
        /// characterData.attack and recomputes the range. Code that reads weapon several times in a
        /// row repeats this work each time.
        /// </summary>
        public WeaponModel weapon
        {
            get
            {
                if (pm.prm.weaponSlot.itemType == ItemType.weapon)
                {
                    return (WeaponModel)pm.prm.weaponSlot.itemData;
                }
                else
                {
                    WeaponModel weaponModel = RepositoryManager.Instance.weaponDictionary["fist"];
                    weaponModel.stats = RepositoryManager.Instance.GetItemStats("fist");

                    weaponModel.stats.attack = characterData.attack;
                    // The range must be rebuilt here because IsEnemyInRange and GetAttackGrid walk
                    // weapon.range to find the cells a fist reaches.
                    weaponModel.InitRange(); //이런 경우엔 공격 범위 계산 해야 함 - 주먹 공격범위 이슈 24.04.15 - 해결

                    return weaponModel;
                }
            }
        }

        /// <summary>
        /// Same pattern as weapon. It returns the slot's tool when the slot holds a tool, else the
        /// "hand" model with repository stats and efficiency from characterData, which Attack uses
        /// as bare-hand damage against trees and rocks.
        /// </summary>
        public ToolModel tool
        {
            get
            {
                if (pm.prm.toolSlot.itemType == ItemType.tool)
                {
                    return (ToolModel)pm.prm.toolSlot.itemData;
                }
                else
                {
                    ToolModel toolModel = RepositoryManager.Instance.toolDictionary["hand"];
                    toolModel.stats = RepositoryManager.Instance.GetItemStats("hand");
                    toolModel.stats.efficiency = characterData.efficiency;

                    return toolModel;
                }
            }
        }

        /// <summary>
        /// Falls back to the "body" entry. The itemId "body" is how CheckItemGetCo and
        /// UseEquipmentDurability tell that no real armor is worn; shield and helmet below use
        /// "lefthand" and "head" the same way.
        /// </summary>
        public ArmorModel armor
        {
            get
            {
                if (pm.prm.armorSlot.itemType == ItemType.armor)
                {
                    return (ArmorModel)pm.prm.armorSlot.itemData;
                }
                else
                {
                    ArmorModel armorModel = RepositoryManager.Instance.armorDictionary["body"];
                    armorModel.stats = RepositoryManager.Instance.GetItemStats("body");
                    return armorModel;
                }
            }
        }

        public ShieldModel shield
        {
            get
            {
                if (pm.prm.shieldSlot.itemType == ItemType.shield)
                {
                    return (ShieldModel)pm.prm.shieldSlot.itemData;
                }
                else
                {
                    ShieldModel shieldModel = RepositoryManager.Instance.shieldDictionary["lefthand"];
                    shieldModel.stats = RepositoryManager.Instance.GetItemStats("lefthand");
                    return shieldModel;
                }
            }
        }

        public HelmetModel helmet
        {
            get
            {
                if (pm.prm.helmetSlot.itemType == ItemType.helmet)
                {
                    return (HelmetModel)pm.prm.helmetSlot.itemData;
                }
                else
                {
                    HelmetModel helmetModel = RepositoryManager.Instance.helmetDictionary["head"];
                    helmetModel.stats = RepositoryManager.Instance.GetItemStats("head");
                    return helmetModel;
                }
            }
        }
        #endregion

        /// <summary>
        /// Must run before DamageEffectCo, which reads bodyRenderer and originalMaterial. It needs
        /// at least one renderer under body, because originalMaterial comes from index 0.
        /// </summary>
        public void InitRendererArray()
        {
            bodyRenderer = body.GetComponentsInChildren<Renderer>(true);
            originalMaterial = bodyRenderer[0].material;

            bodyMaterial = new Material[bodyRenderer.Length];

            for (int i = 0; i < bodyRenderer.Length; i++)
            {
                // Each copy is a separate Material built from the renderer's current one, so later
                // edits to a copy do not change the renderer's own material.
                bodyMaterial[i] = new Material(bodyRenderer[i].material);
            }
        }

        /// <summary>
        /// characterData is assigned before the base Init runs, so the fist and hand fallbacks have
        /// their attack and efficiency from the start.
        /// </summary>
        public void Init(MapNode _mapNode, Direction _direction, CharacterModel _characterData)
        {
            characterData = _characterData;
            Init(_mapNode, _direction);
        }

        /// <summary>
        /// Handles one touch input. It works out a target cell and facing, then in this order tries
        /// interacting with a field thing in front, attacking an enemy in weapon range, and finally
        /// stepping or turning. Each branch that acts returns, so at most one of these happens per
        /// input. Input is dropped while an attack, move or rotation is running, after stage clear,
        /// or while the craft panel is open.
        /// </summary>
        public void Action(TouchInput input)
        {
            if(isPlayerAttacking || isCharacterMoving || isCharacterRotating || pm.isStageCleared || pm.pum.isCraftPanelOpend || pm.isStageCleared)
            {
                return;
            }

            // -1 stays when the input sets no cell, for example a tap under a control type other
            // than fourswipe or swipe2. The bounds test at the end then treats the target as off
            // the board, and the player only turns.
            int newPositionX = -1;
            int newPositionY = -1;
            Direction finalDirection = this.direction;

            if (input == TouchInput.SwipeUp)
            {
                // Grid y grows downward: from (3,5) an up swipe targets (3,4) and a down swipe
                // targets (3,6).
                newPositionX = mapNode.x;
                newPositionY = mapNode.y - 1;
                finalDirection = Direction.Up;
            }

            else if (input == TouchInput.SwipeRight)
            {
                newPositionX = mapNode.x + 1;
                newPositionY = mapNode.y;
                finalDirection = Direction.Right;
            }

            else if (input == TouchInput.SwipeDown)
            {
                newPositionX = mapNode.x;
                newPositionY = mapNode.y + 1;
                finalDirection = Direction.Down;
            }

            else if (input == TouchInput.SwipeLeft)
            {
                newPositionX = mapNode.x - 1;
                newPositionY = mapNode.y;
                finalDirection = Direction.Left;
            }

            else if (input == TouchInput.Tap)
            {
                // controlType에 따른 분기 처리
                if(pm.im.controlType == ControlType.fourswipe)
                {
                    // Under fourswipe a tap is a step Up; under swipe2 it is a step in whatever
                    // direction the player already faces.
                    newPositionX = mapNode.x;
                    newPositionY = mapNode.y - 1;
                    finalDirection = Direction.Up;
                }
                else if (pm.im.controlType == ControlType.swipe2)
                {
                    if (direction == Direction.Up)
                    {
                        newPositionX = mapNode.x;
                        newPositionY = mapNode.y - 1;
                        finalDirection = Direction.Up;
                    }

                    else if (direction == Direction.Right)
                    {
                        newPositionX = mapNode.x + 1;
                        newPositionY = mapNode.y;
                        finalDirection = Direction.Right;
                    }

                    else if (direction == Direction.Down)
                    {
                        newPositionX = mapNode.x;
                        newPositionY = mapNode.y + 1;
                        finalDirection = Direction.Down;
                    }

                    else if (direction == Direction.Left)
                    {
                        newPositionX = mapNode.x - 1;
                        newPositionY = mapNode.y;
                        finalDirection = Direction.Left;
                    }
                }
            }

            // Check Enemy Impact
            bool enemyImpact = IsEnemyInRange(weapon, finalDirection, pm.mm.map);
            // Check FieldThing Impact
            var thingType = IsThingFrontOfPlayer(finalDirection, pm.mm.map);

            // The thing and enemy checks look from the current cell along finalDirection. Traps
            // and empty cells skip this interaction block, so the player may walk onto a trap. A
            // thing takes priority over an enemy because each handled thing returns before the
            // enemy check.
            if (thingType != ThingType.none && thingType != ThingType.trap)
            {
                // If there is a FieldThing that can be interactive
                if (thingType == ThingType.chest)
                {
                    // Chests open without a control-type check and without using a weapon;
                    // OpenChest is called on every object listed at the target cell.
                    RotateBody(finalDirection, rotationDuration * 0.5f, true, true);
                    SetAnimatorTrigger("interact", true);

                    List<GameObject> objects = pm.om.GetObjectsFromDic(new MapNode(newPositionX, newPositionY));
                    foreach (var o in objects)
                    {
                        var chest = o.GetComponent<Chest>();
                        chest.OpenChest();
                    }
                    return;
                }
                else if (thingType == ThingType.weapon)
                {
                    // controlType에 따른 분기 처리
                    if(pm.im.controlType == ControlType.fourswipe || pm.im.controlType == ControlType.swipe2)
                    {
                        // Set WeaponSlot
                        pm.prm.SetWeaponOrToolToPlayer(pm.prm.weaponSlot.itemData);

                        // The weapon slot item is put in the player's hand first, so the weapon
                        // getter below reads the slot's weapon or the fist fallback.
                        RotateBody(finalDirection, rotationDuration * 0.5f, true, true);

                        // This reduces to !isReloadingType || remainProjectile > 0. Melee weapons
                        // always attack, while a bow, crossbow or shotgun with 0 shots left only
                        // turns toward the thing and returns.
                        if(!weapon.isReloadingType || (weapon.isReloadingType && remainProjectile > 0))
                        {
                            // Each weapon family maps to one animation trigger, and shotgun shares
                            // the bow trigger. isPlayerAttacking is set only when a family
                            // matches, and SetAnimatorTrigger applies the weapon's attack speed.
                            if(weapon.weaponType == WeaponType.longsword || weapon.weaponType == WeaponType.warhammer
                                || weapon.weaponType == WeaponType.dagger || weapon.weaponType == WeaponType.fist)
                            {
                                isPlayerAttacking = true;
                                SetAnimatorTrigger("attack_sword", false);
                            }

                            else if(weapon.weaponType == WeaponType.staff_short || weapon.weaponType == WeaponType.staff_long
                                || weapon.weaponType == WeaponType.staff_battle || weapon.weaponType == WeaponType.staff_war)
                            {
                                isPlayerAttacking = true;
                                SetAnimatorTrigger("attack_staff", false);
                            }

                            else if(weapon.weaponType == WeaponType.wand_burnt || weapon.weaponType == WeaponType.wand_bone
                                || weapon.weaponType == WeaponType.wand_tomb || weapon.weaponType == WeaponType.wand_ghost )
                            {
                                isPlayerAttacking = true;
                                SetAnimatorTrigger("attack_wand", false);
                            }

                            else if(weapon.weaponType == WeaponType.broadsword || weapon.weaponType == WeaponType.waraxe)
                            {
                                isPlayerAttacking = true;
                                SetAnimatorTrigger("attack_mittelhau", false);
                            }

                            else if(weapon.weaponType == WeaponType.bow || weapon.weaponType == WeaponType.crossbow
                                || weapon.weaponType == WeaponType.shotgun)
                            {
                                isPlayerAttacking = true;
                                SetAnimatorTrigger("attack_bow", false);
                            }

                            else if(weapon.weaponType == WeaponType.spear)
                            {
                                isPlayerAttacking = true;
                                SetAnimatorTrigger("attack_spear", false);
                            }
                        }
                        // Returns whether or not an attack started. Under any other control type,
                        // the weapon-thing case falls through to the enemy check and the move
                        // logic.
                        return;
                    }
                }
                else if (thingType == ThingType.tree)
                {
                    // Set ToolSlot
                    pm.prm.SetWeaponOrToolToPlayer(pm.prm.toolSlot.itemData);

                    // Trees and rocks put the tool slot item in hand and play the sword trigger as
                    // an interaction, which forces normal animation speed. If no Tree component is
                    // found among the objects, the code falls through to the enemy and move
                    // checks.
                    List<GameObject> objects = pm.om.GetObjectsFromDic(new MapNode(newPositionX, newPositionY));
                    foreach (var o in objects)
                    {
                        Tree tree = o.GetComponent<Tree>();
                        if(tree != null)
                        {
                            RotateBody(finalDirection, rotationDuration * 0.5f, true, true);
                            isPlayerAttacking = true;
                            SetAnimatorTrigger("attack_sword", true);
                            
                            return;
                        }
                    }
                }

                else if (thingType == ThingType.rock)
                {
                    // Set ToolSlot
                    pm.prm.SetWeaponOrToolToPlayer(pm.prm.toolSlot.itemData);

                    List<GameObject> objects = pm.om.GetObjectsFromDic(new MapNode(newPositionX, newPositionY));
                    foreach (var o in objects)
                    {
                        Rock rock = o.GetComponent<Rock>();
                        if(rock != null)
                        {
                            RotateBody(finalDirection, rotationDuration * 0.5f, true, true);
                            isPlayerAttacking = true;
                            SetAnimatorTrigger("attack_sword", true);
                            
                            return;
                        }
                    }
                }

                else if (thingType == ThingType.sign)
                {
                    List<GameObject> objects = pm.om.GetObjectsFromDic(new MapNode(newPositionX, newPositionY));
                    foreach (var o in objects)
                    {
                        var sign = o.GetComponent<Sign>();
                        if (sign != null)
                        {
                            // Moving from the current cell to itself plays the move trigger and
                            // runs MoveCharacter's callbacks without changing cells. The
                            // full-length turn then faces the sign before its notice shows.
                            // Shrine, NPC and door interactions use the same sequence.
                            MovePlayer(new MapNode(mapNode.x, mapNode.y), new MapNode(mapNode.x, mapNode.y), false, true);
                            RotateBody(finalDirection, rotationDuration, true, false);
                            sign.Notice(sign.title, sign.message);
                            return;
                        }
                    }
                }

                else if (thingType == ThingType.shrine)
                {
                    List<GameObject> objects = pm.om.GetObjectsFromDic(new MapNode(newPositionX, newPositionY));
                    foreach (var o in objects)
                    {
                        var shrine = o.GetComponent<Shrine>();
                        if (shrine != null)
                        {
                            MovePlayer(new MapNode(mapNode.x, mapNode.y), new MapNode(mapNode.x, mapNode.y), false, true);
                            RotateBody(finalDirection, rotationDuration, true, false);
                            shrine.Interaction(true);
                            return;
                        }
                    }
                }

                else if (thingType == ThingType.npc)
                {
                    List<GameObject> objects = pm.om.GetObjectsFromDic(new MapNode(newPositionX, newPositionY));
                    foreach (var o in objects)
                    {
                        var npc = o.GetComponent<NPC>();
                        if (npc != null)
                        {
                            MovePlayer(new MapNode(mapNode.x, mapNode.y), new MapNode(mapNode.x, mapNode.y), false, true);
                            RotateBody(finalDirection, rotationDuration, true, false);
                            // The NPC is turned using the player's facing before its Interaction
                            // runs.
                            npc.FaceToPlayer(finalDirection);
                            npc.Interaction();
                            return;
                        }
                    }
                }

                // 문 상호작용
                else if (thingType == ThingType.door)
                {
                    Debug.Log("interaction with door");
                    List<GameObject> objects = pm.om.GetObjectsFromDic(new MapNode(newPositionX, newPositionY));
                    foreach (var o in objects)
                    {
                        var door = o.GetComponent<Door>();
                        if (door != null)
                        {
                            MovePlayer(new MapNode(mapNode.x, mapNode.y), new MapNode(mapNode.x, mapNode.y), false, true);
                            RotateBody(finalDirection, rotationDuration, true, false);
                            door.Interaction();
                            return;
                        }
                    }
                }
            }

            // If there is Enemy to attack
            // When player use projectile. First you have to reload before attack.
            if (enemyImpact)
            {
                // Same ammo rule as the weapon-thing branch. When it fails, or the control type is
                // neither fourswipe nor swipe2, the code drops to the move logic: an enemy in the
                // next cell makes the player only turn, while a free next cell lets it step.
                if(!weapon.isReloadingType || (weapon.isReloadingType && remainProjectile > 0))
                {
                    // Set WeaponSlot
                    // controlType에 따른 분기 처리
                    if(pm.im.controlType == ControlType.fourswipe || pm.im.controlType == ControlType.swipe2)
                    {
                        pm.prm.SetWeaponOrToolToPlayer(pm.prm.weaponSlot.itemData);

                        RotateBody(finalDirection, rotationDuration * 0.5f, true, true);
                        // Here the attacking flag is set before the trigger is chosen, and the
                        // half-length rotation turns the player toward the enemy while the
                        // animation starts.
                        isPlayerAttacking = true;

                        if (weapon.weaponType == WeaponType.longsword || weapon.weaponType == WeaponType.warhammer
                            || weapon.weaponType == WeaponType.dagger || weapon.weaponType == WeaponType.fist)
                        {
                            SetAnimatorTrigger("attack_sword", false);
                        }

                        else if (weapon.weaponType == WeaponType.staff_short || weapon.weaponType == WeaponType.staff_long
                            || weapon.weaponType == WeaponType.staff_battle || weapon.weaponType == WeaponType.staff_war)
                        {
                            SetAnimatorTrigger("attack_staff", false);
                        }

                        else if (weapon.weaponType == WeaponType.wand_burnt || weapon.weaponType == WeaponType.wand_bone
                            || weapon.weaponType == WeaponType.wand_tomb || weapon.weaponType == WeaponType.wand_ghost)
                        {
                            SetAnimatorTrigger("attack_wand", false);
                        }

                        else if (weapon.weaponType == WeaponType.broadsword || weapon.weaponType == WeaponType.waraxe)
                        {
                            SetAnimatorTrigger("attack_mittelhau", false);
                        }

                        else if (weapon.weaponType == WeaponType.bow || weapon.weaponType == WeaponType.crossbow
                                 || weapon.weaponType == WeaponType.shotgun)
                        {
                            SetAnimatorTrigger("attack_bow", false);
                        }

                        else if(weapon.weaponType == WeaponType.spear)
                        {
                            SetAnimatorTrigger("attack_spear", false);
                        }
                        // Returning here skips the move logic, so an attack never also moves the
                        // player.
                        return;
                    }
                }
            }
            
            // If Player try to get out from board or try to attack wall, just rotate player.
            if (newPositionX < 0 || pm.mm.map.width - 1 < newPositionX
                || newPositionY < 0 || pm.mm.map.height - 1 < newPositionY)
            {
                // Off-board targets, such as stepping left from x = 0 or right from x = width - 1,
                // move the player onto its own cell and turn it, leaving the grid unchanged.
                MovePlayer(new MapNode(mapNode.x, mapNode.y), new MapNode(mapNode.x, mapNode.y),
                    false, true);
                RotateBody(finalDirection, rotationDuration, true, false);
            }
            else
            {
                // A step is allowed only onto terrain below 9 whose object is empty, standable,
                // an item or a craft item. The old cell is cleared and the new one is claimed
                // before MovePlayer, so the grid already shows the move.
                if (pm.mm.map.terrain[newPositionX, newPositionY] < 9 &&
                   (pm.mm.map.objects[newPositionX, newPositionY] == (int)MapObjectType.empty ||
                   pm.mm.map.objects[newPositionX, newPositionY] == (int)MapObjectType.standable ||
                   pm.mm.map.objects[newPositionX, newPositionY] == (int)MapObjectType.item ||
                   pm.mm.map.objects[newPositionX, newPositionY] == (int)MapObjectType.craft ))
                {
                    pm.mm.map.SetObjectData(new MapNode(mapNode.x, mapNode.y), MapObjectType.empty);
                    pm.mm.map.SetObjectData(new MapNode(newPositionX, newPositionY), MapObjectType.player);

                    MovePlayer(new MapNode(mapNode.x, mapNode.y), new MapNode(newPositionX, newPositionY),
                        false, true);
                    RotateBody(finalDirection, rotationDuration, true, false);
                }
                else if (pm.mm.map.terrain[newPositionX, newPositionY] > 8)
                {
                    // Try to avoid NPC
                    MovePlayer(new MapNode(mapNode.x, mapNode.y), new MapNode(mapNode.x, mapNode.y), 
                        false, true);
                    // Terrain above 8 blocks the step whatever object the cell holds, so the
                    // player stays and turns.
                    RotateBody(finalDirection, rotationDuration, true, false);
                }
                else if (pm.mm.map.terrain[newPositionX, newPositionY] < 9 &&
                    pm.mm.map.objects[newPositionX, newPositionY] == (int)MapObjectType.nonstandable)
                {
                    // Try to avoid FieldThings
                    MovePlayer(new MapNode(mapNode.x, mapNode.y), new MapNode(mapNode.x, mapNode.y),
                        false, true);
                    // Terrain below 9 holding a nonstandable object also blocks: the player stays
                    // and turns.
                    RotateBody(finalDirection, rotationDuration, true, false);
                }
                else if(pm.mm.map.objects[newPositionX, newPositionY] == (int)MapObjectType.enemy)
                {
                    // Try to avoid enemy
                    MovePlayer(new MapNode(mapNode.x, mapNode.y), new MapNode(mapNode.x, mapNode.y),
                        false, true);
                    // An enemy on walkable terrain blocks the step too. A cell whose object type
                    // fits none of these branches gets neither a move nor a turn.
                    RotateBody(finalDirection, rotationDuration, true, false);
                    Debug.Log("!!!!!");
                }
                
            }
        }

        /// <summary>
        /// Every player move, real or in place, goes through here. It hides the attack grid, plays
        /// the move trigger, moves the character, schedules the pickup check at the destination,
        /// and re-renders terrain when the row crosses a sector boundary. Callers update the map
        /// grid themselves before calling, and force is passed straight to MoveCharacter.
        /// </summary>
        public void MovePlayer(MapNode beforeMapNode, MapNode afterMapNode, bool force, bool executeCallback)
        {
            // The grid stays hidden during the move; OnCharacterMoveComplete repositions it and
            // shows it again.
            pm.prm.SetAttackGridActive(false);
            // Passing true as the interaction flag keeps the move animation at normal speed and
            // flips the leg flag.
            SetAnimatorTrigger("move", true);
            MoveCharacter(afterMapNode.x, afterMapNode.y, force, false, executeCallback);

            // Runs even for in-place moves, so turning or interacting also re-checks the current
            // cell for items after moveDuration.
            CheckItemGet(afterMapNode.x, afterMapNode.y);

            // 스테이지 데이터 받아오기
            StageModel stageData = RepositoryManager.Instance.GetStageData(GameManager.Instance.currentStageNumber);

            // 맵 reset 결정
            int beforeSector = beforeMapNode.y / Map.sectorHeight;
            // Sectors are bands of Map.sectorHeight rows found by integer division: with a height
            // of h, rows 0 to h-1 are sector 0 and row h starts sector 1. Only a move across a
            // band edge re-renders terrain, though the stage data above is fetched on every move.
            int afterSector = afterMapNode.y / Map.sectorHeight;

            if (beforeSector != afterSector)
            {
                pm.mm.RenderTerrains(afterMapNode.y, stageData);
            }
        }

        /// <summary>
        /// After a completed move the attack grid follows the new cell and facing and is shown
        /// again. Stage events on the landing cell are processed after that.
        /// </summary>
        public override void OnCharacterMoveComplete()
        {
            pm.prm.SetAttackGridPosition(mapNode, direction);
            pm.prm.SetAttackGridActive(true);

            CheckStageEvent(pm.mm.map);
        }

        public override void OnCharacterMoveCompleteAlways()
        {
            SoundManager.Instance.Play("player_move");
        }

        /// <summary>
        /// A turn alone moves the attack grid to the new facing but does not re-enable it; only a
        /// finished move does that.
        /// </summary>
        public override void OnCharacterRotateComplete()
        {
            pm.prm.SetAttackGridPosition(mapNode, direction);
        }

        public void CheckItemGet(int _x, int _y)
        {
            StartCoroutine(CheckItemGetCo(_x, _y));
        }

        /// <summary>
        /// Waits one moveDuration so the player has reached the cell, then goes through the objects
        /// there. For an ordinary field item it queues the equipped piece of the same type to be
        /// dropped, unless that piece is a default or its slot is locked, and gives the new item.
        /// For a craft item it also checks the price against the coin balance. Queued drops are
        /// spawned on the player's cell after the loop.
        /// </summary>
        IEnumerator CheckItemGetCo(int _x, int _y)
        {
            yield return new WaitForSeconds(moveDuration);
            List<GameObject> objects = pm.om.GetObjectsFromDic(new MapNode(_x, _y));
            List<ObjectProperty> droppedItems = new List<ObjectProperty>();

            if (objects != null)
            {
                foreach (var o in objects)
                {
                    if (o != null && o.GetComponent<FieldItem>() != null)
                    {
                        FieldItem fieldItem = o.GetComponent<FieldItem>();

                        // The equipped piece of the same type is swapped out only when it is a
                        // real item. A fist or hand type, or the body, lefthand or head id, means
                        // nothing is equipped and nothing is dropped. Other item types go straight
                        // to GiveItemToPlayer.
                        if (!fieldItem.isCraftItem)
                        {
                            if (fieldItem.itemType == ItemType.weapon && this.weapon.weaponType != WeaponType.fist)
                            {
                                //마지막 화면이 인벤 페이지라면 플레이어한테 장비 지급 & 원래 손에 들고 있던 장비 슬롯 넣기 안 됨
                                if(pm.prm.equipmentSlots[pm.prm.weaponSlotIndex].isLocked)
                                {
                                    pm.pum.MakeCanvasMessageHud(transform, "slot is locked", Color.black, Vector3.zero);
                                    // A locked slot skips this field item completely: nothing is
                                    // swapped or picked up, and the item stays on the ground.
                                    continue;
                                }

                                // The drop keeps the slot's current durability, so the dropped
                                // piece comes back in the same worn state.
                                ObjectProperty objectProperty = new ObjectProperty();
                                objectProperty.objectId = weapon.itemId;
                                objectProperty.durability = pm.prm.weaponSlot.durability;
                                droppedItems.Add(objectProperty);
                            }

                            else if (fieldItem.itemType == ItemType.tool && this.tool.toolType != ToolType.hand)
                            {
                                if(pm.prm.equipmentSlots[pm.prm.toolSlotIndex].isLocked)
                                {
                                    pm.pum.MakeCanvasMessageHud(transform, "slot is locked", Color.black, Vector3.zero);
                                    continue;
                                }
                                ObjectProperty objectProperty = new ObjectProperty();
                                objectProperty.objectId = tool.itemId;
                                objectProperty.durability = pm.prm.toolSlot.durability;
                                droppedItems.Add(objectProperty);
                            }

                            else if (fieldItem.itemType == ItemType.armor && !this.armor.itemId.Equals("body"))
                            {
                                if(pm.prm.equipmentSlots[pm.prm.armorSlotIndex].isLocked)
                                {
                                    pm.pum.MakeCanvasMessageHud(transform, "slot is locked", Color.black, Vector3.zero);
                                    continue;
                                }
                                ObjectProperty objectProperty = new ObjectProperty();
                                objectProperty.objectId = armor.itemId;
                                objectProperty.durability = pm.prm.armorSlot.durability;
                                droppedItems.Add(objectProperty);
                            }

                            else if (fieldItem.itemType == ItemType.shield && !this.shield.itemId.Equals("lefthand"))
                            {
                                if(pm.prm.equipmentSlots[pm.prm.shieldSlotIndex].isLocked)
                                {
                                    pm.pum.MakeCanvasMessageHud(transform, "slot is locked", Color.black, Vector3.zero);
                                    continue;
                                }

                                ObjectProperty objectProperty = new ObjectProperty();
                                objectProperty.objectId = shield.itemId;
                                objectProperty.durability = pm.prm.shieldSlot.durability;
                                droppedItems.Add(objectProperty);
                            }

                            else if (fieldItem.itemType == ItemType.helmet && !this.helmet.itemId.Equals("head"))
                            {
                                if(pm.prm.equipmentSlots[pm.prm.helmetSlotIndex].isLocked)
                                {
                                    pm.pum.MakeCanvasMessageHud(transform, "slot is locked", Color.black, Vector3.zero);
                                    continue;
                                }
                                ObjectProperty objectProperty = new ObjectProperty();
                                objectProperty.objectId = helmet.itemId;
                                objectProperty.durability = pm.prm.helmetSlot.durability;
                                droppedItems.Add(objectProperty);
                            }

                            // On success the field item is flagged dead and a pickup message is
                            // shown. A false result leaves the item on the ground.
                            if (pm.prm.GiveItemToPlayer(new ItemModel(fieldItem.itemType, fieldItem.itemId, fieldItem.itemName, fieldItem.itemDesc, fieldItem.quantity, fieldItem.value), fieldItem.durability, fieldItem.quantity))
                            {
                                fieldItem.dead = true;
                                SoundManager.Instance.Play("equipment");

                                //아이템 출력을 itemModel로 수정
                                if(fieldItem.itemId.Equals("coin_yellow") || fieldItem.itemId.Equals("coin_red") || fieldItem.itemId.Equals("coin_blue"))
                                {
                                    // Coins show their repository value rather than the field
                                    // quantity, so the message tells how many coins were gained.
                                    ItemModel itemModel = RepositoryManager.Instance.itemDictionary[fieldItem.itemId];
                                    pm.pum.MakeCanvasMessageHud(transform, "+" + itemModel.value + " " + LanguageManager.Instance.GetTranslate("ui_coin"), Color.black, Vector3.zero);
                                }   
                                else
                                {
                                    pm.pum.MakeCanvasMessageHud(transform, "+" + fieldItem.quantity + " " + LanguageManager.Instance.GetTranslate(fieldItem.itemId), Color.black, Vector3.zero);
                                }
                                

                                // The info panel is refreshed only while it is open.
                                if (pm.pum.isInfoPanelActive)
                                {
                                    pm.pum.UpdateInfoPanel();
                                }
                            }
                        }
                        else
                        {
                            // Craft Item일 때!
                            string itemId = fieldItem.itemId;
                            // The price comes from the repository entry that matches the item's
                            // type and id.
                            ItemModel targetCraftItem = null;
                            if(fieldItem.itemType == ItemType.weapon)
                            {
                                targetCraftItem = RepositoryManager.Instance.weaponDictionary[itemId];
                            }
                            else if(fieldItem.itemType == ItemType.tool)
                            {
                                targetCraftItem = RepositoryManager.Instance.toolDictionary[itemId];
                            }
                            else if (fieldItem.itemType == ItemType.armor)
                            {
                                targetCraftItem = RepositoryManager.Instance.armorDictionary[itemId];
                            }
                            else if (fieldItem.itemType == ItemType.shield)
                            {
                                targetCraftItem = RepositoryManager.Instance.shieldDictionary[itemId];
                            }
                            else if (fieldItem.itemType == ItemType.helmet)
                            {
                                targetCraftItem = RepositoryManager.Instance.helmetDictionary[itemId];
                            }
                            else if (fieldItem.itemType == ItemType.potion)
                            {
                                targetCraftItem = RepositoryManager.Instance.potionDictionary[itemId];
                            }

                            // The comparison is inclusive: a balance of 10 covers a price of 10.
                            bool isEnough = ScoreManager.Instance.GetCoinBalance() >= targetCraftItem.price ? true : false;

                            // 원래 손에 들고 있던 장비 슬롯 넣기 안 됨 => 원복
                            if ((fieldItem.itemType == ItemType.weapon && pm.prm.equipmentSlots[pm.prm.weaponSlotIndex].isLocked)
                                || (fieldItem.itemType == ItemType.tool && pm.prm.equipmentSlots[pm.prm.toolSlotIndex].isLocked)
                                || (fieldItem.itemType == ItemType.armor && pm.prm.equipmentSlots[pm.prm.armorSlotIndex].isLocked)
                                || (fieldItem.itemType == ItemType.shield && pm.prm.equipmentSlots[pm.prm.shieldSlotIndex].isLocked)
                                || (fieldItem.itemType == ItemType.helmet && pm.prm.equipmentSlots[pm.prm.helmetSlotIndex].isLocked))
                            {
                                // A locked target slot wins over the coin check. The player is
                                // pushed back one cell away from its facing and told the slot is
                                // locked, and no coins are spent.
                                UnityEngine.Debug.Log("not enough coin");

                                // Facing Up pushes Down, Right pushes Left, and so on; a facing
                                // that is not cardinal keeps the Up default.
                                Direction reverseDirection = Direction.Up;

                                if(direction == Direction.Up)
                                {
                                    reverseDirection = Direction.Down;
                                }

                                else if(direction == Direction.Right)
                                {
                                    reverseDirection = Direction.Left;
                                }

                                else if(direction == Direction.Down)
                                {
                                    reverseDirection = Direction.Up;
                                }

                                else if(direction == Direction.Left)
                                {
                                    reverseDirection = Direction.Right;
                                }

                                // GetKnockBackMapNode returns the current cell when the cell
                                // behind is off the map or blocked, so the push may leave the
                                // player in place.
                                MapNode knockBackMapNode = GetKnockBackMapNode(reverseDirection);

                                // The grid is rewritten and both cells refreshed before
                                // MovePlayer, with force set to true for this push.
                                pm.mm.map.SetObjectData(mapNode, MapObjectType.empty);
                                pm.mm.map.SetObjectData(knockBackMapNode, MapObjectType.player);
                                pm.mm.map.UpdateGridValues(mapNode);
                                pm.mm.map.UpdateGridValues(knockBackMapNode);
                                MovePlayer(mapNode, knockBackMapNode, true, true);

                                pm.pum.MakeCanvasMessageHud(transform, "slot is locked", Color.black, Vector3.zero);
                                SoundManager.Instance.Play("material_shortage");
                            }
                            else if (isEnough)
                            {
                                SoundManager.Instance.Play("coin_use");

                                // Same swap rule as ordinary pickups, but without the lock check,
                                // because the branch above has already handled locked slots.
                                if (fieldItem.itemType == ItemType.weapon && this.weapon.weaponType != WeaponType.fist)
                                {
                                    ObjectProperty objectProperty = new ObjectProperty();
                                    objectProperty.objectId = weapon.itemId;
                                    objectProperty.durability = pm.prm.weaponSlot.durability;
                                    droppedItems.Add(objectProperty);
                                }

                                else if (fieldItem.itemType == ItemType.tool && this.tool.toolType != ToolType.hand)
                                {
                                    ObjectProperty objectProperty = new ObjectProperty();
                                    objectProperty.objectId = tool.itemId;
                                    objectProperty.durability = pm.prm.toolSlot.durability;
                                    droppedItems.Add(objectProperty);
                                }

                                else if (fieldItem.itemType == ItemType.armor && !this.armor.itemId.Equals("body"))
                                {
                                    ObjectProperty objectProperty = new ObjectProperty();
                                    objectProperty.objectId = armor.itemId;
                                    objectProperty.durability = pm.prm.armorSlot.durability;
                                    droppedItems.Add(objectProperty);
                                }

                                else if (fieldItem.itemType == ItemType.shield && !this.shield.itemId.Equals("lefthand"))
                                {
                                    ObjectProperty objectProperty = new ObjectProperty();
                                    objectProperty.objectId = shield.itemId;
                                    objectProperty.durability = pm.prm.shieldSlot.durability;
                                    droppedItems.Add(objectProperty);
                                }

                                else if (fieldItem.itemType == ItemType.helmet && !this.helmet.itemId.Equals("head"))
                                {
                                    ObjectProperty objectProperty = new ObjectProperty();
                                    objectProperty.objectId = helmet.itemId;
                                    objectProperty.durability = pm.prm.helmetSlot.durability;
                                    droppedItems.Add(objectProperty);
                                }

                                if (pm.prm.GiveItemToPlayer(new ItemModel(fieldItem.itemType, fieldItem.itemId, fieldItem.itemName, fieldItem.itemDesc, fieldItem.quantity, fieldItem.value), fieldItem.durability, fieldItem.quantity))
                                {
                                    // Coins are deducted only when the item is given.
                                    ScoreManager.Instance.RemoveCoinFromBalance(targetCraftItem.price);
                                    pm.pum.UpdateCoinUI(ScoreManager.Instance.GetCoinBalance());
                                    fieldItem.dead = true;
                                    SoundManager.Instance.Play("craft");

                                    pm.pum.MakeCanvasMessageHud(transform, "+" + fieldItem.quantity + " " + LanguageManager.Instance.GetTranslate(fieldItem.itemId), Color.black, Vector3.zero);
                                }

                                // Runs whether or not the item was given.
                                pm.om.UpdateCraftItemMessage();
                            }
                            else
                            {
                                // Too few coins: the same push-back as the locked case, then a
                                // speech bubble, the shortage sound, and the ad-and-coin panel
                                // shown with DisableAdAndCoinButton(5).
                                UnityEngine.Debug.Log("not enough coin");
                                Direction reverseDirection = Direction.Up;

                                if(direction == Direction.Up)
                                {
                                    reverseDirection = Direction.Down;
                                }

                                else if(direction == Direction.Right)
                                {
                                    reverseDirection = Direction.Left;
                                }

                                else if(direction == Direction.Down)
                                {
                                    reverseDirection = Direction.Up;
                                }

                                else if(direction == Direction.Left)
                                {
                                    reverseDirection = Direction.Right;
                                }

                                MapNode knockBackMapNode = GetKnockBackMapNode(reverseDirection);

                                pm.mm.map.SetObjectData(mapNode, MapObjectType.empty);
                                pm.mm.map.SetObjectData(knockBackMapNode, MapObjectType.player);
                                pm.mm.map.UpdateGridValues(mapNode);
                                pm.mm.map.UpdateGridValues(knockBackMapNode);
                                MovePlayer(mapNode, knockBackMapNode, true, true);

                                Speak(string.Empty, LanguageManager.Instance.GetTranslate("sc_player_notenoughcoin"));
                                SoundManager.Instance.Play("material_shortage");

                                pm.pum.adAndCoinWrapper.SetActive(true);
                                pm.pum.DisableAdAndCoinButton(5);
                                
                            }
                        }
                    }
                }
            }

            // Drops are spawned at mapNode as it is at this point, each with quantity 1 and its
            // saved durability.
            if (droppedItems.Count > 0)
            {
                for (int i = 0; i < droppedItems.Count; i++)
                {
                    pm.om.SpawnObject(mapNode, MapObjectType.item, droppedItems[i], droppedItems[i].durability, 1, false);
                }
            }
        }

        /// <summary>
        /// Wears one use off the equipped item of the given type; a fist or hand type and the body,
        /// lefthand and head ids are never worn. ProcessDurability returns what is left. Above 0,
        /// only the slot's durability display is refreshed. At 0 or below, the item is broken out
        /// of its slot and removed from the player, a break sound plays and the slot is unlocked.
        /// </summary>
        public void UseEquipmentDurability(ItemType itemType)
        {
            if(itemType == ItemType.weapon && weapon.weaponType != WeaponType.fist)
            {
                int durability = pm.prm.weaponSlot.ProcessDurability();

                // 슬롯 아이템의 내구도가 남아있을 경우 내구도 UI 갱신
                if(durability > 0 )
                {
                    pm.pum.UpdateSlotDurability(pm.prm.weaponSlotIndex);
                }

                // 슬롯 아이템이 소멸 : 슬롯 아이템 보유 해제, 손에 들고 있던 장비 소멸, Attack 그리드 갱신, 파괴 효과음, 파괴 알림
                else
                {
                    // Breaking the weapon leaves bare hands: the hand is cleared, the animator
                    // leaves the equipped state and the attack grid is updated.
                    pm.prm.BreakItemInSlot(pm.prm.weaponSlotIndex);
                    pm.prm.ClearWeaponOrToolFromPlayer();
                    animator.SetBool("isEquipped", false);
                    pm.prm.UpdateAttackGrid();
                    SoundManager.Instance.Play("block");
                    pm.pum.MakeCanvasMessageHud(pm.prm.player.transform, LanguageManager.Instance.GetTranslate("ui_" + itemType.ToString().ToLower()) + " broken", Color.red, new Vector3(0f, -1.5f, 0 ));
                    // The slot is unlocked after the break; CheckItemGetCo refuses pickups into
                    // locked slots.
                    pm.prm.equipmentSlots[pm.prm.weaponSlotIndex].isLocked = false;
                    capacityHUD.SetCapacityHUDActive(false);
                    
                    // A running reload is stopped so it cannot refill remainProjectile after the
                    // weapon is gone. remainProjectile itself keeps its current value.
                    if(reloadingCoroutine != null)
                    {
                        StopCoroutine(reloadingCoroutine);
                        isProjectileReloading = false;
                    }
                }
            }
            // 채집 도구용 슬롯
            else if(itemType == ItemType.tool && tool.toolType != ToolType.hand)
            {
                int durability = pm.prm.toolSlot.ProcessDurability();
                // 슬롯 아이템의 내구도가 남아있을 경우 내구도 UI 갱신
                if(durability > 0)
                {
                    pm.pum.UpdateSlotDurability(pm.prm.toolSlotIndex);
                }
                // 슬롯 아이템이 소멸 : 슬롯 아이템 보유 해제, 손에 들고 있던 장비 소멸(맨손이면 맨손 장비 가져오기), Attack 그리드 갱신, 파괴 효과음
                else
                {
                    pm.prm.BreakItemInSlot(pm.prm.toolSlotIndex);

                    // 맨손이면 맨손 장비 가져오기 -  attack 그리드도 한칸임
                    if(weapon.weaponType != WeaponType.fist)
                    {
                        // When a real weapon is still in the weapon slot, breaking the tool puts
                        // that weapon back in hand; with bare fists the hand is cleared instead.
                        pm.prm.SetWeaponOrToolToPlayer(weapon);
                    }
                    else
                    {
                        //어차피 origin 값을 기반으로 맨손을 세팅하기 때문에 슬롯이 맨손 인지 아닌지는 별도로 처리해 줄 필요가 없음 24.04.15 - 해결
                        pm.prm.ClearWeaponOrToolFromPlayer();
                        animator.SetBool("isEquipped", false);
                    }

                    SoundManager.Instance.Play("block");
                    pm.prm.equipmentSlots[pm.prm.toolSlotIndex].isLocked = false;
                }
            }

            // 방어구 슬롯
            else if(itemType == ItemType.armor && !armor.itemId.Equals("body"))
            {
                int durability = pm.prm.armorSlot.ProcessDurability();
                // 슬롯 아이템의 내구도가 남아있을 경우 내구도 UI 갱신
                if(durability > 0)
                {
                    pm.pum.UpdateSlotDurability(pm.prm.armorSlotIndex);
                }
                // 슬롯 아이템이 소멸 : 슬롯 아이템 보유 해제, 실제 장비 소멸, 파괴 효과음
                else
                {
                    // Armor, shield and helmet follow the same break sequence, each with its own
                    // clear call, and none of them touch the attack grid.
                    pm.prm.BreakItemInSlot(pm.prm.armorSlotIndex);
                    pm.prm.ClearArmorFromPlayer();
                    SoundManager.Instance.Play("block");
                    pm.prm.equipmentSlots[pm.prm.armorSlotIndex].isLocked = false;
                }
            }

            // 방패 슬롯
            else if(itemType == ItemType.shield && !shield.itemId.Equals("lefthand"))
            {
                int durability = pm.prm.shieldSlot.ProcessDurability();
                // 슬롯 아이템의 내구도가 남아있을 경우 내구도 UI 갱신
                if(durability > 0)
                {
                    pm.pum.UpdateSlotDurability(pm.prm.shieldSlotIndex);
                }
                // 슬롯 아이템이 소멸 : 슬롯 아이템 보유 해제, 실제 장비 소멸, 파괴 효과음
                else
                {
                    pm.prm.BreakItemInSlot(pm.prm.shieldSlotIndex);
                    pm.prm.ClearShieldFromPlayer();
                    SoundManager.Instance.Play("block");
                    pm.prm.equipmentSlots[pm.prm.shieldSlotIndex].isLocked = false;
                }
            }

            // 헬멧 슬롯
            else if(itemType == ItemType.helmet && !helmet.itemId.Equals("head"))
            {
                int durability = pm.prm.helmetSlot.ProcessDurability();
                // 슬롯 아이템의 내구도가 남아있을 경우 내구도 UI 갱신
                if(durability > 0)
                {
                    pm.pum.UpdateSlotDurability(pm.prm.helmetSlotIndex);
                }
                // 슬롯 아이템이 소멸 : 슬롯 아이템 보유 해제, 실제 장비 Default 생김 - Monkey Default
                else
                {
                    pm.prm.BreakItemInSlot(pm.prm.helmetSlotIndex);
                    pm.prm.ClearHelmetFromPlayer(true);
                    SoundManager.Instance.Play("block");
                    pm.prm.equipmentSlots[pm.prm.helmetSlotIndex].isLocked = false;
                }
            }
        }
        
        /// <summary>
        /// Applies the hit for the current facing, not the direction Action computed. A tree or
        /// rock in front is struck with the tool. Otherwise the weapon type decides: bows and
        /// crossbows shoot, wands cast, and all other weapons hit every cell of the attack grid.
        /// Each path that lands wears durability and starts AttackCo to release input.
        /// </summary>
        public void Attack()
        {
            ThingType impactThing = IsThingFrontOfPlayer(direction, pm.mm.map);

            // 만약 나무나 바위를 만났다면 Player한테 전용 도구가 없든 상관이 없이 실행!
            // 도구Dic은 hand, pickaxe, axe 풀 세팅인데 Default로 pickaxe를 장착하고 있기 때문에 
            // Weapon을 장착하지 않으면 채집 이펙트 출력이 안되는 현상이 있었음
            if (impactThing == ThingType.tree || impactThing == ThingType.rock)
            {
                // pickaxe -> axe 슬롯에 나무, axe -> pickaxe 슬롯 바위일 땐 원래 3으로 피해를 줬었지만 
                // 도끼와 곡괭이는 무기와 도구를 돌아가면서 장비하기 때문에 2배 넉백으로 다시 처리함
                MapNode interactionMapNode = GetInteractionGrid(direction, pm.mm.map);

                // Only the first tree or rock component among the objects on the front cell is
                // struck, and the method then returns.
                List<GameObject> objects = pm.om.GetObjectsFromDic(new MapNode(interactionMapNode.x, interactionMapNode.y));
                
                if(objects != null)
                {
                    foreach (var o in objects)
                    {
                        FieldThing fieldThing = o.GetComponent<FieldThing>();
                        if (fieldThing != null)
                        {
                            if (fieldThing.thingType == ThingType.tree)
                            {
                                Tree tree = (Tree)fieldThing;
                                // A matching tool deals double: an axe with efficiency 3 does 6 to
                                // a tree, while a pickaxe or bare hand does 3. Rocks mirror this
                                // with the pickaxe.
                                tree.TakeDamage(tool.toolType == ToolType.axe ? tool.stats.efficiency * 2 : tool.stats.efficiency, direction, false, this.gameObject.tag);

                                if(tool.toolType == ToolType.axe)
                                {
                                    SoundManager.Instance.Play("axe_chop");
                                }
                                else if(tool.toolType == ToolType.pickaxe)
                                {
                                    SoundManager.Instance.Play("punch");
                                }
                                else if(tool.toolType == ToolType.hand)
                                {
                                    SoundManager.Instance.Play("punch");
                                }

                                // Wear is charged to the tool slot; for a bare hand
                                // UseEquipmentDurability does nothing.
                                UseEquipmentDurability(ItemType.tool);
                                StartCoroutine(AttackCo());

                                return;
                            }

                            else if (fieldThing.thingType == ThingType.rock)
                            {
                                Rock rock = (Rock)fieldThing;
                                rock.TakeDamage(tool.toolType == ToolType.pickaxe ? tool.stats.efficiency * 2 : tool.stats.efficiency, direction, false, this.gameObject.tag);

                                if(tool.toolType == ToolType.pickaxe)
                                {
                                    SoundManager.Instance.Play("pickaxe_chop");
                                }
                                else if(tool.toolType == ToolType.axe)
                                {
                                    SoundManager.Instance.Play("punch");
                                }
                                else if(tool.toolType == ToolType.hand)
                                {
                                    SoundManager.Instance.Play("punch");
                                }

                                UseEquipmentDurability(ItemType.tool);
                                StartCoroutine(AttackCo());

                                return;
                            }
                        }
                    }
                }
            }
            else
            {
                // Slash - Weapon
                SlashEffect();

                // 활 또는 쇠뇌를 사용할 땐 원래 슬롯에 따른 모션이나 Attack Grid를 출력하지 않고 화살이 멀리 날아감
                if (this.weapon.weaponType == WeaponType.bow || this.weapon.weaponType == WeaponType.crossbow)
                {
                    // Bows and crossbows skip the attack grid, because the projectile carries the
                    // damage; the shot itself is counted inside FireProjectile.
                    FireProjectile();
                    UseEquipmentDurability(ItemType.weapon);
                    StartCoroutine(AttackCo());
                }

                // 지팡이 중 완드-종족일 땐 원래 슬롯에 따른 모션이나 Attack Grid를 출력하지 않고 발사체가 전방으로 날아감
                else if(this.weapon.weaponType == WeaponType.wand_burnt || this.weapon.weaponType == WeaponType.wand_bone
                    || this.weapon.weaponType == WeaponType.wand_tomb || this.weapon.weaponType == WeaponType.wand_ghost)
                {
                    // Wands do not use remainProjectile, so they never reload.
                    FireWandMissile(this.weapon.weaponType);
                    UseEquipmentDurability(ItemType.weapon);
                    StartCoroutine(AttackCo());
                }

                else
                {
                    // Other weapons damage every cell GetAttackGrid returns. For single-hit
                    // weapons that list already stops at the first enemy or wall.
                    List<MapNode> attackGrid = GetAttackGrid(weapon, direction, pm.mm.map);

                    // Staffs pass Direction.None to the enemy and object attack calls instead of
                    // the facing; all other weapons pass the facing.
                    if (this.weapon.weaponType == WeaponType.staff_short || this.weapon.weaponType == WeaponType.staff_long
                        || this.weapon.weaponType == WeaponType.staff_battle || this.weapon.weaponType == WeaponType.staff_war)
                    {
                        // 지팡이류는 반대로 Attack
                        pm.em.AttackOnGrids(attackGrid, false, buffedAttack, Direction.None, weapon.isKnockBack, this.gameObject.tag);
                        pm.om.AttackOnGrids(attackGrid, buffedAttack, Direction.None, weapon.isKnockBack, this.gameObject.tag);
                    }
                    else
                    {
                        // 원래대로 Attack
                        pm.em.AttackOnGrids(attackGrid, false, buffedAttack, direction, weapon.isKnockBack, this.gameObject.tag);
                        pm.om.AttackOnGrids(attackGrid, buffedAttack, direction, weapon.isKnockBack, this.gameObject.tag);
                    }

                    // 프로그램 강종을 발견하고 해결함... -24.04.14
                    if (this.weapon.weaponType != WeaponType.fist)
                    {
                        UseEquipmentDurability(ItemType.weapon);
                    }

                    // For a fist the durability call above is skipped, but AttackCo runs for every
                    // weapon here.
                    StartCoroutine(AttackCo());

                    // SE
                    if (weapon.weaponType == WeaponType.fist)
                    {
                        SoundManager.Instance.Play("dagger2");
                    }
                    else if (weapon.weaponType == WeaponType.dagger)
                    {
                        SoundManager.Instance.Play("dagger2");
                    }
                    else if (weapon.weaponType == WeaponType.longsword)
                    {
                        SoundManager.Instance.Play("dagger2");
                    }
                    else if (weapon.weaponType == WeaponType.broadsword)
                    {
                        SoundManager.Instance.Play("dagger2");
                    }
                    else if (weapon.weaponType == WeaponType.waraxe)
                    {
                        SoundManager.Instance.Play("dagger2");
                    }
                    else if (weapon.weaponType == WeaponType.warhammer)
                    {
                        SoundManager.Instance.Play("warhammer");
                    }
                    else if (weapon.weaponType == WeaponType.spear)
                    {
                        SoundManager.Instance.Play("dagger2");
                    }
                    else if(weapon.weaponType == WeaponType.staff_short || weapon.weaponType == WeaponType.staff_long
                        || weapon.weaponType == WeaponType.staff_battle || weapon.weaponType == WeaponType.staff_war)
                    {
                        SoundManager.Instance.Play("magic2");
                        // Magic V2 - Effecrt
                        StaffEffect(attackGrid, pm.mm.map, this.weapon.weaponType);
                    }
                    else if(weapon.weaponType == WeaponType.shotgun)
                    {
                        // The shotgun counts its shot after the grid hit, so the reload begins
                        // only after the last shell's damage has been applied.
                        UseProjectile();
                        SoundManager.Instance.Play("shotgun");
                    }
                }
            }
        }

        IEnumerator AttackCo()
        {
            // attackDuration은 SetAnimatorTrigger에서 Attack Response Time 값에 따라 다름
            // 캐릭터가 어느정도 바라본 이후 입력도 받게 되도록 시간/2로 처리함
            yield return new WaitForSeconds(attackDuration/2);
            // Input unlocks after half the attack duration: 0.2 s at normal speed (0.4 / 2), 0.1 s
            // at very fast and 0.3 s at very slow.
            isPlayerAttacking = false;
        }
        
        /// <summary>
        /// Rotates each range offset, written as if facing Up, into the facing and checks that map
        /// cell. Up keeps (x + nx, y + ny), Right maps to (x - ny, y + nx), Down to (x - nx, y -
        /// ny) and Left to (x + ny, y - nx). The offset (0, -1), one cell ahead when facing Up,
        /// becomes (x + 1, y) for Right and (x - 1, y) for Left. Off-map cells are skipped, and an
        /// empty range returns false.
        /// </summary>
        bool IsEnemyInRange(WeaponModel _weapon, Direction _direction, Map map)
        {
            foreach (MapNode n in _weapon.range)
            {
                // For a facing other than the four cardinal directions, the checked cell stays (0,
                // 0).
                MapNode positionWillBeDamaged = new MapNode(0, 0);

                if (_direction == Direction.Up)
                {
                    positionWillBeDamaged = new MapNode(mapNode.x + n.x, mapNode.y + n.y);
                }
                else if (_direction == Direction.Right)
                {
                    positionWillBeDamaged = new MapNode(mapNode.x - n.y, mapNode.y + n.x);
                }
                else if (_direction == Direction.Down)
                {
                    positionWillBeDamaged = new MapNode(mapNode.x - n.x, mapNode.y - n.y);
                }
                else if (_direction == Direction.Left)
                {
                    positionWillBeDamaged = new MapNode(mapNode.x + n.y, mapNode.y - n.x);
                }
                
                // if imapct position is out of range, don't check it
                if (positionWillBeDamaged.x < 0 || map.width <= positionWillBeDamaged.x ||
                    positionWillBeDamaged.y < 0 || map.height <= positionWillBeDamaged.y)
                {
                    continue;
                }

                // if range hits wall, stop and return false
                if (!_weapon.isMultipleHit)
                {
                    // Single-hit weapons scan in range-list order and stop at the first wall or
                    // enemy. A nonstandable cell before any enemy returns false even if an enemy
                    // stands further on.
                    if (pm.mm.map.objects[positionWillBeDamaged.x, positionWillBeDamaged.y] == (int)MapObjectType.nonstandable)
                    {
                        return false;
                    }

                    else if (pm.mm.map.objects[positionWillBeDamaged.x, positionWillBeDamaged.y] == (int)MapObjectType.enemy)
                    {
                        return true;
                    }
                }

                else
                {
                    // Multiple-hit weapons ignore walls and return true for any enemy in range.
                    if(pm.mm.map.objects[positionWillBeDamaged.x, positionWillBeDamaged.y] == (int)MapObjectType.enemy)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        
        /// <summary>
        /// Returns the type of the first FieldThing among the objects on the cell directly in
        /// front. It returns none when that cell is off the map or holds no FieldThing; other
        /// objects on the cell are ignored.
        /// </summary>
        ThingType IsThingFrontOfPlayer(Direction _direction, Map map)
        {
            MapNode positionFrontOfPlayer = new MapNode(0, 0);

            if (_direction == Direction.Up)
            {
                positionFrontOfPlayer = new MapNode(mapNode.x, mapNode.y - 1);
            }
            else if (_direction == Direction.Right)
            {
                positionFrontOfPlayer = new MapNode(mapNode.x + 1, mapNode.y);
            }
            else if (_direction == Direction.Down)
            {
                positionFrontOfPlayer = new MapNode(mapNode.x, mapNode.y + 1);
            }
            else if (_direction == Direction.Left)
            {
                positionFrontOfPlayer = new MapNode(mapNode.x - 1, mapNode.y);
            }

            // if position front of player is out of range, 
            if (positionFrontOfPlayer.x < 0 || map.width <= positionFrontOfPlayer.x ||
                positionFrontOfPlayer.y < 0 || map.height <= positionFrontOfPlayer.y)
            {
                return ThingType.none;
            }

            List<GameObject> objects = pm.om.GetObjectsFromDic(new MapNode(positionFrontOfPlayer.x, positionFrontOfPlayer.y));
            
            if(objects != null)
            {
                foreach (var o in objects)
                {
                    if (o.GetComponent<FieldThing>() != null)
                    {
                        FieldThing fieldThing = o.GetComponent<FieldThing>();
                        
                        return fieldThing.thingType;
                    }
                }
            }
            
            return ThingType.none;
        }

        /// <summary>
        /// Gives the cell one step in the given direction, or the player's own cell when that step
        /// leaves the map, without looking at what the cell holds. A non-cardinal direction yields
        /// (0, 0).
        /// </summary>
        public MapNode GetInteractionGrid( Direction _direction, Map map)
        {
            MapNode positionFrontOfPlayer = new MapNode(0, 0);

            if (_direction == Direction.Up)
            {
                positionFrontOfPlayer = new MapNode(mapNode.x, mapNode.y - 1);
            }
            else if (_direction == Direction.Right)
            {
                positionFrontOfPlayer = new MapNode(mapNode.x + 1, mapNode.y);
            }
            else if (_direction == Direction.Down)
            {
                positionFrontOfPlayer = new MapNode(mapNode.x, mapNode.y + 1);
            }
            else if (_direction == Direction.Left)
            {
                positionFrontOfPlayer = new MapNode(mapNode.x - 1, mapNode.y);
            }

            // if position front of player is out of range, 
            if (positionFrontOfPlayer.x < 0 || map.width <= positionFrontOfPlayer.x ||
                positionFrontOfPlayer.y < 0 || map.height <= positionFrontOfPlayer.y)
            {
                return mapNode;
            }

            else
            {
                return positionFrontOfPlayer;
            }
        }

        /// <summary>
        /// Builds the list of map cells a weapon hits, using the same offset rotation as
        /// IsEnemyInRange and dropping off-map cells. For single-hit weapons the list is cut after
        /// the first enemy or nonstandable cell, that cell included: cells A empty, B enemy, C
        /// empty give A and B. Multiple-hit weapons keep every in-map cell.
        /// </summary>
        List<MapNode> GetAttackGrid(WeaponModel _weapon, Direction _direction, Map map)
        {
            List<MapNode> attackGrid = new List<MapNode>();
            
            foreach(MapNode n in _weapon.range)
            {
                MapNode positionWillBeDamaged = new MapNode(0, 0);

                if (_direction == Direction.Up)
                {
                    positionWillBeDamaged = new MapNode(mapNode.x + n.x, mapNode.y + n.y);
                }
                else if (_direction == Direction.Right)
                {
                    positionWillBeDamaged = new MapNode(mapNode.x - n.y, mapNode.y + n.x);
                }
                else if (_direction == Direction.Down)
                {
                    positionWillBeDamaged = new MapNode(mapNode.x - n.x, mapNode.y - n.y);
                }
                else if (_direction == Direction.Left)
                {
                    positionWillBeDamaged = new MapNode(mapNode.x + n.y, mapNode.y - n.x);
                }
                
                // if imapct position is out of range, don't check it
                if (positionWillBeDamaged.x < 0 || map.width <= positionWillBeDamaged.x ||
                    positionWillBeDamaged.y < 0 || map.height <= positionWillBeDamaged.y)
                {
                    continue;
                }

                attackGrid.Add(positionWillBeDamaged);
            }

            // if range hits wall, stop and return false
            if (!_weapon.isMultipleHit)
            {
                List<MapNode> shortenAttackGrid = new List<MapNode>();
                foreach (MapNode n in attackGrid)
                {
                    shortenAttackGrid.Add(n);

                    if (map.objects[n.x, n.y] == (int)MapObjectType.enemy || map.objects[n.x, n.y] == (int)MapObjectType.nonstandable)
                    {
                        break;
                    }
                }
                return shortenAttackGrid;
            }

            else
            {
                return attackGrid;
            }
        }

        /// <summary>
        /// Ignores damage from a source equal to "Player", after death and while invincible.
        /// Otherwise armor, shield and helmet each lose one durability before the block roll, so
        /// they wear even on a block; the piece whose slot was last selected is worn last. A failed
        /// block shakes the camera, starts the flicker, may knock the player back, subtracts the
        /// damage and calls Die once health reaches 0.
        /// </summary>
        public override void TakeDamage(int damage, Direction _direction, bool isKnockBack, string from)
        {
            if(from.Equals("Player"))
            {
                return;
            }

            if (dead)
                return;

            if (isPlayerInvincible)
                return;

            if (pm.pum.lastSelectSlotIndex == pm.prm.helmetSlotIndex)
            {
                UseEquipmentDurability(ItemType.armor);
                UseEquipmentDurability(ItemType.shield);
                UseEquipmentDurability(ItemType.helmet);
            }
            else if (pm.pum.lastSelectSlotIndex == pm.prm.armorSlotIndex)
            {
                UseEquipmentDurability(ItemType.helmet);
                UseEquipmentDurability(ItemType.shield);
                UseEquipmentDurability(ItemType.armor);
            }
            else if (pm.pum.lastSelectSlotIndex == pm.prm.shieldSlotIndex)
            {
                UseEquipmentDurability(ItemType.helmet);
                UseEquipmentDurability(ItemType.armor);
                UseEquipmentDurability(ItemType.shield);
            }
            else
            {
                UseEquipmentDurability(ItemType.armor);
                UseEquipmentDurability(ItemType.shield);
                UseEquipmentDurability(ItemType.helmet);
            }

            // Block chance in percent is defense / 54 × 50, truncated. Defense 27 gives 25,
            // defense 54 gives 50, and 108 or more gives at least 100, which always blocks because
            // the roll is 0 to 99. Defense 0 never blocks.
            int blockChance = (int)(buffedDefense / 54f * 50f);
            bool blockSuccess = Random.Range(0, 100) < blockChance ? true : false;

            if (!blockSuccess)
            {
                pm.cc.Shake(0.05f, 0.2f);

                // Invincibility starts here, before health changes, so further hits are ignored
                // for the one-second flicker.
                DamageEffect();

                SoundManager.Instance.Play("player_damage");
                // if player is moving(cannot turned), hp will just decrease
                if (!isCharacterMoving && isKnockBack && health > damage)
                {
                    // Knockback pushes one cell along the direction the hit came in (_direction),
                    // not opposite to the player's facing. It happens only when the player is not
                    // mid-move, the hit asks for knockback and the damage is less than current
                    // health. With health 5 and damage 5 there is no push, and Die follows.
                    MapNode knockBackMapNode = GetKnockBackMapNode(_direction);

                    // The grid is updated and both cells refreshed before MovePlayer animates. If
                    // the current cell came back, the two writes leave the player marked where it
                    // was.
                    pm.mm.map.SetObjectData(mapNode, MapObjectType.empty);
                    pm.mm.map.SetObjectData(knockBackMapNode, MapObjectType.player);
                    pm.mm.map.UpdateGridValues(mapNode);
                    pm.mm.map.UpdateGridValues(knockBackMapNode);
                    MovePlayer(mapNode, knockBackMapNode, false, true);
                }

                pm.pum.MakeCanvasMessageHud(transform, damage.ToString(), Color.red, Vector3.zero);
                // Health is reduced after the damage number appears; the health UI then reads the
                // new value.
                health -= damage;
                pm.pum.UpdateHealthUI();

                if (health <= 0 && !dead)
                {
                    Die(from);
                }
            }
            else
            {
                // A successful block skips DamageEffect, so no invincibility follows a blocked
                // hit.
                pm.pum.MakeCanvasMessageHud(transform, LanguageManager.Instance.GetTranslate("ui_block"), Color.green, Vector3.zero);
                SoundManager.Instance.Play("block");
            }
        }

        /// <summary>
        /// Returns the neighbouring cell in the given direction if it is on the map, has terrain
        /// below 9 and holds an empty, standable, item or craft object, which is the same rule
        /// Action uses for a step. Otherwise it gives back the current cell's coordinates,
        /// including for a non-cardinal direction.
        /// </summary>
        public MapNode GetKnockBackMapNode(Direction _direction)
        {
            MapNode knockBackNode = new MapNode(mapNode.x, mapNode.y);

            if (_direction == Direction.Up)
            {
                knockBackNode.y--;
            }
            else if (_direction == Direction.Right)
            {
                knockBackNode.x++;
            }
            else if (_direction == Direction.Down)
            {
                knockBackNode.y++;
            }
            else if (_direction == Direction.Left)
            {
                knockBackNode.x--;
            }

            // To Check Exception Cases
            if (knockBackNode.x < 0 || pm.mm.map.width-1 < knockBackNode.x
                || knockBackNode.y < 0 || pm.mm.map.height-1 < knockBackNode.y)
            {
                return mapNode;
            }

            if (pm.mm.map.terrain[knockBackNode.x, knockBackNode.y] < 9 &&
                (pm.mm.map.objects[knockBackNode.x, knockBackNode.y] == (int)MapObjectType.empty ||
                pm.mm.map.objects[knockBackNode.x, knockBackNode.y] == (int)MapObjectType.standable ||
                pm.mm.map.objects[knockBackNode.x, knockBackNode.y] == (int)MapObjectType.item ||
                pm.mm.map.objects[knockBackNode.x, knockBackNode.y] == (int)MapObjectType.craft))
            {
                return knockBackNode;
            }
    
            return mapNode;
        }

        // true로 되어있어서 Animation에 위치 이동 이벤트로 처리함
        public void SlashEffect()
        {
            // Picks the effect rotation from the facing: Up 0°, Right 90°, Down 180°, Left 270°
            // around y. One effect is spawned on the front cell for broadsword, waraxe, longsword,
            // warhammer, spear and dagger, and other weapons spawn nothing. The front cell is
            // taken from pm.prm.player's facing.
            Quaternion rotation = Quaternion.identity;

            if(direction == Direction.Up)
            {
                rotation = Quaternion.Euler(0f, 0f, 0f);
            }

            else if(direction == Direction.Right)
            {
                rotation = Quaternion.Euler(0f, 90f, 0f);
            }

            else if(direction == Direction.Down)
            {
                rotation = Quaternion.Euler(0f, 180f, 0f);
            }

            else if(direction == Direction.Left)
            {
                rotation = Quaternion.Euler(0f, 270f, 0f);
            }

            GameObject effect = null;

            // 공격 방향 앞의 한 타일에 이펙트 출력
            if(this.weapon.weaponType == WeaponType.broadsword || this.weapon.weaponType == WeaponType.waraxe)
            {
                MapNode frontMapNode = GetInteractionGrid(pm.prm.player.direction, pm.mm.map);

                effect = Instantiate(broadSwordEffect, pm.mm.GetPositionFromMapNode(frontMapNode), rotation);
            }

            else if(this.weapon.weaponType == WeaponType.longsword || this.weapon.weaponType == WeaponType.warhammer)
            {
                MapNode frontMapNode = GetInteractionGrid(pm.prm.player.direction, pm.mm.map);

                effect = Instantiate(longSwordEffect, pm.mm.GetPositionFromMapNode(frontMapNode), rotation);
            }

            else if (this.weapon.weaponType == WeaponType.spear)
            {
                MapNode frontMapNode = GetInteractionGrid(pm.prm.player.direction, pm.mm.map);

                effect = Instantiate(spearEffect, pm.mm.GetPositionFromMapNode(frontMapNode), rotation);
            }

            if (this.weapon.weaponType == WeaponType.dagger)
            {
                MapNode frontMapNode = GetInteractionGrid(pm.prm.player.direction, pm.mm.map);

                effect = Instantiate(daggerEffect, pm.mm.GetPositionFromMapNode(frontMapNode), rotation);
            }

            if(effect != null)
            {
                // The child particle system's start colour is set to white.
                ParticleSystem particle = effect.GetComponentInChildren<ParticleSystem>();
                particle.startColor = Color.white;
            }
        }

        void StaffEffect(List<MapNode> attackGrid, Map map, WeaponType weaponType)
        {
            // Spawns one effect per attack-grid cell, with the colour chosen by the staff type. A
            // weapon that is not one of the four staffs spawns nothing.
            for(int i = 0; i < attackGrid.Count; i++)
            {
                Vector3 effectPosition = pm.mm.GetPositionFromMapNode(attackGrid[i]);

                if (weaponType == WeaponType.staff_short)
                {
                    Instantiate(yellowMagicEffect, effectPosition, Quaternion.identity);
                }

                else if (weaponType == WeaponType.staff_long)
                {
                    Instantiate(greenMagicEffect, effectPosition, Quaternion.identity);
                }

                else if (weaponType == WeaponType.staff_battle)
                {
                    Instantiate(blueMagicEffect, effectPosition, Quaternion.identity);
                }

                else if (weaponType == WeaponType.staff_war)
                {
                    Instantiate(redMagicEffect, effectPosition, Quaternion.identity);
                }
            }
        }
        
        // Damage Effect
        public void DamageEffect()
        {
            // The invincible flag is raised before the coroutine starts, so it is already set for
            // the rest of the current TakeDamage call.
            isPlayerInvincible = true;
            StartCoroutine(DamageEffectCo());
        }

        IEnumerator DamageEffectCo()
        {
            // Eight cycles of 0.0625 s damaged plus 0.0625 s original last 8 × 0.125 = 1 second,
            // and invincibility ends after that. Renderers on the EquipItem layer are skipped both
            // ways, so equipment keeps its own material.
            for(int i = 0; i < 8; i++)
            {
                for(int j = 0; j < bodyRenderer.Length; j++)
                {
                    // Because Weapon Damage Can Be Reflected
                    if (bodyRenderer[j].gameObject.layer == LayerMask.NameToLayer("EquipItem"))
                        continue;

                    bodyRenderer[j].material = damagedMaterial;
                }

                yield return new WaitForSeconds(0.0625f);

                for(int j = 0; j < bodyRenderer.Length; j++)
                {
                    // Because Weapon Damage Can Be Reflected
                    if (bodyRenderer[j].gameObject.layer == LayerMask.NameToLayer("EquipItem"))
                        continue;

                    bodyRenderer[j].material = originalMaterial;
                }

                yield return new WaitForSeconds(0.0625f);
            }

            isPlayerInvincible = false;
        }
        
        // Death Effect
        // Animation Change
        // Player Fall
        protected override void Die(string from)
        {
            // dead and isPlayerDead are set first, so TakeDamage ignores further hits. If a revive
            // has already been used, the run ends: play stops, the death ring and attack grid are
            // hidden, the score is sent and the best score raised if beaten, then GameOver runs.
            // Otherwise the fall animation plays at normal speed, the dead panel falls and the
            // camera zooms to two below its basic size.
            dead = true;
            pm.prm.isPlayerDead = true;
            pm.lastHitFrom = from;

            if (GameManager.Instance.isPlayerRevived)
            {
                pm.isGamePlaying = false;
                deathRing.gameObject.SetActive(false);
                pm.prm.SetAttackGridActive(false);
                pm.pum.GameOverWithoutRevive();

                // Game Over 때만 점수 업데이트 - 부활 후 실패할 시 먹었던 별조각, 별은 그대로 유지
                // 탈출하면 점수에 자동 Sync - 부활 실패시 교신도 X 부활하고 탈출 후 종료해도 Sync가 되어야 함
                // 죽을 때 플랫폼 전송 다시 시도
                ScoreManager.Instance.SendScoreToPlatform(ScoreManager.Instance.GetScore());

                // 이번 판의 점수가 기존 최고 점수보다 높을 시 기록 업데이트
                if (ScoreManager.Instance.GetScore() > ScoreManager.Instance.GetBestScore())
                {
                    // The best score changes only when strictly beaten; a tie keeps the old
                    // record.
                    ScoreManager.Instance.SetBestScore(ScoreManager.Instance.GetScore());
                }

                pm.cc.clamp = false;
                pm.GameOver();
            }
            else
            {
                pm.isGamePlaying = false;
                animator.speed = 1f;
                animator.SetTrigger("fall");
                pm.prm.SetAttackGridActive(false);
                pm.pum.DeadPanelFall();

                pm.cc.clamp = false;
                pm.cc.Zoom(pm.cc.basicCameraSize - 2f, 1f);
            }
        }

        public void Speak(string title, string message)
        {
            // Null이면 생성하기, Null이 아니면 Message UI 업데이트
            if (messageHUD == null)
            {
                // The HUD is created once, attached to this transform, and later messages reuse it
                // through UpdateMessageUI.
                messageHUD = pm.pum.MakeMessageHUD(transform, title, message, hudOffset, false);
            }
            else
            {
                messageHUD.UpdateMessageUI(title, message);
            }
        }

        /// <summary>
        /// Runs after each completed move. It passes the message of every StageEvent on the current
        /// cell to ProcessStageEvent, in list order.
        /// </summary>
        private void CheckStageEvent(Map map)
        {
            // Try to find stageEvent
            List<GameObject> objects = pm.om.GetObjectsFromDic(new MapNode(mapNode.x, mapNode.y));

            if (objects != null)
            {
                foreach (var o in objects)
                {
                    if (o.GetComponent<StageEvent>() != null)
                    {
                        StageEvent stageEvent = o.GetComponent<StageEvent>();
                        
                        pm.ProcessStageEvent(stageEvent.message);
                    }
                }
            }
        }

        /// <summary>
        /// Sets animator speed and attackDuration together from the weapon's attack speed: very
        /// fast 2 with 0.2 s, fast 1.3333 with 0.3, normal 1 with 0.4, slow 0.8 with 0.5 and very
        /// slow 0.6666 with 0.6. Interactions override these with 1 and 0.4. A move trigger also
        /// flips the leg flag before firing. An attack speed outside these five keeps the previous
        /// values.
        /// </summary>
        void SetAnimatorTrigger(string name, bool isInteraction)
        {
            // 애니메이션 공격 속도 빠르게 하기
            // 장비별로 일괄 적용
            if(weapon.stats.attackSpeed == AttackSpeed.veryfast)
            {
                // Each pairing multiplies to about 0.4: 2 × 0.2, 1.3333 × 0.3, 0.8 × 0.5 and
                // 0.6666 × 0.6 all come to roughly 0.4, so attackDuration shrinks in step with the
                // faster animator.
                animator.speed = 2f;
                attackDuration = 0.2f; 
            }
                
            else if(weapon.stats.attackSpeed == AttackSpeed.fast)
            {
                animator.speed = 1.3333f;
                attackDuration = 0.3f; 
            }

            else if(weapon.stats.attackSpeed == AttackSpeed.normal)
            {
                animator.speed = 1f;
                attackDuration = 0.4f; 
            }

            else if(weapon.stats.attackSpeed == AttackSpeed.slow)
            {
                animator.speed = 0.8f;
                attackDuration = 0.5f; 
            }

            else if(weapon.stats.attackSpeed == AttackSpeed.veryslow)
            {
                animator.speed = 0.6666f;
                attackDuration = 0.6f; 
            }

            // 혹시 상호작용은 백업을 위해 예전처럼 유지할래 방금 전에 상호작용도 빠른 속도로 처리 했었음
            if(isInteraction)
            {
                // Interactions, moves included, ignore the weapon's speed and always use the
                // normal values.
                animator.speed = 1f;
                attackDuration = 0.4f;
            }

            if(name.Equals("move"))
            {
                // The bool is flipped before SetTrigger, so the animator sees the new leg for this
                // step.
                isRightLeg = !isRightLeg;
                animator.SetBool("isRightLeg", isRightLeg);
            }

            animator.SetTrigger(name);
        }
    }
}
