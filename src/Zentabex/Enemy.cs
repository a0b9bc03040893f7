using System;
using UnityEngine;

namespace Zentabex
{
    public class Enemy : LivingEntity
    {
        public event Action<string> OnDeath;

        public EnemyModel data;
        public bool isBoss;
        public HealthHUD healthHUD;
        public Vector3 hudOffset;

        public void MakeHealthHUD(bool isBoss = false)
        {
            throw new System.NotImplementedException();
        }

        public void Init(MapNode _grid, Direction _direction, Player target, string rewardItemId)
        {
            throw new System.NotImplementedException();
        }

        public string GetItemIdUsingRangeValue(int value)
        {
            throw new System.NotImplementedException();
        }

        public void StartThink()
        {
            throw new System.NotImplementedException();
        }
    }
}
