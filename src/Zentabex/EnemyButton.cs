using UnityEngine;

namespace Zentabex
{
    public class EnemyButton : MonoBehaviour
    {
        public EnemyModel enemyData;

        public void Init(EnemyPanel enemyPanel, EnemyModel enemyData, int historyStars)
        {
            throw new System.NotImplementedException();
        }

        public void SetEnemyButtonActive(bool isActive)
        {
            throw new System.NotImplementedException();
        }
    }
}
