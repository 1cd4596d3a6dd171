/*
 * Language picker whose buttons, one child per language, scroll so that the selected one stays in
 * view. On opening it selects the button for the saved language; after that, Update follows the
 * event system's selection and scrolls when it moves. Choosing a language stores and applies it,
 * and can close the window.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class WindowLanguages : Window
{
    public GameObject languages;
    public bool closeOnSelect = false;
    /// <summary>
    /// -1 means nothing has been tracked yet, so the first selected entry always triggers a scroll.
    /// </summary>
    private int currentSelection = -1;

    public override void OnOpen()
    {
        Settings.Languages language = Game.Instance.settings.language;

        int childIndex = 0;
        foreach (Transform t in languages.transform)
        {
            Button b = t.gameObject.GetComponent<Button>();
            // The enum value is one higher than the child index, so language value 1 matches the
            // first child.
            if ((int)language == childIndex + 1)
            {
                b.Select();
                SetScroll(childIndex);
                firstSelected = b;
            }
            childIndex++;
        }
    }

    private void Update()
    {
        int i = 0;
        foreach (Transform x in languages.transform)
        {
            if (EventSystem.current.currentSelectedGameObject == x.gameObject && i != currentSelection)
            {
                currentSelection = i;
                SetScroll(i);
            }
            i++;
        }
    }

    public void SetScroll(int index)
    {
        Vector3 pos = new Vector3();
        // Each entry is 40 units tall; with 5 children, index 0 gives -(160 - 0) - 20 = -180 and
        // index 4 gives -20.
        pos.y = -((languages.transform.childCount - 1) * 40 - index * 40) - 20;
        languages.transform.localPosition = pos;
    }

    public void ChangeLanguage(int language)
    {
        Debug.Log("Change language " + language);
        Game.Instance.settings.language = (Settings.Languages)language;
        Game.Instance.settings.Apply();

        if (closeOnSelect)
        {
            Close();
        }
    }
}
