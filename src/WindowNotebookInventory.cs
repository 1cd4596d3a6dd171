/*
 * Inventory page of the notebook that rebuilds its item list each time it gains focus. It shows
 * carried weight against capacity, destroys the old entries, groups the inventory by item type in
 * a preferred order and creates one entry per type across two pages. Each entry's button calls
 * ClickOnItem, which opens the shared viewer window and fills it with that item's data.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class WindowNotebookInventory : Window
{
    public GameState gameState;

    public RectTransform listLeft;
    public RectTransform listRight;

    public GameObject uiItemInventory;

    public Text weightText;

    public WindowInventoryViewer windowInventoryViewer;
    public List<Game.ItemType> itemsOrder;

    public override void OnFocus()
    {
        Draw();
    }

    public void Draw()
    {
        Game.Instance.soundManager.Play("PageTurn", 0f, 1f);
        // Weight is cut to a whole number before the ratio test; for example, 26.8 of 29 becomes
        // 26/29 ≈ 0.897 and stays grey, while 27 of 30 is exactly 0.9 and turns red.
        float weight = (int)Game.Instance.GetInventoryWeight();
        weightText.text = string.Format("{0}/{1}", (int)weight, Game.Instance.player.maxWeight);

        if (weight / Game.Instance.player.maxWeight >= 0.9f)
        {
            weightText.color = Game.Instance.refs.colors.danger;
        }
        else
        {
            weightText.color = Game.Instance.refs.colors.grey;
        }

        // Remove previous items in the list
        foreach (Transform t in listLeft.transform)
        {
            // Destroy takes effect at the end of the frame, so old entries still exist while the
            // new ones are added.
            Destroy(t.gameObject);
        }

        foreach (Transform t in listRight.transform)
        {
            Destroy(t.gameObject);
        }
        
        // One group per item type, and its size is the stack count; OrderBy is stable, so types
        // sharing key 99 keep the order of their first appearance in the inventory.
        var orderedItems = gameState.inventory
            .GroupBy(s => s) // Step 1: Group by enum type
            .OrderBy(d => itemsOrder.Contains(d.Key) ? itemsOrder.IndexOf(d.Key) : 99 ) // Step 2: Order by position in itemsOrder, unlisted items last
            .ToList(); // Convert to a list if needed

        // Generate UI items
        List<Button> buttons = new List<Button>();

        int i = 0;
        foreach (var itemGroup in orderedItems)
        {
            Game.ItemType type = itemGroup.Key;
            int amount = itemGroup.Count();
            // Takes the first ItemData of this type; an entry must exist, because its fields are
            // read below.
            var item = Game.Instance.items.Find(t => t.type == type);

            var m = Instantiate(uiItemInventory);
            // The first 12 stacks fill the left page and the rest go right; for example, 15 stacks
            // give 12 left and 3 right.
            if (i < 12)
            {
                m.transform.SetParent(listLeft.transform, false);
            }
            else
            {
                m.transform.SetParent(listRight.transform, false);
            }
            var uIItemInventory = m.GetComponent<UiItemInventory>();

            // The delegate captures this pass's item, since a variable declared inside the loop
            // body is new on each pass.
            uIItemInventory.button.onClick.AddListener(delegate { ClickOnItem(item); });
            buttons.Add(uIItemInventory.button);

            uIItemInventory.titleField.text = Game.Instance.Translate("item_" + item.type + "_title");
            uIItemInventory.descriptionField.text = Game.Instance.Translate("item_" + item.type + "_description");

            uIItemInventory.icon.sprite = item.icon;

            if (amount > 1)
            {
                uIItemInventory.titleField.text += " (" + amount + "x)";
            }
            i += 1;
        }

        MakeNavigation(buttons);
    }

    public void ClickOnItem(Game.ItemData item)
    {
        // The viewer is opened first and filled afterwards; its removal buttons read the item
        // field only when they are clicked.
        windowInventoryViewer.Open();
        windowInventoryViewer.item = item;
        windowInventoryViewer.title.text = Game.Instance.Translate("item_" + item.type + "_title");
        windowInventoryViewer.description.text = Game.Instance.Translate("item_" + item.type + "_description");
        windowInventoryViewer.icon.sprite = item.icon;
    }
}
