/*
 * Shows and rebinds one input action's binding on a settings button, choosing a keyboard or a
 * gamepad binding from the active control scheme. OnGUI relabels the button on every GUI event and
 * disables it under "Gamepad" or "Switch"; OnClick passes the chosen binding index to
 * WindowControls.Rebind. Both methods repeat the same scan for the first usable gamepad binding
 * and store its index in buttonBindingIndex.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.InputSystem;

public class UiKeyBinder: MonoBehaviour{
  public string actionName;
  /// <summary>
  /// Index into the action's bindings used when the scheme is neither "Gamepad" nor "Switch"; it is
  /// set in the inspector, not computed.
  /// </summary>
  public int keyBindingIndex;
  /// <summary>
  /// Overwritten by the scan whenever a gamepad scheme is active; if no binding matches, the
  /// previous value stays.
  /// </summary>
  public int buttonBindingIndex;
  public Text keyText;
  public WindowControls windowControls;

  void OnGUI(){
    PlayerInput inputs = Game.Instance.inputs;
    string scheme = inputs.currentControlScheme;
    if(scheme == "Gamepad" || scheme == "Switch"){
      // Picks the first binding in the current scheme's group whose path is not a select or start
      // button, e.g. skipping a "/start" binding at index 1 to land on index 2.
      for(int i = 0; i < inputs.actions[actionName].bindings.Count; i += 1){
        InputBinding binding = inputs.actions[actionName].bindings[i];
        if(
          binding.groups.Contains(scheme)
          && !binding.path.Contains("/select")
          && !binding.path.Contains("/start")
        ){
          buttonBindingIndex = i;
          break;
        }
      }
      bool isMultiple = inputs.actions[actionName].bindings[buttonBindingIndex].isComposite;
      bool isPartOf  = inputs.actions[actionName].bindings[buttonBindingIndex].isPartOfComposite;
      GetComponent<Button>().interactable = false;
      // Composite parts, such as one direction of a composite, show "-" instead of a single button
      // name.
      if(isMultiple || isPartOf){
        keyText.text = "-";
      }else{
        // If ToDisplayString throws, the exception is swallowed and the previous label stays.
        try{
          string name = inputs.actions[actionName].bindings[buttonBindingIndex].ToDisplayString();
          keyText.text = name;
        }catch{}
      }
    }else{
      GetComponent<Button>().interactable = true;
      string name = inputs.actions[actionName].bindings[keyBindingIndex].ToDisplayString();
      keyText.text = name;
    }
  }

  public void OnClick(){
    PlayerInput inputs = Game.Instance.inputs;
    InputAction action = inputs.actions[actionName];
    string scheme = inputs.currentControlScheme;
    if(scheme == "Gamepad" || scheme == "Switch"){
      for(int i = 0; i < inputs.actions[actionName].bindings.Count; i += 1){
        InputBinding binding = inputs.actions[actionName].bindings[i];
        if(
          binding.groups.Contains(scheme)
          && !binding.path.Contains("/select")
          && !binding.path.Contains("/start")
        ){
          buttonBindingIndex = i;
          break;
        }
      }
      InputBinding buttonBinding = inputs.actions[actionName].bindings[buttonBindingIndex];
      // Rebinding only starts for a plain single binding; composites and select or start paths,
      // which the stored index can still hold when the scan matched nothing, are left alone.
      if(
        !buttonBinding.isComposite
        && !buttonBinding.isPartOfComposite
        && !buttonBinding.path.Contains("/select")
        && !buttonBinding.path.Contains("/start")
      ){
        windowControls.Rebind(action, buttonBindingIndex);
      }
    }else{
      windowControls.Rebind(action, keyBindingIndex);
    }
  }
}
