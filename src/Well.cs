/*
 * Runs the well dialogue from its saved block; when it ends on "madeWish" and AddInventory accepts
 * the gains, it waits 300 ms and continues the dialogue before ending the interaction.
 */
using System;
using UnityEngine;
using Cysharp.Threading.Tasks;
using System.Collections.Generic;

public class Well: Dialoguable{
  public List<Game.ItemType> gains = new List<Game.ItemType>();

  public override async UniTaskVoid OnInteractionStart(Interactable interactable){
    string block = await interactable.DialogueStart(state.block);
    state.block = block;
    if(state.block == "madeWish" && Game.Instance.AddInventory(gains)){
      await UniTask.Delay(300);
      block = await interactable.DialogueStart(state.block);
      state.block = block;
    }
    interactable.InteractionEnd();
  }
}
