// Stand-in for MaterialUI's MaterialButton: a wrapper over the UnityEngine.UI.Button on the same object.
using UnityEngine;
using UnityEngine.UI;

namespace MaterialUI
{
    public class MaterialButton : MonoBehaviour
    {
        public Button buttonObject
        {
            get
            {
                Button button = GetComponent<Button>();
                return button != null ? button : gameObject.AddComponent<Button>();
            }
        }

        public bool interactable
        {
            get { return buttonObject.interactable; }
            set { buttonObject.interactable = value; }
        }
    }
}
