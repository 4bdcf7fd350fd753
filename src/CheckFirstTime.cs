/*
 * Awake logs the stored firsttime preference and sets it to 1 on first launch; Tutorial plays the
 * tutorial video full screen with full controls.
 */
using UnityEngine;

public class CheckFirstTime : MonoBehaviour
{
  private void Awake()
  {
    int i = PlayerPrefs.GetInt("firsttime", 0);
    Debug.LogWarning("First time: " + i);

    if (i != 1)
    {
      PlayerPrefs.SetInt("firsttime", 1);
      PlayerPrefs.Save();
    }
  }

  public void Tutorial()
  {
    Debug.Log("Show the video tutorial");
    Handheld.PlayFullScreenMovie("http://media.example/nl/tutorial.mp4", Color.black, FullScreenMovieControlMode.Full, FullScreenMovieScalingMode.AspectFit);
  }
}
