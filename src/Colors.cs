/*
 * Holds a palette of UI colours, each assigned in the inspector.
 */
using UnityEngine;

public class Colors : MonoBehaviour
{
	public Color primary;
	public Color primaryHighlight;
	public Color secondary;
	public Color secondaryHighlight;
	public Color grey;
	public Color danger;
	public Color accent;
}
