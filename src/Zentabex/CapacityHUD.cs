/*
 * Shows a weapon's shots as a row of ProjectileSlot children. Init rebuilds the row for a
 * capacity, UpdateCapacityHUD marks how many remain, and SetCapacityHUDActive shows or hides it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zentabex
{
    /// <summary>
    /// The ammunition of a reloading weapon, one ProjectileSlot per shot, over the player.
    /// </summary>
    public class CapacityHUD : MonoBehaviour
    {
        public Animator animator;
        public Transform projectileContainer;
        public ProjectileSlot projectileSlotPrefab;

        private List<ProjectileSlot> projectileSlots = new List<ProjectileSlot>();

        public void SetCapacityHUDActive(bool isActive)
        {
            gameObject.SetActive(isActive);
        }

        /// <summary>
        /// A full load of capacity shots.
        /// </summary>
        public void Init(int capacity)
        {
            // Old slots are destroyed first, so a new capacity replaces the row instead of adding
            // to it.
            foreach (ProjectileSlot projectileSlot in projectileSlots)
            {
                Destroy(projectileSlot.gameObject);
            }
            projectileSlots.Clear();

            for (int i = 0; i < capacity; i++)
            {
                ProjectileSlot projectileSlot = Instantiate(projectileSlotPrefab, projectileContainer);
                projectileSlot.name = "ProjectileSlot_" + i;
                projectileSlots.Add(projectileSlot);
            }

            UpdateCapacityHUD(capacity);
        }

        public void UpdateCapacityHUD(int remaining)
        {
            for (int i = 0; i < projectileSlots.Count; i++)
            {
                // Slots below remaining show filled: remaining 2 of capacity 4 fills slots 0 and 1
                // and empties 2 and 3.
                projectileSlots[i].SetProjectileActive(i < remaining);
            }
        }
    }
}
