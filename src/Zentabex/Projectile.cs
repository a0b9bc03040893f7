/*
 * A projectile entity that is placed on a map node, faced along one of eight directions, and
 * removed after a time set by its speed and range. Init must run right after instantiation and
 * before Start, because Start schedules DestroyProjectile using the lifeTime that Init computes. A
 * ProjectileTip trigger forwards hits to OnProjectileHit. It damages the hit object by its tag
 * and, for colliding projectiles, destroys this one.
 */
using UnityEngine;

namespace Zentabex
{
    public class Projectile : Entity
    {
        public Transform body;
        public Animator animator;

        private float lifeTime;
        public int attack;

        public int range;

        public LayerMask attackMask;

        public string from;

        public ParticleSystem deathEffect;

        public Transform tipTransform;

        public bool isCollision;


        public void Start()
        {
            // Invoke looks the method up by name, so renaming DestroyProjectile breaks this timer.
            // If lifeTime is still 0, it fires almost at once.
            Invoke("DestroyProjectile", lifeTime);
        }

        public void Init(MapNode _grid, Direction _direction, int _attack, int _range, float _speed, bool _isGravity, bool _isCollision, LayerMask _attackMask, string _from)
        {
            this.mapNode.x = _grid.x;
            this.mapNode.y = _grid.y;

            this.transform.position = pm.mm.GetPositionFromMapNode(this.mapNode);

            SetDirection(_direction);
            attack = _attack;
            range = _range;
            // Allows 0.4 / speed seconds per unit of range. For example, speed 2 and range 5 give
            // 0.2 * 5 = 1 second.
            lifeTime = (0.4f / _speed) * range;
            this.attackMask = _attackMask;
            from = _from;

            isCollision = _isCollision;
        }

        public void SetDirection(Direction _direction)
        {
            // Each direction maps to a rotation about the Y axis: Up 0, UpRight 45, Right 90,
            // DownRight 135, Down 180, DownLeft 225, Left 270 and UpLeft -45. Any other value
            // keeps the identity rotation.
            Quaternion quaternion = Quaternion.identity;

            if (_direction == Direction.Up)
            {
                quaternion = Quaternion.Euler(0f, 0f, 0f);
            }

            if (_direction == Direction.Right)
            {
                quaternion = Quaternion.Euler(0f, 90f, 0f);
            }

            if (_direction == Direction.Down)
            {
                quaternion = Quaternion.Euler(0f, 180f, 0f);
            }

            if (_direction == Direction.Left)
            {
                quaternion = Quaternion.Euler(0f, 270f, 0f);
            }

            if (_direction == Direction.UpLeft)
            {
                quaternion = Quaternion.Euler(0f, -45f, 0f);
            }

            if (_direction == Direction.UpRight)
            {
                quaternion = Quaternion.Euler(0f, 45f, 0f);
            }

            if (_direction == Direction.DownLeft)
            {
                quaternion = Quaternion.Euler(0f, 225f, 0f);
            }

            if (_direction == Direction.DownRight)
            {
                quaternion = Quaternion.Euler(0f, 135f, 0f);
            }

            body.transform.rotation = quaternion;

            direction = _direction;
        }

        public void OnProjectileHit(Collider other)
        {
            // A colliding projectile damages a player, enemy, box or door by tag. It is destroyed
            // on any trigger hit, even one with none of those tags.
            if (isCollision)
            {
                if (other.gameObject.CompareTag("Player"))
                {
                    Player player = other.GetComponent<Player>();
                    // Damage carries the projectile's travel direction and its from value. The
                    // tagged object must carry the matching component.
                    player.TakeDamage(attack, direction, false, from);
                }
                else if (other.gameObject.CompareTag("Enemy"))
                {
                    Enemy enemy = other.GetComponent<Enemy>();
                    enemy.TakeDamage(attack, direction, false, from);
                }
                else if (other.gameObject.CompareTag("Box"))
                {
                    Box box = other.GetComponent<Box>();
                    box.TakeDamage(attack, direction, false, from);
                }
                else if (other.gameObject.CompareTag("Door"))
                {
                    Door door = other.GetComponent<Door>();
                    door.TakeDamage(attack, direction, false, from);
                }
                
                DestroyProjectile();
            }
            else
            {
                // A non-colliding projectile passes through, skips players, and can damage several
                // targets in turn.
                if (other.gameObject.CompareTag("Enemy"))
                {
                    Enemy enemy = other.GetComponent<Enemy>();
                    enemy.TakeDamage(attack, direction, false, from);
                }
                else if (other.gameObject.CompareTag("Box"))
                {
                    Box box = other.GetComponent<Box>();
                    box.TakeDamage(attack, direction, false, from);
                }
                else if (other.gameObject.CompareTag("Door"))
                {
                    Door door = other.GetComponent<Door>();
                    door.TakeDamage(attack, direction, false, from);
                }
            }
        }

        public void DestroyProjectile()
        {
            if(deathEffect != null)
            {
                ParticleSystem particle = Instantiate(deathEffect, tipTransform.position, Quaternion.identity);
                // The effect object is removed after twice its particles' start lifetime
                // multiplier.
                Destroy(particle.gameObject, particle.main.startLifetimeMultiplier * 2f);
            }
            Destroy(this.gameObject);
        }
    }
}
