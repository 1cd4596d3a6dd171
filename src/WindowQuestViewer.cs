/*
 * Quest detail popup whose title and description texts are filled by the quest list.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindowQuestViewer : Window
{
    public Text textTitle;
    public Text textDescription;
}
