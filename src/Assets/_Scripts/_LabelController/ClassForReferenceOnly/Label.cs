/*
 * Keeps a display string for a scene object and swaps it for localized text when a
 * NewLanguageSelected notification arrives, falling back to defaultLabel when no translation is
 * found. It registers with LabelController while enabled. Awake takes the object ID from a
 * SceneObject on the same GameObject. myData moves the label and its default in and out as one
 * LabelData.
 */
using UnityEngine;

namespace PelteTo
{
public class Label : MonoBehaviour {
    public string label = string.Empty;
    
    public LabelData myData
    {
        // A new LabelData is built on each read, so editing the returned value changes nothing
        // here until it is assigned back.
        get { return new LabelData(_myID, this.label, this.defaultLabel); }
        set
        {
            // Data tagged with another object's ID is ignored.
            if (value.objectID != this._myID) return;
            this.label = value.label;
            this.defaultLabel = value.defaultLabel;
        }
    }
    
    public string localizationID = string.Empty;

    public string defaultLabel { get; set; }

    public bool isDefault
    {
        get { return label == defaultLabel; }
    }

    private string _myID = string.Empty;
        
    public void SetToDefault()
    {
        // Runs the language handler, so the label becomes the current translation if one exists,
        // and defaultLabel only otherwise.
        NewLanguageSelected(null);
    }

    private void Awake()
    {
        SceneObject so = GetComponent<SceneObject>();
        if(so != null) _myID = so.myID;

        NotificationCenter.DefaultCenter().AddObserver(this, "NewLanguageSelected");
    }

    private void Start()
    {
        if(localizationID == "-1")
        {
            localizationID = I2.Loc.ScriptLocalization_CS.GetKeyFromEnglishTerm( label ,false);

            if(localizationID.Trim().Length <= 0)
            {
                localizationID = "-1";
            }
        }
    }
    
    private void OnEnable()
    {
        LabelController.Instance.RegisterLabel(this);
    }

    private void OnDisable()
    {
        LabelController.Instance.UnregisterLabel(this);
    }
    
    //language changed
    private void NewLanguageSelected( Notification n )
    {
        string labID = localizationID;
        // In the Workbench product the scene object ID is the lookup key instead of
        // localizationID.
        if(ProductManager.use.product == ProductManager.Product.Workbench)
        {
            labID = _myID;
        }

        string newLabel = I2.Loc.ScriptLocalization_CS.Get( labID );

        // A lookup that comes back empty, or returns the key itself, counts as untranslated.
        if(!string.IsNullOrEmpty(newLabel) && newLabel != labID)
        {
            label = newLabel;
        }
        else
        {
            label = defaultLabel;
        }
    }
}
} //end namespace
