/*
 * Save slot list whose delete action asks for confirmation, removes the slot's file, then closes
 * and reopens the window.
 */
using System.IO;
using Cysharp.Threading.Tasks;
using UnityEngine;

public class WindowSaveSlots : Window
{
    public Window windowConfirmDelete;

    public void ClickDelete(string slotName)
    {
        // Runs the async delete without awaiting it, so a button event can trigger it.
        Delete(slotName).Forget();
    }

    public async UniTask Delete(string slotName)
    {
        string response = await windowConfirmDelete.OpenAsync();

        if (response == "yes")
        {
            // The file is removed only after a "yes" answer; any other response leaves it in
            // place.
            File.Delete(Game.Instance.state.GetSaveSlotPath(slotName));
            Debug.Log("Deleted slot '" + slotName + "'");

            Close();
            Open();
        }
    }
}
