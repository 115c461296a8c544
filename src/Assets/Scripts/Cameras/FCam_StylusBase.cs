/*
 * Base for zSpace stylus camera tools. It turns background and anatomy press notifications into
 * OnPressDown and OnPressUp hooks, and forwards drag notifications to OnDrag while a press is
 * held. Unlike the mouse base, it also reports releases, which subclasses use to restore the
 * stylus pointer. HandlePress accepts input only on a PC running zSpace and only for the tool's
 * configured button; any other case ends an active drag.
 */
using UnityEngine;

public class FCam_StylusBase : MonoBehaviour 
{   
   protected bool allowDrag = false; 

   public CAButtonType.ButtonType button;  
   
   protected bool pressOnBG = false;
   
   public virtual void Start()
   {
      NotificationCenter.DefaultCenter().AddObserver (this, "PressOnBackground");
      NotificationCenter.DefaultCenter().AddObserver (this, "DragOnBackground");
      NotificationCenter.DefaultCenter().AddObserver (this, "PressOnAnatomy");
      NotificationCenter.DefaultCenter().AddObserver (this, "DragOnAnatomy");
   }

   private void PressOnBackground(Notification n)
   {
      // Set before HandlePress so the hooks know where the gesture started, even when it is a
      // release.
      pressOnBG = true;
      
      bool isPress = (bool) n.data; 
      
      HandlePress(isPress);  
   }
      
   private void PressOnAnatomy(Notification n)
   {
      pressOnBG = false;
      
       bool isPress = (bool) n.data; 
      
      HandlePress(isPress);
   }   
   
   private void HandlePress (bool isPress)
   {
      // Outside PC plus zSpace the tool never arms, and a drag that is already armed is ended
      // through OnPressUp.
      if (PelteTo.ApplicationVariables.use.osPlatform != PelteTo.ApplicationVariables.OSPlatform.PC
            ||  PelteTo.ApplicationVariables.use.hardwarePlatform != PelteTo.ApplicationVariables.HardwarePlatform.zSpace)
      {
         // reset
         if (allowDrag == true)
         {
            allowDrag = false;
            OnPressUp();
         }
      
         return;
      }
      
      // A press or release with any other button also ends an active drag instead of being
      // ignored.
      if (CAButtonType.IsButtonType(button) == false)
      {
         // reset
         if (allowDrag == true)
         {
            allowDrag = false;
            OnPressUp();
         }
      
         return;
      }
      
      if (isPress) 
      { 
         allowDrag = true;
         OnPressDown(); 
      }
      else
      {
         // A release with the configured button calls OnPressUp even when no drag was armed.
         allowDrag = false;
         OnPressUp(); 
      }
   }
   
   ////////////////////////////////////////////////////////////////////////////////////////
   private void DragOnBackground(Notification n)
   {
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
      
   public virtual void OnPressDown()
   {
   }
    
   public virtual void OnPressUp()
   {
   }
   
   public virtual void OnDrag(Vector2 delta)
   {
   }
}
