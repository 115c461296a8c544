// Stand-in for I2 Localization's Localize component: shows its term's translation on the UILabel of its GameObject.
using UnityEngine;

namespace I2.Loc
{
    public class Localize : MonoBehaviour
    {
        string mTerm;
        string mTermSecondary;

        public string Term
        {
            get { return mTerm; }
            set { SetTerm(value, null); }
        }

        public void SetTerm(string primary, string secondary)
        {
            if (primary != null) mTerm = primary;
            if (secondary != null) mTermSecondary = secondary;
            OnLocalize();
        }

        void OnEnable() { OnLocalize(); }

        void Start() { OnLocalize(); }

        // The translation in the current language, or the term itself when there is none.
        public void OnLocalize()
        {
            if (string.IsNullOrEmpty(mTerm)) return;
            UILabel label = GetComponent<UILabel>();
            if (label == null) return;
            label.text = LocalizationManager.GetTermTranslation(mTerm) ?? mTerm;
        }
    }
}
