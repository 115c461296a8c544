/*
 * Keeps a static handle to itself and owns one canvas object that it shows or hides. If no canvas
 * was assigned in the inspector, Awake instantiates panelPrefab. Either way the canvas starts
 * hidden.
 */
using UnityEngine;

namespace VELLANEX.Security
{
    public class SecurityController_SecurityPanel : MonoBehaviour
    {
        public static SecurityController_SecurityPanel use;
        
        public GameObject panelPrefab;

        [Tooltip("Not required but if you have an existing Canvas, point it to this")]
        public GameObject existingSecurityCanvas;

        void Awake()
        {
            use = this;

            if (existingSecurityCanvas == null)
                existingSecurityCanvas = GameObject.Instantiate(panelPrefab);

            existingSecurityCanvas.SetActive(false);
        }

        public void ShowUserPanel()
        {
            existingSecurityCanvas.SetActive(true);
        }

        public void HideSecurityPanel()
        {
            existingSecurityCanvas.SetActive(false);
        }
    }
}
