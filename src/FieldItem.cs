/*
 * A collectable item lying on the map that holds its item data, removes itself once flagged dead,
 * and shows a floating message HUD that Speak creates on first use and updates in place on later
 * calls.
 */
using UnityEngine;

public class FieldItem : Entity
{
    // Item Data
    public Zentabex.ItemType itemType;

    // Status
    public string itemId;
    public string itemName;
    public string itemDesc;
    public int durability;
    public int quantity;
    public int value;
    public bool dead;
    public bool isCraftItem;

    // HUD
    public Zentabex.MessageHUD messageHUD;
    public Vector3 hudOffset;


    void Update()
    {
        // Checked every frame, so setting dead from any code destroys the item on its next Update.
        if (this.dead == true)
        {
            this.DestroyFieldItem();
        }
    }

    public void DestroyFieldItem()
    {
        // The entry keyed by this node and instance ID is removed before the object is destroyed,
        // so it does not outlive the object.
        pm.om.RemoveObjectInDic(mapNode, gameObject.GetInstanceID());
        Destroy(gameObject);
    }

    public void Speak(string title, string message, bool isAlwaysOn)
    {
        if (messageHUD == null)
        {
            messageHUD = pm.pum.MakeMessageHUD(gameObject.transform, title, message, hudOffset, isAlwaysOn);
        }

        else
        {
            messageHUD.UpdateMessageUI(title, message);
        }
    }
}
