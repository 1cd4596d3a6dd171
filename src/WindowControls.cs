/*
 * Runs interactive rebinding for one binding of an input action and restores default bindings.
 * Rebind disables the action, shows a panel and starts a rebinding operation; on completion or
 * cancel it hides the panel, copies the effective paths of a fixed set of bindings into the game
 * settings, re-enables the action and disposes the operation. ResetKeys removes the overrides on
 * the same bindings, deletes their stored preferences and reinitialises the settings.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.InputSystem;

public class WindowControls: Window{
  public GameObject keyBindingPanel;
  public Selectable resetKey;
  public Selectable closeKey;
  private InputActionRebindingExtensions.RebindingOperation rebindingOperation;

  void Awake(){
  }

  public void Rebind(InputAction action, int bindingIndex){
    // Binding indices are fixed to the action layout: Move uses 1 to 4 for up, down, left and
    // right, and Jump, Action, Map and Clear use 0 for the key and 1, 3, 1, 1 for the button.
    void GetKeysSettings(){
      PlayerInput inputs = Game.Instance.inputs;
      Game.Instance.settings.upKey = inputs.actions["Move"].bindings[1].effectivePath;
      Game.Instance.settings.downKey = inputs.actions["Move"].bindings[2].effectivePath;
      Game.Instance.settings.leftKey = inputs.actions["Move"].bindings[3].effectivePath;
      Game.Instance.settings.rightKey = inputs.actions["Move"].bindings[4].effectivePath;
      Game.Instance.settings.jumpKey = inputs.actions["Jump"].bindings[0].effectivePath;
      Game.Instance.settings.actionKey = inputs.actions["Action"].bindings[0].effectivePath;
      Game.Instance.settings.mapKey = inputs.actions["Map"].bindings[0].effectivePath;
      Game.Instance.settings.clearKey = inputs.actions["Clear"].bindings[0].effectivePath;
      Game.Instance.settings.jumpButton = inputs.actions["Jump"].bindings[1].effectivePath;
      Game.Instance.settings.actionButton = inputs.actions["Action"].bindings[3].effectivePath;
      Game.Instance.settings.mapButton = inputs.actions["Map"].bindings[1].effectivePath;
      Game.Instance.settings.clearButton = inputs.actions["Clear"].bindings[1].effectivePath;
      // The action is enabled again only once the operation has ended, since it stays disabled
      // during rebinding.
      action.Enable();
      rebindingOperation?.Dispose();
      rebindingOperation = null;
    }
    // The Input System requires the action to be disabled while it is rebound interactively.
    action.Disable();
    // Any operation still running is cancelled before a new one replaces it in the field.
    rebindingOperation?.Cancel();
    rebindingOperation = action.PerformInteractiveRebinding(bindingIndex)
      .OnCancel(operation => {
        keyBindingPanel.SetActive(false);
        GetKeysSettings();
      })
      .OnComplete(operation => {
        keyBindingPanel.SetActive(false);
        GetKeysSettings();
      });
    // The panel stays visible until one of the two callbacks hides it.
    keyBindingPanel.SetActive(true);
    rebindingOperation.Start();
  }

  public void ResetKeys(){
    PlayerInput inputs = Game.Instance.inputs;
    // These twelve indices mirror the ones read in Rebind, so every setting saved there is reset
    // here.
    InputActionRebindingExtensions.RemoveBindingOverride(inputs.actions["Move"], 1);
    InputActionRebindingExtensions.RemoveBindingOverride(inputs.actions["Move"], 2);
    InputActionRebindingExtensions.RemoveBindingOverride(inputs.actions["Move"], 3);
    InputActionRebindingExtensions.RemoveBindingOverride(inputs.actions["Move"], 4);
    InputActionRebindingExtensions.RemoveBindingOverride(inputs.actions["Jump"], 0);
    InputActionRebindingExtensions.RemoveBindingOverride(inputs.actions["Action"], 0);
    InputActionRebindingExtensions.RemoveBindingOverride(inputs.actions["Map"], 0);
    InputActionRebindingExtensions.RemoveBindingOverride(inputs.actions["Clear"], 0);
    InputActionRebindingExtensions.RemoveBindingOverride(inputs.actions["Jump"], 1);
    InputActionRebindingExtensions.RemoveBindingOverride(inputs.actions["Action"], 3);
    InputActionRebindingExtensions.RemoveBindingOverride(inputs.actions["Map"], 1);
    InputActionRebindingExtensions.RemoveBindingOverride(inputs.actions["Clear"], 1);
    // The stored preference of each of the twelve settings is deleted before the settings are
    // reinitialised.
    PlayerPrefs.DeleteKey("upKey");
    PlayerPrefs.DeleteKey("downKey");
    PlayerPrefs.DeleteKey("leftKey");
    PlayerPrefs.DeleteKey("rightKey");
    PlayerPrefs.DeleteKey("jumpKey");
    PlayerPrefs.DeleteKey("actionKey");
    PlayerPrefs.DeleteKey("mapKey");
    PlayerPrefs.DeleteKey("clearKey");
    PlayerPrefs.DeleteKey("jumpButton");
    PlayerPrefs.DeleteKey("actionButton");
    PlayerPrefs.DeleteKey("mapButton");
    PlayerPrefs.DeleteKey("clearButton");
    Game.Instance.settings.Init(true);
    Debug.Log("Control overrides reset");
  }
}
