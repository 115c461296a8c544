/*
 * Drives an editable text label in an inspector: user edits are broadcast through
 * NotificationCenter, and the text can follow language changes. Awake caches the UIButton on the
 * input box and subscribes to NewLanguageSelected, OnDestroy unsubscribes, and Start hooks the
 * change, submit and select events. allowTextInput reads the button cached in Awake, so it must
 * not be used before Awake runs.
 */
using UnityEngine;

namespace BrideDor
{
    public class ObjectLabelWidget : InspectorWidget
    {
        public UIInput textInputBox;

    #region private variables
        private UIButton textButton;

        /// <summary>
        /// "-1" means no localization key is set, and NewLanguageSelected then leaves the text
        /// alone.
        /// </summary>
        private string localizationID = "-1";
    #endregion

        public bool allowTextInput {
            get { return textButton.isEnabled; }
            set {textButton.isEnabled = value;}
        }
        public void SetInitialText(string initalText, bool setSelected = false) {

            UILabel nLabel = textInputBox.gameObject.GetComponent<UILabel>();

            nLabel.text = initalText;
            Color cachedColor = nLabel.color;

            // The input is deselected before its value is set, and the color captured above is
            // written back afterwards so the label keeps it; selection is restored only when
            // setSelected is true.
            textInputBox.isSelected = false;

            textInputBox.value = initalText;
            nLabel.color = cachedColor;

            if (setSelected) {
                textInputBox.isSelected = true;
            }
        }

        public void SetLocalizationID(string id) {
            localizationID = id;
        }

        public override void Awake() {
            base.Awake();

            textButton = textInputBox.GetComponent<UIButton>();
            //receives the language change
            NotificationCenter.DefaultCenter().AddObserver (this, "NewLanguageSelected");
        }
        private void OnDestroy() {
            NotificationCenter.DefaultCenter().RemoveObserver (this, "NewLanguageSelected");
        }

        private void Start () {
            EventDelegate.Add(textInputBox.onChange, OnLabelUpdate);
            EventDelegate.Add(textInputBox.onSubmit, OnLabelUpdate);
            UIEventListener.Get(textInputBox.gameObject).onSelect += OnInputSelect;
        }

        //whenever our label changes, we send a notification to anyone who care (the model)
        private void OnLabelUpdate() {
            NotificationCenter.DefaultCenter().PostNotification(this, "LabelChange",textInputBox.value);
        }

        //when we finish the input, tell everyone that we are complete
        private void OnInputSelect(GameObject go, bool isSelected) {
            if (!isSelected) {
                NotificationCenter.DefaultCenter().PostNotification(this, "LabelLostFocus");
            }
        }

        private void NewLanguageSelected(Notification n) {
            if (localizationID != "-1") {
                string localizedText =  I2.Loc.ScriptLocalization_CS.Get(localizationID);
                // A lookup that returns the key itself counts as untranslated and does not
                // overwrite the current text.
                if (localizedText != localizationID) {
                    textInputBox.value = localizedText;
                }
            }
        }
    }
}
