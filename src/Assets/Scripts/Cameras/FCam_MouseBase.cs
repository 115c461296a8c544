/*
 * Base for mouse-driven camera tools. It routes press, drag and scroll notifications, whether on
 * the background or on anatomy, into the virtual OnPressDown, OnDrag and OnRoll hooks that
 * subclasses override. A press arms allowDrag only when the tool may act, and later drags reach
 * OnDrag only while it stays armed. pressOnBG tells the hooks whether the gesture began on the
 * background or on anatomy. Press and scroll input is ignored on the zSpace platform, which the
 * stylus classes handle instead.
 */
using UnityEngine;

public class FCam_MouseBase : MonoBehaviour 
{   
   /// <summary>
   /// Cleared at the start of every press notification and set again only by an accepted press; it
   /// gates OnDrag.
   /// </summary>
   protected bool allowDrag = false; 
   /// <summary>
   /// Set by each subclass from its own toggle notification. Only primary-button presses on the
   /// background depend on it.
   /// </summary>
   protected bool toolIsEnabled = false;
   public CAButtonType.ButtonType alternateButton;
   
   /// <summary>
   /// True when the current press or scroll started on the background and false when it started on
   /// anatomy; subclasses read it inside their hooks.
   /// </summary>
   protected bool pressOnBG = false;

   public virtual void Start()
   {
      NotificationCenter.DefaultCenter().AddObserver (this, "PressOnBackground");
      NotificationCenter.DefaultCenter().AddObserver (this, "DragOnBackground");
      NotificationCenter.DefaultCenter().AddObserver (this, "PressOnAnatomy");
      NotificationCenter.DefaultCenter().AddObserver (this, "DragOnAnatomy");

      NotificationCenter.DefaultCenter().AddObserver (this, "ScrollOnBackground");
      NotificationCenter.DefaultCenter().AddObserver (this, "ScrollOnAnatomy");
   }
   
   ////////////////////////////////////////////////////////////////////////////////////////
   private void ScrollOnBackground(Notification n)
   {
      float scrollVal = (float) n.data;
      
      if (PelteTo.ApplicationVariables.use.hardwarePlatform == PelteTo.ApplicationVariables.HardwarePlatform.zSpace)
      {
         return; 
      }
      
      // Scrolls reach OnRoll regardless of allowDrag or of which button is active.
      pressOnBG = true;
      
      OnRoll(scrollVal); 
   }
   
   ////////////////////////////////////////////////////////////////////////////////////////
   private void ScrollOnAnatomy(Notification n)
   {
      float scrollVal = (float) n.data;
      
      if (PelteTo.ApplicationVariables.use.hardwarePlatform == PelteTo.ApplicationVariables.HardwarePlatform.zSpace)
      {
         return; 
      }
      
      pressOnBG = false;
      
      OnRoll(scrollVal); 
   }
   
   ////////////////////////////////////////////////////////////////////////////////////////
   private void PressOnBackground(Notification n)
   {
      // Cleared before the platform check, so a release, or any press on zSpace, stops a drag
      // already in progress.
      allowDrag = false;

      if (PelteTo.ApplicationVariables.use.hardwarePlatform == PelteTo.ApplicationVariables.HardwarePlatform.zSpace)
      {
         return; 
      }
      
      bool isPress = (bool) n.data; 
      
      if (isPress == false)
         return;
        
      // On the background, either the primary button arms the tool while it is toggled on, or the
      // alternate button arms it at any time.
      if (CAButtonType.IsPrimary() && toolIsEnabled == true)
      {
         // primary click, so only let it through if this tool's button is enabled. 
         allowDrag = true; 
      }
      else if (CAButtonType.IsButtonType(alternateButton) == true)
      {
         // alternateButton press, so this tool is good to go. 
         allowDrag = true; 
      }
      
      if (allowDrag == true)
      {
         pressOnBG = true;
         OnPressDown();  
      }
   }
      
   ////////////////////////////////////////////////////////////////////////////////////////
   private void PressOnAnatomy(Notification n)
   {
      allowDrag = false;

      if (PelteTo.ApplicationVariables.use.hardwarePlatform == PelteTo.ApplicationVariables.HardwarePlatform.zSpace)
      {
         return; 
      }
      
      bool isPress = (bool) n.data; 
      
      if (isPress == false)
         return;
      
      // On anatomy the primary button never arms the tool; only the alternate button, checked
      // against the current touch ID, does.
      if (CAButtonType.IsButtonType(alternateButton, UICamera.currentTouchID) == true)
      {
         allowDrag = true; 
      }
      
      if (allowDrag == true)
      {
         pressOnBG = false;
         OnPressDown();  
      }
   }   
      
   ////////////////////////////////////////////////////////////////////////////////////////
   private void DragOnBackground(Notification n)
   {
      // The cast runs before the allowDrag check, so the notification must carry a Vector2 even
      // when no drag is armed.
      Vector2 delta = (Vector2) n.data; 
      
      if (allowDrag == true )
      {
         OnDrag(delta);  
      }
   }
   
   ////////////////////////////////////////////////////////////////////////////////////////
   private void DragOnAnatomy(Notification n)
   {
      Vector2 delta = (Vector2) n.data; 
      
      if (allowDrag == true )
      {
         OnDrag(delta);  
      }
   }
         
   ////////////////////////////////////////////////////////////////////////////////////////
   public virtual void OnPressDown()
   {
   }
   
   ////////////////////////////////////////////////////////////////////////////////////////
   public virtual void OnDrag(Vector2 delta)
   {
   }
   
   ////////////////////////////////////////////////////////////////////////////////////////
   public virtual void OnRoll(float delta)
   {
   }
}
