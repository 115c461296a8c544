/*
 * Keeps myTags equal to the names of the tags whose ID lists contain this object's SceneObject ID.
 * While enabled, the component is registered with TagsController and rebuilds the list on every
 * OnTagListChange. Disabling unregisters it and drops the handler, so a re-enable does not
 * subscribe it twice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PelteTo
{
    public class Tags : MonoBehaviour
    {
        private string _myID;

        public List<string> myTags = new List<string>();


        private void Start ()
    	{
            // A SceneObject must be on this GameObject. OnEnable runs before Start, so its first
            // rebuild happens before _myID is set, and this rebuild fills the list with the real
            // ID.
            SceneObject sObj = GetComponent<SceneObject>();
            _myID = sObj.myID;
            SetTagListToControllerData();
        }

        private void SetTagListToControllerData()
        {
            myTags.Clear();

            foreach(TagData tdata in TagsController.Instance.allTags)
            {
                if(tdata.objectIDsWithThisTag.Contains(_myID))
                {
                    myTags.Add(tdata.tagName);
                }
            }
        }
        
        private void OnEnable()
        {
            TagsController.Instance.RegisterTag(this);
            TagsController.Instance.OnTagListChange += SetTagListToControllerData;
            SetTagListToControllerData();
        }

        private IEnumerator DoRegister()
        {
            if(myTags.Count <= 0 )
            {
                yield return new WaitForSeconds(0.2f);
            }
            TagsController.Instance.RegisterTag(this);
            TagsController.Instance.OnTagListChange += SetTagListToControllerData;
            SetTagListToControllerData();
        }
        
        private void OnDisable()
        {
            TagsController.Instance.UnregisterTags(this);
            TagsController.Instance.OnTagListChange -= SetTagListToControllerData;
        }
    }
}
