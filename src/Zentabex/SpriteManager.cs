using UnityEngine;

namespace Zentabex
{
    /* SpriteManager class
     * gives the sprite of an item image, "character_" + characterId or "enemy_" + enemyId
     * sprites are loaded from Resources by that name
     */
    public class SpriteManager : MonoBehaviour
    {
        private static SpriteManager _instance;

        public static SpriteManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<SpriteManager>();
                    DontDestroyOnLoad(_instance.gameObject);
                }

                return _instance;
            }
        }

        private void Awake()
        {
            if (_instance == null)
            {
                DontDestroyOnLoad(gameObject);
                _instance = this;
            }

            else if (_instance != this)
            {
                Destroy(gameObject);
            }
        }

        public void Init()
        {
            Debug.Log("Sprite Manager Init");
        }

        public Sprite GetSprite(string name)
        {
            return Resources.Load<Sprite>(name);
        }
    }
}
