/*
 * A breakable map object that takes hits and, once broken, drops its contents and removes itself
 * from the map. TakeDamage handles only the sources "Player" and "Bomb": a hit breaks the box only
 * when the damage is at least the current health, which then drops to zero, and a weaker hit
 * leaves health unchanged. Die sets the dead flag, and the next Update sees it and runs
 * DestroyBox.
 */
using UnityEngine;
using SYNONEX;

namespace Zentabex
{
    public class Box : FieldThing, IDamageable
    {
        public string contents;                 // 내부 물건
        public int startingHealth;              // 최대 hp
        public int health;                      // 현재 hp        
        /// <summary>
        /// Set only by Die; Update checks it every frame and calls DestroyBox, so the box is
        /// removed on the Update after the breaking hit.
        /// </summary>
        public bool dead;                       // 죽었는지 판별
        public HealthHUD healthHUD;             // hp ui 오브젝트 
        public Vector3 hudOffset;               // hp ui 오프셋
        public ParticleSystem deathEffect;      // 파괴 이펙트

        #region Unity Methods
        private void Update()
        {
            if(dead)
            {
                DestroyBox();
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// 박스 초기화
        /// </summary>
        /// <param name="_grid"></param>
        /// <param name="_direction"></param>
        /// <param name="_contents"></param>
        public void Init(MapNode _grid, Direction _direction, string _contents)
        {
            // Calls the two-argument FieldThing Init, then refills health from startingHealth, so
            // startingHealth must already hold the maximum when Init runs.
            Init(_grid, _direction);
            this.health     = this.startingHealth;
            this.contents   = _contents;
        }

        /// <summary>
        /// 데미지 받기
        /// </summary>
        /// <param name="damage"></param>
        /// <param name="_direction"></param>
        /// <param name="isKnockBack"></param>
        /// <param name="from"></param>
        public virtual void TakeDamage(int damage, Direction _direction, bool isKnockBack, string from)
        {
            // Case Player
            if (from.Equals("Player"))
            {
                // The HUD is created on the first player hit, and only while the box is alive;
                // bomb hits never create one.
                if (healthHUD == null && !dead)
                {
                    healthHUD           = pm.pum.MakeHealthHUD(this.gameObject.transform, startingHealth, hudOffset, false);
                }

                if (healthHUD != null)
                    healthHUD.UpdateHealthUI(health, startingHealth);

                // Example: with health 3, a hit of 3 or more sets health to 0 and breaks the box,
                // while a hit of 2 leaves health at 3, has the player speak the translated
                // sc_box_msg1 text and plays box_notbreak.
                if (damage >= health)
                {
                    // 박스 부서짐
                    pm.pum.MakeCanvasMessageHud(this.gameObject.transform, damage.ToString(), Color.red, Vector3.zero);
                    health          = 0;

                    // effect
                    DeathEffect(_direction);

                    // sfx
                    SoundManager.Instance.Play("box_break");
                }
                else
                {
                    // 부서지지 않음
                    pm.prm.player.Speak(string.Empty, LanguageManager.Instance.GetTranslate("sc_box_msg1"));

                    // sfx
                    SoundManager.Instance.Play("box_notbreak");
                }

                // 죽음
                if (health <= 0 && !dead)
                {
                    // The !dead guard runs Die, and with it the quest count, only once, even if a
                    // second breaking hit lands before DestroyBox removes the object.
                    Die(from);
                }
            }

            // Case Bomb
            if (from.Equals("Bomb"))
            {
                // Bomb hits use the same all-or-nothing rule but give no message or sound when the
                // damage is too small.
                if (damage >= health)
                {
                    // 박스 부서짐
                    pm.pum.MakeCanvasMessageHud(this.gameObject.transform, damage.ToString(), Color.red, Vector3.zero);

                    health          = 0;

                    // effect
                    DeathEffect(_direction);

                    // sfx
                    SoundManager.Instance.Play("box_break");
                }

                // 죽음
                if (health <= 0 && !dead)
                {
                    Die(from);
                }
            }

            
        }

        /// <summary>
        /// death effect
        /// </summary>
        /// <param name="_direction"></param>
        public void DeathEffect(Direction _direction)
        {
            if (deathEffect != null)
            {
                Quaternion quaternion   = Quaternion.identity;

                // Turns the particle about the y axis toward the hit direction: Up 0, Right 90,
                // Down 180 and Left 270 degrees, and any other Direction keeps the identity
                // rotation; it spawns half a unit above the box.
                if (_direction == Direction.Up)
                    quaternion          = Quaternion.Euler(0, 0, 0);
                else if (_direction == Direction.Right)
                    quaternion          = Quaternion.Euler(0, 90, 0);
                else if (_direction == Direction.Down)
                    quaternion          = Quaternion.Euler(0, 180, 0);
                else if (_direction == Direction.Left)
                    quaternion          = Quaternion.Euler(0, 270, 0);

                // effect, box -> particle
                Instantiate(deathEffect, transform.position + new Vector3(0, 0.5f, 0), quaternion);
            }
        }

        /// <summary>
        /// die method
        /// </summary>
        protected void Die(string from)
        {
            // destroy hp bar
            if (healthHUD != null)
                healthHUD.DestroyHealthHUD();

            // die
            dead        = true;

            // add quest value
            if (from.Equals("Player"))
            {
                // Only player kills advance the box quest, so boxes broken by bombs are not
                // counted.
                QuestManager.Instance.AddQuestValue("box");
            }
        }

        private void DestroyBox()
        {
            // A null or empty contents string drops nothing; otherwise an item with that id is
            // spawned on the box's node.
            if (contents != null && !contents.Equals(string.Empty))
            {
                // 아이템 생성
                ObjectProperty op   = new ObjectProperty();
                op.objectId         = contents;
                pm.om.SpawnObject(this.mapNode, MapObjectType.item, op, -1, 1, false);
            }

            // 기존 오브젝트 데이터 지움
            pm.om.RemoveObjectInDic(this.mapNode, this.gameObject.GetInstanceID());

            // 상자 지움
            pm.mm.map.SetObjectData(this.mapNode, MapObjectType.empty);
            // Marks the node's object type as empty first and then recomputes its grid values from
            // that new state.
            pm.mm.map.UpdateGridValues(this.mapNode);

            // box 파괴
            Destroy(this.gameObject);
        }
        #endregion
    }
}
