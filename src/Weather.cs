/*
 * Advances the time of day and, when dayCycle is on, samples colours from a gradient texture to
 * drive the sun, fog, ambient light and global shader values. Day and evening flags are derived
 * each frame, and the week achievement fires once per component instance.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Weather: MonoBehaviour{
  public GameState gameState;
  public bool dayCycle;
  public bool fixedTime;
  public float speedFactor;
  public bool isDay;
  public bool isEvening;
  public float cloudOpacity;
  public Light sun;
  public Texture2D dayCycles;
  public Color sunCycleColor;
  public Color fogCycleColor;
  public Color ambientSkyColor;
  public Color ambientEquatorColor;
  public Color backgroundColor;
  public float dayLight = 1.0f;
  public float AmbientIntensity = 1.0f;
  private bool spentWeekLock = false;

  void Update(){
    UpdateWeather();
  }

  public void UpdateWeather(){
    if(!fixedTime){
      // At speedFactor 1 and time scale 1, one full day (progression +1) takes 2000 seconds,
      // halved in convention builds.
      gameState.dayProgression += 0.0005f * Time.deltaTime * Time.timeScale * speedFactor * (Game.Instance.flavour.convention ? 2 : 1);
    }
    if(dayCycle){
      // Progression maps to a column at 1024 pixels per day; past day one the column exceeds 1024,
      // and what GetPixel returns then depends on the texture's wrap mode.
      int x = (int)Mathf.Round(gameState.dayProgression * 1024);
      // Each row holds one curve: sun, fog, ambient sky, ambient equator and background, sampled
      // from row 225 down to row 25.
      sunCycleColor = dayCycles.GetPixel(x, 225);
      fogCycleColor = dayCycles.GetPixel(x, 175);
      ambientSkyColor = dayCycles.GetPixel(x, 125);
      ambientEquatorColor = dayCycles.GetPixel(x, 75);
      backgroundColor = dayCycles.GetPixel(x, 25);

      dayLight = sunCycleColor.a;
      sun.color = sunCycleColor;
      sun.intensity = dayLight * 3.5f * (1f - cloudOpacity);
      RenderSettings.fogColor = fogCycleColor;
      // Fog alpha scales the distances: alpha 0 gives fog from 8 to 18, alpha 1 from 22 to 35.
      RenderSettings.fogStartDistance = fogCycleColor.a * 14 + 8;
      RenderSettings.fogEndDistance = fogCycleColor.a * 17 + 18;
      RenderSettings.ambientLight = ambientEquatorColor;
      RenderSettings.ambientEquatorColor = ambientEquatorColor;
      RenderSettings.ambientGroundColor = ambientEquatorColor * 0.5f;
    }
    // With dayCycle off, dayLight keeps its last value, so isDay only follows whatever set it.
    isDay = dayLight > 0.22f;
    // Evening means the last 15% of a day while the sun light is at or below 0.22.
    isEvening = gameState.dayProgression % 1f > 0.85 && !isDay;
    Shader.SetGlobalFloat("_SunIntensity", dayLight);
    Shader.SetGlobalColor("_SunColor", sunCycleColor);
    Shader.SetGlobalColor("_AmbientColor", ambientEquatorColor);
    if(gameState.dayProgression > 7 && !spentWeekLock){
      spentWeekLock = true;
      Game.Instance.SetAchievement("SPEND_A_WEEK");
    }
  }
}
