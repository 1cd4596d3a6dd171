using UnityEngine;

// Marks a field as shown but not editable in the Inspector; it changes nothing at run time.
public class ReadOnlyAttribute : PropertyAttribute
{
}
