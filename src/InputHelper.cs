using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A simple helper class to gather touch input
/// </summary>
public class InputHelper : MonoBehaviour
{

  private static TouchCreator lastFakeTouch;

  /// <summary>
  /// Gives list of all current touches
  /// </summary>
  /// <returns></returns>
  public static List<Touch> GetTouches()
  {
    // Builds a fresh list on every call; it is empty when no finger is down.
    List<Touch> touches = new List<Touch>();
    touches.AddRange(Input.touches);
    return touches;
  }

}
