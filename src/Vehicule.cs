/*
 * Keeps a vehicle's transform in the saved game state: on wake it finds or creates the entry
 * matching the object's name and moves the object there, then every physics step writes position
 * and rotation back.
 */
using UnityEngine;
using Cysharp.Threading.Tasks;
using System.Numerics;
using UnityEngine.SceneManagement;

public class Vehicule: MonoBehaviour{
  public GameState.VehiculeState state;
  public Transform seat;
  
  void Awake(){
    // Entries are matched by name, so two vehicles with the same name share one entry.
    state = Game.Instance.state.vehicules.Find((GameState.VehiculeState d) => d.name == name);
    if(state == null){
      state = new GameState.VehiculeState();
      state.name = gameObject.name;
      state.position = transform.position;
      state.rotation = transform.rotation;
      Game.Instance.state.vehicules.Add(state);
    }
    transform.position = state.position;
    transform.rotation = state.rotation;
  }
  void FixedUpdate(){
    state.position = transform.position;
    state.rotation = transform.rotation;
  }
}
