/*
 * Switches among the login, registration and user sub-panels so that only the chosen one is
 * active. Each time the object is enabled, it shows the user panel if UserModel reports an
 * authorized user and the login form otherwise. Hide closes the whole security canvas through
 * SecurityController_SecurityPanel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace VELLANEX.Security
{
    public class SecurityView_UserPanel : MonoBehaviour
    {
        public SecurityView_UserPanel_Login loginPanel;

        public SecurityView_UserPanel_Register registerPanel;

        public GameObject userPanel;

        List<GameObject> panels = new List<GameObject>();

        public event Action<SecurityView_UserPanel> OnDialogDestroyed;

        public void OnEnable()
        {
            // OnEnable runs every time the object is enabled, so the list is filled only on the
            // first call to avoid duplicates.
            if (panels.Count == 0)
            {
                panels.Add(loginPanel.gameObject);
                panels.Add(registerPanel.gameObject);
                panels.Add(userPanel);
            }

            // A missing UserModel counts as not authorized and falls through to the login form.
            if (UserModel.use != null && UserModel.use.userIsAuthorized == true)
            {
                ShowUserPanel();
            }
            else
            {
                ShowLoginPanel();
            }
        }

        public void ShowLoginPanel()
        {
            ShowPanel(loginPanel.gameObject);
            loginPanel.ShowForm();
        }

        public void ShowUserPanel()
        {
            ShowPanel(userPanel);
        }

        public void ShowRegistrationPanel()
        {
            ShowPanel(registerPanel.gameObject);
            registerPanel.ShowForm();
        }
       

        void ShowPanel(GameObject panel)
        {
            foreach (GameObject go in panels)
            {
                // Every listed panel except the chosen one is switched off. For example,
                // ShowPanel(userPanel) deactivates login and register and activates userPanel.
                go.SetActive(panel == go ? true : false);
            }
        }

        public void Hide()
        {
            // This relies on SecurityController_SecurityPanel.use having been set in its Awake.
            SecurityController_SecurityPanel.use.HideSecurityPanel();
        }
    }
}
