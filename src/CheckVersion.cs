/*
 * An empty component whose Awake does nothing.
 */
using UnityEngine;

public class CheckVersion : MonoBehaviour
{
  private void Awake()
  {
  }
}
