/*
 * Resolution picker that shows the graphics dropdown's options as a vertical list of buttons each
 * time it opens. Up and down navigation links each button to its neighbours, and the current
 * choice is selected and scrolled into view. Picking an entry updates the dropdown, applies the
 * resolution through the graphics window and closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindowResolution : Window
{
    public GameObject container;
    public GameObject UiResolutionItemPrefab;
    public UiDropdown uiDropdown;

    public WindowGraphics windowGraphics;

    public override void OnOpen()
    {
        Draw();
    }

    public void Draw()
    {
        // Remove previous items in the list
        foreach (Transform t in container.transform)
        {
            Destroy(t.gameObject);
        }

        // Generate UI items
        Button last = null;
        int i = 0;
        foreach (UiDropdown.OptionData data in uiDropdown.options)
        {
            GameObject newUIItem = Instantiate(UiResolutionItemPrefab, container.transform);
            Button b = newUIItem.GetComponent<Button>();
            Text text = newUIItem.GetComponent<Text>();
            UiResolutionItem ui = newUIItem.GetComponent<UiResolutionItem>();

            ui.i = i;
            ui.windowResolution = this;

            text.text = data.text;

            // The listener reads ui.i, the index stored on this entry, rather than the loop
            // counter that keeps changing.
            b.onClick.AddListener(delegate
            {
                uiDropdown.value = ui.i;
                windowGraphics.SetResolution(ui.i);
                Close();
            });

            // Chains navigation both ways: this button points up to the previous one, which is
            // pointed down to this one; the first button's up target stays null.
            var nav = b.navigation;
            nav.selectOnUp = last;
            b.navigation = nav;

            if (last != null)
            {
                nav = last.navigation;
                nav.selectOnDown = b;
                last.navigation = nav;
            }
            
            // Marks the dropdown's current value as the starting selection.
            if (i == uiDropdown.value)
            {
                b.Select();
                SetScroll(i);
                firstSelected = b;
            }

            last = b;
            i++;
        }
    }

    public void SetScroll(int index)
    {
        Vector3 pos = new Vector3();
        // Each row is 30 units tall; with 10 options, index 9 gives 0 and index 0 gives -270.
        pos.y = -((uiDropdown.options.Count - 1) * 30 - index * 30);
        container.transform.localPosition = pos;
    }
}
