/*
 * Holds only a wind strength value, defaulting to 1.
 */
using UnityEngine;

public class Wind: MonoBehaviour{
  public float strength = 1.0f;
}
