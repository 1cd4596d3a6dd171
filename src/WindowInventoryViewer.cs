/*
 * Detail popup for one inventory item; the inventory page sets its item, icon and texts. A click
 * opens either a removal confirmation or a not-removable notice, depending on the item's removable
 * flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindowInventoryViewer : Window
{
    public Game.ItemData item;
    public Image icon;
    public Text title;
    public Text description;
    public Window windowRemoveConfirm;
    public Window windowNotRemovable;

    public void Click()
    {
        if (item.removable)
        {
            windowRemoveConfirm.Open();
        }
        else
        {
            windowNotRemovable.Open();
        }
    }

    public void RemoveFromInventory(int amount)
    {
        // The removable check is repeated here, so a direct call for a fixed item removes nothing.
        if (item.removable)
        {
            Game.Instance.RemoveInventory(item.type);
        }
    }
}
