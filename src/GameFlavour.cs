/*
 * ScriptableObject asset with build flags for demo, convention, GOG platform and a seasonal
 * Christmas mode. Init overwrites the Christmas flag from the local clock: true in month 12, or in
 * month 1 before day 15.
 */
using System;
using UnityEngine;
[CreateAssetMenu(fileName = "Data", menuName = "ScriptableObjects/GameFlavourScriptableObject", order = 1)]
[System.Serializable]
public class GameFlavour : ScriptableObject{
    [Header("Demo")]
    public bool demo;
    
    [Header("Convention")]
    public bool convention;

    [Header("Platform")]
    public bool GOG;
    
    [Header("Seasonal")]
    public bool christmas;
    
    public void Init() {
        christmas = isChristmas();
    }
    
    private bool isChristmas() {
        System.DateTime now = System.DateTime.Now;
        return now.Month == 12 || (now.Month == 1 && now.Day < 15);
    }
}
