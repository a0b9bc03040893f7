/*
 * A map chest that opens once and, when destroyed, drops its contents item and removes itself from
 * the map's records. OpenChest and DestroyChest are separate calls, and nothing here requires the
 * chest to be opened before it is destroyed.
 */
using UnityEngine;
using SYNONEX;

namespace Zentabex
{
    public class Chest : FieldThing
    {
        public string contents;                 // contained item
        public bool isRequireKey;               // required key to open
        public bool dead;                       // Whether it's dead
        public Animator animator;        
        public ParticleSystem deathEffect;      
        private bool isChestOpened;           

        #region Unity Methods
        void Update()
        {
            
        }
        #endregion

        #region Methods
        /// <summary>
        /// 상자 초기화
        /// </summary>
        /// <param name="_grid"></param>
        /// <param name="_direction"></param>
        /// <param name="_contents"></param>
        public void Init(MapNode _grid, Direction _direction, string _contents)
        {
            Init(_grid, _direction);
            this.contents   = _contents;
        }

        /// <summary>
        /// open the chest
        /// </summary>
        public void OpenChest()
        {
            // isChestOpened lets the open trigger and the chest_open sound fire only on the first
            // call; later calls do nothing.
            if(!isChestOpened)
            {
                isChestOpened       = true;
                animator.SetTrigger("open");

                // sfx
                SoundManager.Instance.Play("chest_open");
            }            
        }

        /// <summary>
        /// destroy the chest
        /// </summary>
        public void DestroyChest()
        {
            // 파괴되는 이펙트

            if (deathEffect != null)
            {
                ParticleSystem clone = Instantiate(deathEffect, transform.position, Quaternion.identity);
                // The spawned effect is removed after twice its start lifetime multiplier, so a
                // multiplier of 1.5 gives 3 seconds.
                Destroy(clone.gameObject, clone.main.startLifetimeMultiplier * 2);
            }

            // 아이템 생성
            if (contents != null && !contents.Equals(string.Empty))
            {
                ObjectProperty op   = new ObjectProperty();
                op.objectId         = contents;
                // Uses the same drop rule as the box: null or empty contents spawns no item.
                pm.om.SpawnObject(this.mapNode, MapObjectType.item, op, -1, 1, false);
            }

            // 기존 오브젝트 데이터 지움
            pm.om.RemoveObjectInDic(this.mapNode, this.gameObject.GetInstanceID());

            // 상자 지움
            pm.mm.map.SetObjectData(this.mapNode, MapObjectType.empty);
            // Clears the node's object type and recomputes its grid values before the GameObject
            // is destroyed.
            pm.mm.map.UpdateGridValues(this.mapNode);

            // 상자 파괴
            Destroy(this.gameObject);
        }
        #endregion
    }
}
