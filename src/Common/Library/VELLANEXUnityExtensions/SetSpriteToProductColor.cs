/*
 * Tints this object's UISprite once, in Start, with ProductManager's UI color.
 */
using UnityEngine;
using PelteTo;

public class SetSpriteToProductColor : MonoBehaviour
{
  void Start ()
  {
    UISprite sprite = GetComponent<UISprite>();
    // With no sprite, or before ProductManager has set use, the sprite keeps its current color.
    if (sprite != null && ProductManager.use != null)
    {
      sprite.color = PelteTo.ProductManager.use.uiColor;
    }
  }


}
