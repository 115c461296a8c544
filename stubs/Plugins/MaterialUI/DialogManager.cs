// Stand-in for MaterialUI's DialogManager: the persistent "DialogManager" object whose RectTransform parents dialogs.
using UnityEngine;

namespace MaterialUI
{
    public class DialogManager : MonoBehaviour
    {
        static DialogManager instance;

        public static RectTransform rectTransform
        {
            get
            {
                if (!instance)
                {
                    var go = new GameObject("DialogManager", typeof(RectTransform));
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<DialogManager>();
                }
                return (RectTransform)instance.transform;
            }
        }
    }
}
