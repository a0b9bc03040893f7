using System.Collections;
using UnityEngine;

namespace Zentabex
{
    /// <summary>
    /// An entity with health that moves and turns on the grid over time.
    /// </summary>
    public class LivingEntity : Entity
    {
        public Transform body;
        public int startingHealth;
        public int health;
        public bool dead;
        public bool isCharacterMoving;
        public bool isCharacterRotating;
        public float moveDuration = 0.2f;
        public float rotationDuration = 0.1f;

        private Coroutine moveCoroutine;
        private Coroutine rotateCoroutine;
        // yaw of the body in degrees, Up 0, Right 90, Down 180, Left 270
        private float bodyYaw;

        /// <summary>
        /// x and y are copied, and the entity is placed on the cell at once, facing _direction.
        /// </summary>
        public void Init(MapNode _grid, Direction _direction)
        {
            this.mapNode.x = _grid.x;
            this.mapNode.y = _grid.y;
            this.transform.position = pm.mm.GetPositionFromMapNode(this.mapNode);

            RotateBody(_direction, 0f, false, false);
        }

        /// <summary>
        /// direction changes at once; the body turns the short way over duration (at once when
        /// isAnimate is false). OnCharacterRotateComplete follows when executeCallback is true.
        /// </summary>
        public void RotateBody(Direction _direction, float duration, bool isAnimate, bool executeCallback)
        {
            direction = _direction;

            if (rotateCoroutine != null)
            {
                StopCoroutine(rotateCoroutine);
            }
            rotateCoroutine = StartCoroutine(RotateBodyCo(GetYaw(_direction), isAnimate ? duration : 0f, executeCallback));
        }

        private IEnumerator RotateBodyCo(float targetYaw, float duration, bool executeCallback)
        {
            isCharacterRotating = true;

            float startYaw = bodyYaw;
            // -180 to 180, so 270 to 0 turns by +90
            float turn = ((targetYaw - startYaw) % 360f + 540f) % 360f - 180f;
            float percent = duration > 0f ? 0f : 1f;

            while (percent < 1f)
            {
                yield return null;
                percent += Time.deltaTime / duration;
                bodyYaw = startYaw + turn * Mathf.Clamp01(percent);
                body.rotation = Quaternion.Euler(0f, bodyYaw, 0f);
            }

            bodyYaw = targetYaw;
            body.rotation = Quaternion.Euler(0f, bodyYaw, 0f);
            isCharacterRotating = false;

            if (executeCallback)
            {
                OnCharacterRotateComplete();
            }
        }

        private float GetYaw(Direction _direction)
        {
            if (_direction == Direction.Right)
            {
                return 90f;
            }
            else if (_direction == Direction.Down)
            {
                return 180f;
            }
            else if (_direction == Direction.Left)
            {
                return 270f;
            }
            return 0f;
        }

        /// <summary>
        /// mapNode becomes the new cell at once (a new node, so a caller's copy of the old one
        /// keeps the old cell), and the entity slides there over moveDuration. A move to the same
        /// cell still takes moveDuration and calls back. A running move is only replaced when
        /// force is true. isJump is unused.
        /// </summary>
        public void MoveCharacter(int x, int y, bool force, bool isJump, bool executeCallback)
        {
            if (isCharacterMoving && !force)
            {
                return;
            }

            if (moveCoroutine != null)
            {
                StopCoroutine(moveCoroutine);
            }

            mapNode = new MapNode(x, y);
            moveCoroutine = StartCoroutine(MoveCharacterCo(pm.mm.GetPositionFromMapNode(mapNode), executeCallback));
        }

        private IEnumerator MoveCharacterCo(Vector3 targetPosition, bool executeCallback)
        {
            isCharacterMoving = true;

            Vector3 startPosition = transform.position;
            float percent = 0f;

            while (percent < 1f)
            {
                yield return null;
                percent += Time.deltaTime / moveDuration;
                transform.position = Vector3.Lerp(startPosition, targetPosition, percent);
            }

            isCharacterMoving = false;

            if (executeCallback)
            {
                OnCharacterMoveComplete();
            }
            OnCharacterMoveCompleteAlways();
        }

        public virtual void TakeDamage(int damage, Direction _direction, bool isKnockBack, string from)
        {
        }

        protected virtual void Die(string from)
        {
        }

        public virtual void OnCharacterMoveComplete()
        {
        }

        public virtual void OnCharacterMoveCompleteAlways()
        {
        }

        public virtual void OnCharacterRotateComplete()
        {
        }
    }
}
