using UnityEngine;

namespace Zentabex
{
    /// <summary>
    /// A door on the map grid. Closed, it blocks its cell and is a thing the player interacts
    /// with; open, its cell is walkable and it no longer stands in the player's way.
    /// </summary>
    public class Door : FieldThing, IDamageable
    {
        public bool isOpen;

        #region Unity Methods
        private void Start()
        {
            // A door saved open is spawned open; the saved map already holds its cell.
            if (isOpen)
            {
                SetDoorVisual();
            }
        }
        #endregion

        #region Methods
        public void Interaction()
        {
            // A boss stage's door is its gate: it opens when the boss falls (ObjectManager.OpenGate).
            if (pm.currentStageData.stageType == StageType.boss && !pm.om.isGateOpened)
            {
                return;
            }

            isOpen = !isOpen;
            SetDoorVisual();

            pm.mm.map.SetObjectData(this.mapNode, isOpen ? MapObjectType.standable : MapObjectType.nonstandable);
            pm.mm.map.UpdateGridValues(this.mapNode);
        }

        /// <summary>
        /// A closed door blocks every hit.
        /// </summary>
        public void TakeDamage(int damage, Direction _direction, bool isKnockBack, string from)
        {
            if (!isOpen)
            {
                pm.pum.MakeCanvasMessageHud(this.gameObject.transform, LanguageManager.Instance.GetTranslate("ui_block"), Color.green, Vector3.zero);
                SoundManager.Instance.Play("block");
            }
        }

        private void SetDoorVisual()
        {
            // The player steps only past cells without a thing, so an open door counts as none.
            this.thingType = isOpen ? ThingType.none : ThingType.door;
            this.body.gameObject.SetActive(!isOpen);
        }
        #endregion
    }
}
