/*
 * Binds the music and sound sliders to the game settings: Start loads the stored volumes into the
 * sliders, and each setter writes the new volume and applies the settings at once.
 */
using UnityEngine;
using UnityEngine.UI;


public class WindowAudio: Window{
  public Slider sliderMusicVolume;
  public Slider sliderSoundVolume;

  void Start(){
    sliderMusicVolume.value = Game.Instance.settings.musicVolume;
    sliderSoundVolume.value = Game.Instance.settings.soundVolume;
  }

  public void SetMusicVolume(float volume){
    Game.Instance.settings.musicVolume = volume;
    Game.Instance.settings.Apply(true);
  }

  public void SetSoundVolume(float volume){
    Game.Instance.settings.soundVolume = volume;
    Game.Instance.settings.Apply(true);
  }
}
