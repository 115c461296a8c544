using UnityEngine;

/// <summary>
/// The scene's colour scheme; widgets with CScolorScheme_BaseColor follow its normal colour.
/// </summary>
public class CSColorScheme : MonoBehaviour
{
  public static CSColorScheme use;

  public Color normalColor = Color.white;

  void Awake()
  {
    use = this;
  }
}
