/*
 * Base dialog that switches among four panels (form, progress, success, fail) so only one is
 * active at a time, and raises the clicks of two shared buttons as OnButtonOneClick and
 * OnButtonTwoClick. Initialize records the start time, calls the overridable InitializeUI to wire
 * the buttons and register the panels, then shows the dialog modally. HideAfterDelay keeps the
 * dialog up for at least _minTimeShown seconds from that start. MakeDialog creates an instance
 * from a prefab under DialogManager's rect transform.
 */
using UnityEngine;
using System.Collections.Generic;
using MaterialUI;
using UnityEngine.UI;

namespace VELLANEX.Security
{
    public class APIView_ServiceDialog : MaterialDialog
    {
        #region Events

        /// <summary>
        /// The fail panel reuses both buttons for different choices, so KeyController_ActivateSeat
        /// removes each handler once it has run.
        /// </summary>
        public event System.Action OnButtonOneClick;

        public event System.Action OnButtonTwoClick;

        #endregion

        #region Fields
        
        public GameObject formPanel;

        public GameObject progressPanel;

        public GameObject successPanel;
        
        public GameObject failPanel;

        public Button button1;

        public Button button2;
        
        public Text progressLabel;
        
        public Text failLabel;
        
        public Text successLabel;
        
        public Text button1Label;

        public Text button2Label;

        #endregion Fields

        #region Private Fields

        /// <summary>
        /// Set in Initialize from Time.time and read by HideAfterDelay.
        /// </summary>
        protected float _startTime;

        /// <summary>
        /// Seconds, counted from Initialize, that the dialog stays up before HideAfterDelay lets it
        /// close.
        /// </summary>
        protected float _minTimeShown = 2.0f;

        #endregion Private Fields

        #region List

        /// <summary>
        /// Filled by InitializeUI; before that, ShowPanel has nothing to toggle.
        /// </summary>
        private List<GameObject> _panels = new List<GameObject>();

        #endregion List

        #region Public Methods

        public void ShowForm()
        {
            ShowPanel(formPanel);
        }

        public void ShowProgressPanel(string text)
        {
            progressLabel.text = text;
            ShowPanel(progressPanel);
        }

        /// <summary>
        /// Single-choice variant: hides button2 so only button1, labelled with buttonText, is
        /// shown.
        /// </summary>
        public void ShowFailPanel(string text, string buttonText)
        {
            button1Label.text = buttonText;
            button1.gameObject.SetActive(true);
            button2.gameObject.SetActive(false);
            failLabel.text = text;
            ShowPanel(failPanel);
        }

        public void ShowFailPanel(string text, string button1Text, string button2Text)
        {
            button1Label.text = button1Text;
            button1.gameObject.SetActive(true);
            button2Label.text = button2Text;
            button2.gameObject.SetActive(true);
            failLabel.text = text;
            ShowPanel(failPanel);
        }

        /// <summary>
        /// With hideAfterDelay false the dialog stays up until a caller hides it.
        /// </summary>
        public void ShowSuccessPanel(string text, bool hideAfterDelay)
        {
            successLabel.text = text;
            ShowPanel(successPanel);
            if (hideAfterDelay)
            {HideAfterDelay();}
        }

        public void HideAfterDelay()
        {
            // Example: started at 10.0 and called at 10.5 gives 2.0 - 0.5 = 1.5 seconds to wait;
            // called at 13.0 gives -1.0, clamped to 0, so Hide is invoked with no delay.
            float elapsedTime = Time.time - _startTime;
            float timeToWait = _minTimeShown - elapsedTime;
            float guaranteedTimeToWait = Mathf.Max(timeToWait, 0.0f);
            // Invoke finds Hide by name, so the override below is the one that runs.
            Invoke("Hide", guaranteedTimeToWait);
        }

        #endregion Public Methods
        
        #region Initialization

        /// <summary>
        /// Subclasses add their own listeners and call this base version; running it twice would
        /// add duplicate listeners and panel entries.
        /// </summary>
        public virtual void InitializeUI()
        {
            //Add Listeners
            button1.onClick.AddListener(ClickButton1);
            button2.onClick.AddListener(ClickButton2);
            
            //Track Panels
            _panels.Add(formPanel);
            _panels.Add(progressPanel);
            _panels.Add(successPanel);
            _panels.Add(failPanel);
        }

        public override void Initialize()
        {
            // Recorded first so the minimum display time counts from creation.
            _startTime = Time.time;
            InitializeUI();
            base.Initialize();
            ShowModal();
        }

        public override void Hide()
        {
            // Clears destroyOnHide before the base hide, then destroys the dialog's GameObject
            // itself 1.0 second later.
            destroyOnHide = false;
            base.Hide();
            MonoBehaviour.Destroy(gameObject, 1.0f);
        }

        #endregion Initialization

        #region Event Methods

        public virtual void ClickButton1()
        {
            if (OnButtonOneClick != null)
            {
                OnButtonOneClick();
            }
        }

        public virtual void ClickButton2()
        {
            if (OnButtonTwoClick != null)
            {
                OnButtonTwoClick();
            }
        }

        #endregion Event Methods

        #region Private Methods

        private void ShowPanel(GameObject panelToShow)
        {
            foreach (GameObject panel in _panels)
            {
                // Activates the requested panel and deactivates every other tracked one; a panel
                // that is not in the list leaves all of them hidden.
                panel.SetActive(panel == panelToShow);
            }
        }
        
        #endregion Private Methods
        
        #region Instantiation Helper

        /// <summary>
        /// Instantiates the prefab, parents it under DialogManager.rectTransform with unit scale
        /// and zero local rotation and position, and returns its component of type T; callers still
        /// call Initialize on it.
        /// </summary>
        public static T MakeDialog<T>(GameObject prefab)
        {
            GameObject instantiated = Instantiate(prefab);
            instantiated.transform.SetParent(DialogManager.rectTransform);
            instantiated.transform.localScale = Vector3.one;
            instantiated.transform.localEulerAngles = Vector3.zero;
            instantiated.transform.localPosition = Vector3.zero;
            return instantiated.GetComponent<T>();
        }

        #endregion
    }
}
