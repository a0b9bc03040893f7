/*
 * Serializable record of a playable character. It holds a sort order, an ID, a name, a
 * description, the base stats hp, attack, efficiency and defense, and the IDs of the weapon, tool,
 * armor, shield and helmet it starts with. The constructor copies each argument into its field.
 */
using UnityEngine;

namespace Zentabex
{
    [System.Serializable]
    public class CharacterModel
    {
        public int order;
        public string characterId;
        public string characterName;
        public string characterDesc;
        public int hp;
        public int attack;
        public int efficiency;
        public int defense;

        /// <summary>
        /// These are item ID strings, not item objects, and are stored as given with no check that
        /// they name an existing item.
        /// </summary>
        public string startWeaponId;
        public string startToolId;
        public string startArmorId;
        public string startShieldId;
        public string startHelmetId;

        public CharacterModel(int order, string characterId, string characterName, string characterDesc, int hp, int attack, int efficiency, int defense, string startWeaponId, string startToolId, string startArmorId, string startShieldId, string startHelmetId)
        {
            this.order = order;
            this.characterId = characterId;
            this.characterName = characterName;
            this.characterDesc = characterDesc;
            this.hp = hp;
            this.attack = attack;
            this.efficiency = efficiency;
            this.defense = defense;
            this.startWeaponId = startWeaponId;
            this.startToolId = startToolId;
            this.startArmorId = startArmorId;
            this.startShieldId = startShieldId;
            this.startHelmetId = startHelmetId;
        }
    }
}
