using UnityEngine;
using UnityEngine.UI;

// The resolution dropdown; WindowResolution builds its full-screen list from the same options.
public class UiDropdown: Dropdown{
}
