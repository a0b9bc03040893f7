/*
 * Shows an entity's health as a grid of heart icons, each worth two health points. Init sizes the
 * grid, creates one heart per two starting points and shows a crown for bosses. UpdateHealthUI
 * later sets every heart to full, half or empty through the HeartImageScript codes 2, 1 and 0.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Zentabex
{
    public class HealthHUD : MonoBehaviour
    {
        public Transform target;
        public Vector3 worldOffset;
        public Vector3 screenOffset;

        // UI variable
        public Text testText;
        public Transform crown;

        public RectTransform heartContainer;
        public HeartImageScript heartPrefab;
        public GridLayoutGroup heartGrid;

        public List<HeartImageScript> hearts = new List<HeartImageScript>();

        public void Init(Transform _target, int startingHealth, bool isBoss)
        {
            // Odd starting health is raised by one, so 5 becomes 6 and three hearts are made.
            if(startingHealth % 2 == 1)
            {
                Debug.Log("starting health shoud be even number");
                startingHealth++;
            }
            target = _target;
            int startingContainerCount = startingHealth / 2;

            // A boss adds one to the column count only, not to the hearts created. With health 6,
            // a boss gets four columns and three hearts.
            if (isBoss)
            {
                startingContainerCount++;
            }

            // The column count is the container count limited to 1 through 5. Zero health still
            // gives one column, and 8 containers wrap at five per row.
            if (startingContainerCount <= 5)
            {
                heartGrid.constraintCount = Mathf.Clamp(startingContainerCount, 1, 5);
            }
            else
            {
                heartGrid.constraintCount = 5;
            }

            AddHeartToContainer(startingHealth / 2);

            if (isBoss)
            {
                this.crown.gameObject.SetActive(true);
            }
        }

        private void FixedUpdate()
        {
        }

        public void AddHeartToContainer(int count)
        {
            // Slot names count on from the hearts already in the list, so later calls keep the
            // names unique.
            int startIndex = hearts.Count;
            for (int i = 0; i < count; i++)
            {
                HeartImageScript heartImageScript = Instantiate(heartPrefab, Vector3.zero, Quaternion.identity);

                heartImageScript.transform.SetParent(heartContainer);
                heartImageScript.transform.localPosition = Vector2.zero;
                heartImageScript.transform.localScale = Vector2.one;
                heartImageScript.gameObject.name = "Slot_heart_" + (startIndex + i).ToString();

                hearts.Add(heartImageScript);
            }
        }

        public void UpdateHealthUI(int health, int startingHealth)
        {
            // Health 5 gives full hearts at indices 0 and 1, a half heart at index 2 and every
            // later heart empty. Health above twice the heart count simply fills them all.
            int fullHearts = health / 2;
            int halfHeart = health % 2 == 1 ? 1 : 0;
            bool isHalfHeartSetted = false;

            for(int i = 0; i < hearts.Count; i++)
            {
                if(i < fullHearts)
                {
                    hearts[i].SetImageActive(2);
                }
                else
                {
                    if(!isHalfHeartSetted && halfHeart == 1)
                    {
                        hearts[i].SetImageActive(1);
                        isHalfHeartSetted = true;
                    }
                    else
                    {
                        hearts[i].SetImageActive(0);
                    }
                }
            }
        }

        public void DestroyHealthHUD()
        {
            Destroy(this.gameObject);
        }
    }
}
