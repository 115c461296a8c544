/*
 * Holds per-product settings set on a scene component: product id, resource file names, file
 * extensions, trial keys, UI color and lists of key types for each hardware mode. Awake publishes
 * the instance in the static use field, which PathManager and SetSpriteToProductColor read, and
 * starts crash reporting. ProductConfig is a plain-data form of the same settings, with the color
 * as a string and key types as integers.
 */
using UnityEngine;
using System.Collections.Generic;

namespace PelteTo
{
	public class ProductManager : MonoBehaviour {

	  #region Singleton
	  /// <summary>
	  /// Set in Awake, so it points to the last instance to wake and is null before that; readers
	  /// such as SetSpriteToProductColor check for null.
	  /// </summary>
	  public static ProductManager use;
	  #endregion
	  
	  #region Public Variables
	  public Product product;
	  
	  public TextAsset introScene;
	  /// <summary>
	  /// Unity's serialized inspector values replace these initializers on scene instances.
	  /// </summary>
	  public string homeMenuWelcomeText = "Welcome to ObvoRa Med";
	  
	  public string versionFileName = "VersionData_CA";
	  public string savedSessionExtention = ".cas";
	  public string assetBundleExtention = ".caCollection";
	  public string assetKeyphrase = string.Empty;
	  
	  public string trialKey = string.Empty;
	  public string trialKey_Alpha = string.Empty;
	  /// <summary>
	  /// PathManager.Awake loads this name through Resources.Load, so it must match a resource
	  /// file.
	  /// </summary>
	  public string pathDataFileName = "PathData_CA";
	  public string manifestName = "DefaultCollectionManifest_CA";
	  
	  public Color uiColor = Color.red;
	  
	  /// <summary>
	  /// Key types are kept in a separate list for each hardware mode.
	  /// </summary>
	  public List<KeyTypeIdLookup.KeyTypeName> userKeyIDs = new List<KeyTypeIdLookup.KeyTypeName>();
	  public List<KeyTypeIdLookup.KeyTypeName> standaloneKeyIDs = new List<KeyTypeIdLookup.KeyTypeName>();
	  public List<KeyTypeIdLookup.KeyTypeName> zSpaceKeyIDs = new List<KeyTypeIdLookup.KeyTypeName>();
	  public List<KeyTypeIdLookup.KeyTypeName> vrKeyIDs = new List<KeyTypeIdLookup.KeyTypeName>();

	  #endregion
	  
	  /// <summary>
	  /// Members get integer values by position starting at 0, so inserting or reordering members
	  /// changes the number of every later value.
	  /// </summary>
	  public enum Product
	  {
		ObvoRa,
		QuareRa,
		CyberMechanical,
		CyberMilitaryEngineering,
		CyberAssist,
		CellStructure,
		Celestial,
		inApp,
		Sim,
		CyberSurgeon,
		SketchUp,
		Unity,
		ZSBrain,
		Workbench,
		AnatomyTV,
		ComprehensiveV2,
		CyberTools
	  }
	  
	  #region UnityFunctions
	  private void Awake ()
	  {
	 	   use = this;
	     // Crash reporting starts each time a ProductManager wakes, together with publishing use.
	     UnityEngine.CrashLog.CrashReporting.Init("CRASH_REPORTING_APP_ID_PLACEHOLDER", string.Empty, string.Empty);
	  }
	  
	  void Start ()
	  {
	    Debug.Log("Product is " + product);
	  }
	  #endregion
	  
	  #region ProductConfig
	  private void WriteIntialFile()
	  {
	    ProductConfig pc = new ProductConfig();
	    pc.product = ProductManager.Product.ObvoRa;
	    pc.trialKey_Alpha = "TRIAL_KEY_ALPHA_PLACEHOLDER";
	    pc.trialKey = "TRIAL_KEY_PLACEHOLDER";
	    pc.pathDataFileName = "PathData_CA";
	    // Stored as text through Utilities.ColorToString because ProductConfig.uiColor is a
	    // string.
	    pc.uiColor = Utilities.ColorToString(Color.red);
	    // Key types are stored as plain integers here, not as the enum values used by the lists
	    // above.
	    pc.userKeyIDs.Add(19);
	    pc.userKeyIDs.Add(4);
	    pc.userKeyIDs.Add(2);
	    pc.userKeyIDs.Add(10);
	    pc.userKeyIDs.Add(12);
	    pc.userKeyIDs.Add(13);
	  }
	  #endregion
	  
	}
	
	/// <summary>
	/// A plain-data form of the ProductManager settings: the color is a string and key type lists
	/// hold integers.
	/// </summary>
	public class ProductConfig
	{
	  public ProductManager.Product product;
	  public string trialKey = string.Empty;
	  public string trialKey_Alpha = string.Empty;
	  public string pathDataFileName = "PathData_CA";
	  public string uiColor = string.Empty;
	  public List<int> userKeyIDs = new List<int>();
	  public List<int> standaloneKeyIDs = new List<int>();
	  public List<int> zSpaceKeyIDs = new List<int>();
	  public List<int> vrKeyIDs = new List<int>();
	}
}
