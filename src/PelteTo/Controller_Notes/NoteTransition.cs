using UnityEngine;

namespace PelteTo
{
    /// <summary>
    /// Fades a note's panel in, or out and then removes the note (the note's counterpart of CalloutTransition,
    /// which also turns the callout's label and grows its line).
    /// </summary>
    public class NoteTransition : MonoBehaviour
    {
        private UIPanel myPanel;

        void Awake()
        {
            myPanel = GetComponent<UIPanel>();
        }

        public void FadeIn(float time)
        {
            iTween.ValueTo(this.gameObject, iTween.Hash("from", myPanel.alpha, "to", 1.0f, "time", time, "easetype", iTween.EaseType.linear, "onupdate", "OnFadeUpdate", "oncomplete", "OnFadeIn_Complete"));
        }

        public void FadeOut(float time)
        {
            iTween.ValueTo(this.gameObject, iTween.Hash("from", myPanel.alpha, "to", 0.0f, "time", time, "easetype", iTween.EaseType.linear, "onupdate", "OnFadeUpdate", "oncomplete", "OnFadeOut_Complete"));
        }

        void OnFadeUpdate(float val)
        {
            myPanel.alpha = val;
        }

        void OnFadeIn_Complete()
        {
            myPanel.alpha = 1.0f;
        }

        void OnFadeOut_Complete()
        {
            myPanel.alpha = 0.0f;
            Destroy(this.gameObject);
        }
    }
}
