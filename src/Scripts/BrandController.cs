/*
 * Keeps one BrandController on the shared root object, created on first use, holding a public
 * BrandName string.
 */
using UnityEngine;
using PelteTo;

public class BrandController : Controller
{

	private static BrandController _use;
	public static BrandController use
	{
		get
		{
			if(!_use)
			{
				if(rootGO == null)
					return null;
				_use = rootGO.AddComponent<BrandController>() as BrandController;
			}
			return _use;
		}
	}
	
	public string BrandName;

	void Awake()
	{
		_use = this;
	}
}
