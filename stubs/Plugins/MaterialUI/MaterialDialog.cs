// Stand-in for MaterialUI's MaterialDialog: a dialog object shown modally and hidden (deactivated, or destroyed when destroyOnHide).
using UnityEngine;

namespace MaterialUI
{
    public class MaterialDialog : MonoBehaviour
    {
        public bool destroyOnHide = true;

        public virtual void Initialize() { }

        public void ShowModal()
        {
            gameObject.SetActive(true);
        }

        public virtual void Hide()
        {
            if (destroyOnHide) Destroy(gameObject);
            else gameObject.SetActive(false);
        }
    }
}
