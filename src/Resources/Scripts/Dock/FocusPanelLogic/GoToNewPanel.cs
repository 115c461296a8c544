/*
 * Clicking this object asks the focus menu manager to switch to goToPanel, sliding in the
 * configured fadeDirection.
 */
using UnityEngine;
using FocusPanelLogic;

namespace FocusPanelLogic
{
    public class GoToNewPanel : MonoBehaviour
    {
        public GameObject goToPanel;
        public FocusMenuTransition.FadeDirection fadeDirection;

        void OnClick() {
            FocusMenuManager.use.NewFocusMenu(goToPanel, fadeDirection);
        }
    }
}
