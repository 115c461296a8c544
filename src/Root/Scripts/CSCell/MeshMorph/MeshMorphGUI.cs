/*
 * Draws an on-screen box whose toggle and slider drive a mesh-morph animation manager found once
 * in Start. The toggle sets morphIsEnabled; the slider shows percent each frame and writes it back
 * only while morphing is enabled.
 */
using UnityEngine;

public class MeshMorphGUI : MonoBehaviour
{
    private float sliderVal;
    private bool isEnabled;

    private CSAnimationManager_MeshMorph animationManager;

    private void Start()
    {
        this.animationManager = FindObjectOfType(typeof(CSAnimationManager_MeshMorph)) as CSAnimationManager_MeshMorph;
    }

    private void OnGUI()
    {
        GUILayout.BeginArea(new Rect(10, 10, 200, 60), "Morph Mesh", "box");

        GUILayout.FlexibleSpace();
        GUILayout.BeginHorizontal();
        bool toggled = GUILayout.Toggle( this.animationManager.morphIsEnabled, "Enable" );
        if (toggled != this.animationManager.morphIsEnabled) this.animationManager.morphIsEnabled = toggled;
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();

        // Greys out the slider while morphing is off; GUI.enabled is global, so it is restored to
        // true afterwards.
        GUI.enabled = this.animationManager.morphIsEnabled;
        this.sliderVal = GUILayout.HorizontalSlider(this.animationManager.percent, 0f, 1f);

        if (this.animationManager.morphIsEnabled)
        {
            this.animationManager.percent = this.sliderVal;
        }

        GUI.enabled = true;

        GUILayout.EndArea();
    }
}
