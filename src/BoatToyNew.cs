/*
 * Shows this object only once the global state says the boat toy was fixed.
 */
using UnityEngine;

public class BoatToyNew : MonoBehaviour
    {
        private void Start()
        {
            gameObject.SetActive(Game.Instance.state.fixedBoatToy);
        }
    }
