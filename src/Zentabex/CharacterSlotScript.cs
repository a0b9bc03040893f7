/*
 * One clickable entry in the character list. Init stores the character, loads its portrait and
 * makes a click pass this slot to the panel. SetSlotFocus switches between two inspector colours.
 * Each Init call adds another click listener, so calling it twice would make one click select
 * twice.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zentabex
{
    public class CharacterSlotScript : MonoBehaviour
    {
        public CharacterModel characterData;

        public Button button;
        public Image slotImage, characterImage;
        
        public Color normalColor, focusedColor;

        public void Init(CharacterPanelScript characterPanel, CharacterModel characterData)
        {
            this.characterData = characterData;
           
            // Setup image
            SetCharacterImage(characterData.characterId);

            // Setup select
            button.onClick.AddListener(() => 
            {
                characterPanel.SelectCharacterSlot(this);
            });
        }        

        public void SetCharacterImage(string characterId)
        {
            // The sprite key is "character_" plus the id; for example, id "knight" looks up
            // "character_knight".
            characterImage.sprite = SpriteManager.Instance.GetSprite("character_" + characterId);
            characterImage.enabled = true;
        }

        public void SetSlotFocus(bool value)
        {
            if(value)
            {
                slotImage.color = focusedColor;
            }
            else
            {
                slotImage.color = normalColor;
            }
        }
    }
}
