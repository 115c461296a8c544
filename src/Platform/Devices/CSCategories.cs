/*
 * Keeps the chosen session category in the static currentCategory and shows a checkmark beside it.
 * Each ClickOn method clears all ten checks, stores its category name, shows its own check in
 * white and posts UpdateQuareRaTOC. QuareRaTOCController handles that notification by rebuilding
 * its list filtered by that name. Because the field is static, the choice outlives this object,
 * and Start replays it when the menu is created again.
 */
using UnityEngine;

public class CSCategories : MonoBehaviour 
{
	public UISprite AllCheck;
	public UISprite HumanAnatomyCheck;
	public UISprite ZoologyCheck;
	public UISprite PaleongtologyCheck;
	public UISprite MechanicalCheck;
	public UISprite ChemistryCheck;
	public UISprite MicrobiologyCheck;
	public UISprite EarthScienceCheck;
	public UISprite BotanyCheck;
	public UISprite AstronomyCheck;
	
	/// <summary>
	/// Read by QuareRaTOCController, where "All" turns category filtering off; other values must
	/// match the catagory field of manifest items exactly.
	/// </summary>
	public static string currentCategory = "All";
	
	void Awake()
	{
		
	}
	
	void Start () 
	{
		// A value that matches no branch leaves every check as it was and posts nothing.
		if(currentCategory == "All")
		{
			ClickOnAll();
			return;
		}
		else if(currentCategory == "Human Anatomy")
		{
			ClickOnHumanAnatomy();
			return;
		}
		else if(currentCategory == "Zoology")
		{
			ClickOnZoology();
			return;
		}
		else if(currentCategory == "Paleontology")
		{
			ClickOnPaleontology();
			return;
		}
		else if(currentCategory == "Mechanical")
		{
			ClickOnMechanical();
			return;
		}
		else if(currentCategory == "Chemistry")
		{
			ClickOnChemistry();
			return;
		}
		else if(currentCategory == "Microbiology")
		{
			ClickOnMicrobiology();
			return;
		}
		else if(currentCategory == "Earth Science")
		{
			ClickOnEarthScience();
			return;
		}
		else if(currentCategory == "Botany")
		{
			ClickOnBotany();
			return;
		}
		else if(currentCategory == "Astronomy")
		{
			ClickOnAstronomy();
			return;
		}
	}
	
	private void ClearChecks()
	{
		// Color.clear is fully transparent, so it hides each checkmark sprite without disabling
		// it.
		AllCheck.color = Color.clear;
		HumanAnatomyCheck.color = Color.clear;
		ZoologyCheck.color = Color.clear;
		PaleongtologyCheck.color = Color.clear;
		MechanicalCheck.color = Color.clear;
		ChemistryCheck.color = Color.clear;
		MicrobiologyCheck.color = Color.clear;
		EarthScienceCheck.color = Color.clear;
		BotanyCheck.color = Color.clear;
		AstronomyCheck.color = Color.clear;
	}
	
	/// <summary>
	/// Also the default that Start replays, since currentCategory begins as "All".
	/// </summary>
	public void ClickOnAll()
	{
		ClearChecks();
		
		// Stored before posting, because the rebuild that the notification starts reads this
		// field.
		currentCategory = "All";
		
		AllCheck.color = Color.white;
		
		NotificationCenter.DefaultCenter().PostNotification(this, "UpdateQuareRaTOC");
	}
	
	public void ClickOnHumanAnatomy()
	{
		ClearChecks();
		
		currentCategory = "Human Anatomy";
		
		HumanAnatomyCheck.color = Color.white;
		
		NotificationCenter.DefaultCenter().PostNotification(this, "UpdateQuareRaTOC");
	}
	
	public void ClickOnZoology()
	{
		ClearChecks();
		
		currentCategory = "Zoology";
		
		ZoologyCheck.color = Color.white;

		NotificationCenter.DefaultCenter().PostNotification(this, "UpdateQuareRaTOC");
	}
	
	public void ClickOnPaleontology()
	{
		ClearChecks();
		
		currentCategory = "Paleontology";
		
		PaleongtologyCheck.color = Color.white;

		NotificationCenter.DefaultCenter().PostNotification(this, "UpdateQuareRaTOC");
	}
	
	public void ClickOnMechanical()
	{
		ClearChecks();
		
		currentCategory = "Mechanical";
		
		MechanicalCheck.color = Color.white;
		
		NotificationCenter.DefaultCenter().PostNotification(this, "UpdateQuareRaTOC");
	}
	
	public void ClickOnChemistry()
	{
		ClearChecks();
		
		currentCategory = "Chemistry";
		
		ChemistryCheck.color = Color.white;
		
		NotificationCenter.DefaultCenter().PostNotification(this, "UpdateQuareRaTOC");
	}
	
	public void ClickOnMicrobiology()
	{
		ClearChecks();
		
		currentCategory = "Microbiology";
		
		MicrobiologyCheck.color = Color.white;
		
		NotificationCenter.DefaultCenter().PostNotification(this, "UpdateQuareRaTOC");
	}
	
	public void ClickOnEarthScience()
	{
		ClearChecks();
		
		currentCategory = "Earth Science";
		
		EarthScienceCheck.color = Color.white;
		
		NotificationCenter.DefaultCenter().PostNotification(this, "UpdateQuareRaTOC");
	}
	
	public void ClickOnBotany()
	{
		ClearChecks();
		
		currentCategory = "Botany";
		
		BotanyCheck.color = Color.white;
		
		NotificationCenter.DefaultCenter().PostNotification(this, "UpdateQuareRaTOC");
	}

	public void ClickOnAstronomy()
	{
		ClearChecks();
		
		currentCategory = "Astronomy";
		
		AstronomyCheck.color = Color.white;
		
		NotificationCenter.DefaultCenter().PostNotification(this, "UpdateQuareRaTOC");
	}
}
