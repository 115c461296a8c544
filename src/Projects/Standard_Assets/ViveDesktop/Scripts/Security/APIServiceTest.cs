/*
 * Keeps a static, editor-only registry of enabled test components keyed by action name, so a
 * request for that action can find a configured fake error; subclasses set actionName in Awake,
 * which Unity runs before OnEnable.
 */
using UnityEngine;
using System.Collections.Generic;

namespace VELLANEX.Security
{
    public abstract class APIServiceTest : MonoBehaviour
    {
        protected string actionName;

        private void OnEnable()
        {
            if (Application.isEditor && !string.IsNullOrEmpty(actionName))
            {
                // Dictionary.Add throws if another enabled test component already uses this action
                // name.
                testLookup.Add(actionName, this);
            }
        }

        private void OnDisable()
        {
            if (Application.isEditor && !string.IsNullOrEmpty(actionName))
            {
                testLookup.Remove(actionName);
            }
        }

        public static Dictionary<string, APIServiceTest> testLookup = new Dictionary<string, APIServiceTest>();

        public abstract void GetErrorStatusAndMessage(out int status, out string message);
        public abstract bool ThrowsError();
    }
}
