/*
 * Buys or sells one unit of a resource for coins at a fixed price and shows how many units the
 * inventory holds. Each successful trade sets the marketplace achievement, and every call redraws
 * the count.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using System.Collections.Generic;

public class UiResourceTrading: MonoBehaviour{
  public Game.ItemType resource;
  /// <summary>
  /// Price per unit; Add and Minus round it up, so 2.3 costs or earns 3 coins.
  /// </summary>
  public float change;
  [SerializeField]
  private Text amountTextfield;
  [SerializeField]
  private Text changeTextfield;

  void OnEnable(){
    changeTextfield.text = change.ToString();
    DrawAmount();
  }
  public void Add(){
    int val = (int)Math.Ceiling(change);
    bool hasCoins = Game.Instance.CheckCost(val);
    // Room is tested for the traded resource: AddInventory adds it only if it fits.
    if(hasCoins && Game.Instance.AddInventory(resource, 1)){
      Game.Instance.AddInventory(Game.ItemType.coin, -val);
      Game.Instance.SetAchievement("MARKETPLACE");
    }
    DrawAmount();
  }
  public void Minus(){
    List<Game.ItemType> inventory = Game.Instance.state.inventory;
    int val = (int)Math.Ceiling(change);
    // Selling needs at least one unit in the inventory; the coins are added without checking
    // AddInventory's result.
    if(inventory.Count((Game.ItemType item) => item == resource) > 0){
      Game.Instance.AddInventory(resource, -1);
      Game.Instance.AddInventory(Game.ItemType.coin, val);
      Game.Instance.SetAchievement("MARKETPLACE");
    }
    DrawAmount();
  }
  public void DrawAmount(){
    List<Game.ItemType> inventory = Game.Instance.state.inventory;
    amountTextfield.text = inventory.Count((Game.ItemType t) => t == resource).ToString();
  }
}
