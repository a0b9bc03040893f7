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

        public void Init(MapNode _grid, Direction _direction)
        {
            throw new System.NotImplementedException();
        }

        public void RotateBody(Direction _direction, float duration, bool isAnimate, bool excuteCallback)
        {
            throw new System.NotImplementedException();
        }

        public void MoveCharacter(int x, int y, bool force, bool isJump, bool excuteCallback)
        {
            throw new System.NotImplementedException();
        }

        public virtual void TakeDamage(int damage, Direction _direction, bool isKnockBack, string from)
        {
            throw new System.NotImplementedException();
        }

        protected virtual void Die(string from)
        {
            throw new System.NotImplementedException();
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
