/*
 * Stands in for wand hardware using the keyboard and an on-screen panel. Each frame, the arrow
 * keys are summed into a direction on the X/Z plane and posted as a "DoWalk_CAVE" notification.
 * The IMGUI panel posts "Home_CAVE" and lets the mouse toggle the shared CAVE_Wand's button A and
 * trigger flags.
 */
using UnityEngine;

public class CAVE_FakeInput : MonoBehaviour {

    void Update () 
    {
        // Opposite keys cancel out: holding Left and Right together gives x = 0, so with nothing
        // else held no walk is posted.
        Vector3 walkDir = Vector3.zero;
        if (Input.GetKey (KeyCode.LeftArrow))
        {
            walkDir.x += -1;
        }
        if (Input.GetKey (KeyCode.RightArrow))
        {
            walkDir.x += 1;
        }
        if (Input.GetKey (KeyCode.UpArrow))
        {
            walkDir.z += 1;
        }
        if (Input.GetKey (KeyCode.DownArrow))
        {
            walkDir.z += -1;
        }

        if (walkDir != Vector3.zero)
        {
            NotificationCenter.DefaultCenter().PostNotification(this, "DoWalk_CAVE", walkDir);
        }
    }
        
    void OnGUI()
    {
        GUILayout.BeginArea(new Rect(10, 20, 200, 500));

        if (GUILayout.Button("Home Button", new GUILayoutOption[0])) {
                NotificationCenter.DefaultCenter().PostNotification(this, "Home_CAVE");    
        }

        // The toggle shows the wand's current flag and writes back only when its returned value
        // differs, so a flag set elsewhere is not overwritten each frame.
        bool toggleButton = GUILayout.Toggle(CAVE_Wand.use.btnA_IsPressed, "Button A");
        if (toggleButton != CAVE_Wand.use.btnA_IsPressed) {
            CAVE_Wand.use.btnA_IsPressed = toggleButton;
        }

        bool toggleTrigger = GUILayout.Toggle(CAVE_Wand.use.triggerIsPressed, "Trigger");
        if (toggleTrigger != CAVE_Wand.use.triggerIsPressed) {
            CAVE_Wand.use.triggerIsPressed = toggleTrigger;
        }

        GUILayout.FlexibleSpace();
        GUILayout.EndArea();
    }
    
}
