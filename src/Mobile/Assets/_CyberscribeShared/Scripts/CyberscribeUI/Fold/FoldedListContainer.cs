/*
 * Lays out registered list items top to bottom inside a UIWidget. When their total height fits the
 * widget they lie flat; otherwise a scroll anchor keeps a window of items flat and stacks the ones
 * above and below it as rotated, folded layers. Registering, removing or reordering items
 * recomputes the total height, which picks the layout mode, and then calls Arrange. Scrolling sets
 * a target anchor that Update eases toward each frame, while item drags move the anchor at once.
 * Each arrangement records item bottom edges in itemSpacing so that IsOverIndex can map a local y
 * back to an index.
 */
using UnityEngine;
using System.Collections.Generic;

public class FoldedListContainer : MonoBehaviour
{
	public float speed = 1f;
	public int gap = 4;
	public float stackItemThickness = 4;
	public int maxFolded = 5;

	/// <summary>
	/// Bottom edge y of each item from the last Arrange, in list order; the values fall as the
	/// index grows because layout runs downward from 0.
	/// </summary>
	private List<float> itemSpacing = new List<float>();

	public List<FoldedListItem> myItems
	{
		get { return _myItems; }
	}

	private int _halfGap
	{
		// Half the gap goes above and half below each item; with gap 4 that is 2 per side,
		// matching the full gap that UpdateListHeight counts for each item.
		get { return Mathf.RoundToInt(0.5f * gap); }
	}

	public int GetItemIndex(FoldedListItem item)
	{
		return _myItems.IndexOf(item);
	}

	/// <summary>
	/// The index addresses the list after the item has been removed, and List.Insert throws if it
	/// exceeds that list's count. Unknown items are ignored.
	/// </summary>
	public void SetItemIndex(FoldedListItem item, int index)
	{
		if (!_myItems.Contains(item))
		{
			return;
		}

		_myItems.Remove(item);
		_myItems.Insert(index, item);

		UpdateListHeight();
		Arrange();
	}
	
	/// <summary>
	/// Changes only the target, which Update eases toward. This does nothing when the list fits,
	/// since there is nothing to scroll.
	/// </summary>
	public void BumpAnchorPercent(float amount)
	{
		if (_listFits)
		{
			return;
		}
	
		float newPercent = _anchorPercent + amount;
		newPercent = Mathf.Clamp(newPercent, 0, 1);
		
		if (newPercent != _anchorPercent)
		{
			_desiredPercent = newPercent;
		}
	}
	
	public void SetAnchor(float percent)
	{
		if (_listFits)
		{
			percent = 0;
		}
		
		_desiredPercent = percent;	
	}
	
	public int RegisterListItem(FoldedListItem item)
	{
		if (!_myItems.Contains(item))
		{
			_myItems.Add(item);
			UpdateListHeight();
			Arrange();
		}

		return _myItems.IndexOf(item);
	}

	public void RegisterListItem(FoldedListItem item, int index)
	{
		if (!_myItems.Contains(item))
		{
			_myItems.Add(item);
		}
		SetItemIndex(item, index);
	}

	public void UnregisterListItem(FoldedListItem item)
	{
		if (!_myItems.Contains(item))
		{
			return;
		}

		_myItems.Remove(item);
		UpdateListHeight();
		Arrange();
	}
	
	/// <summary>
	/// Converts a pixel drag into a fraction of list height: 50 px on a 1000 px list moves the
	/// anchor by 0.05. Setting the current and target values together skips Update's easing.
	/// </summary>
	public void OnItemDrag(float delta)
	{
		if (_listFits)
		{
			return;
		}
		
		float deltaPercent = delta / _listHeight;
		float newPosition = _anchorPercent + deltaPercent;
		_desiredPercent = _anchorPercent = Mathf.Clamp(newPosition, 0, 1);
		
		Arrange();
	}
	
	public void Arrange()
	{
		if (_listFits)
		{
			ArrangeWithNoFolds();
		}
		else
		{
			ArrangeWithFolds();
		}
	}

	/// <summary>
	/// Item i owns the band from spacing[i], exclusive, up to the previous edge, which is 0 for the
	/// first item. With edges -54 and -108, a y of -60 gives 1; a y above 0 or below the last edge
	/// gives -1.
	/// </summary>
	public int IsOverIndex(float yPos)
	{
		float f1 = 0f;
		for (int i = 0; i < itemSpacing.Count; ++i)
		{
			float f2 = itemSpacing[i];

			if (yPos <= f1 && yPos > f2)
			{
				return i;
			}

			f1 = f2;
		}

		return -1;
	}

	private void ArrangeWithNoFolds()
	{
		_anchorPercent = 0;
		itemSpacing.Clear();
		
		float linear = 0;
		foreach (FoldedListItem item in _myItems)
		{
			item.gameObject.SetActive(true);
			linear -= _halfGap;
			item.transform.localPosition = new Vector3(0, linear, 0);
			item.transform.localRotation = Quaternion.identity;
			linear -= item.widgetHeight;
			linear -= _halfGap;

			itemSpacing.Add(linear);
		}
	}

	private void ArrangeWithFolds()
	{
		// Anchor 0 shows the top of the list and 1 the bottom. With a 1000 px list, a 400 px
		// widget and anchor 0.5, list point 500 is drawn at widget y 200.
		float widgetPixel = (_myWidget.height * _anchorPercent);
		float listPixel = (_listHeight * _anchorPercent);
		
		//eye posisition
		int eyePos = (int)(listPixel - widgetPixel);
		
		/**
		 * Find the item that is below the eye
		 */

		int linear = 0;
		
		int end = 0;
		FoldedListItem bottomItem = null;
		int bottomIndex = 0;
		
		int intersectLinear = 0;
		int intersectEnd = 0;

		// Finds the item spanning listPixel and converts its top and bottom to widget coordinates;
		// if it spans 450–550 in the example above, that gives 150 and 250. If no item spans it,
		// bottomIndex ends at the item count.
		foreach (FoldedListItem item in _myItems)
		{
			end = linear + gap + item.widgetHeight;

			if (linear <= listPixel && end >= listPixel)
			{
				intersectLinear = (int)widgetPixel - ((int)listPixel - linear);
				intersectEnd = (int)widgetPixel + (end - (int)listPixel);
				bottomItem = item;
				break;
			}

			linear = end;
			++bottomIndex;
		}
		
		// search top folded items
		int topFoldAt = -1;
		float topFoldPedding = 0f;
		// Picks the first item that has room above it but less than its height plus gap, counting
		// up to maxFolded layers above it and flat items below it. That item becomes the partial
		// fold. If no item qualifies, topFoldAt stays -1 and nothing above folds.
		for (int i = 0; i < bottomIndex; ++i)
		{
			int current = i;
			if (current > maxFolded)
			{
				current = maxFolded;
			}
			float foldTotal = stackItemThickness * current;
			
			/* below item heights */
			float below = 0f;
			for (int j = i + 1; j < bottomIndex; ++j)
			{
				below += _myItems [j].widgetHeight;
				below += gap;
			}
			
			// let's see if the bottom item fit
			float top = intersectLinear - (foldTotal + below);

			if (top < 0f)
			{
				continue;
			}

			if (top < _myItems [i].widgetHeight + gap)
			{
				// don't need to flat
				topFoldAt = i;
				topFoldPedding = top;
				break;
			}
		}
		
		// search bottom folded items
		int bottomFoldAt = _myItems.Count;
		float bottomFoldPedding = 0f;
		// Mirrors the top search, measuring room below the anchor item. If no item qualifies,
		// bottomFoldAt stays at the item count and nothing below folds.
		for (int i = _myItems.Count - 1; i > bottomIndex; --i)
		{
			int current = _myItems.Count - i;
			if (current > maxFolded)
			{
				current = maxFolded;
			}
			float foldTotal = stackItemThickness * current;

			float below = 0f;
			for (int j = i - 1; j > bottomIndex; --j)
			{
				foldTotal += _myItems [j].widgetHeight;
				foldTotal += gap;
			}

			// let's see if the bottom item fit
			float top = (_myWidget.height - intersectEnd) - (below + foldTotal);

			if (top < 0f)
			{
				continue;
			}
			
			if (top < _myItems [i].widgetHeight + gap)
			{
				// don't need to flat
				bottomFoldAt = i;
				bottomFoldPedding = top;
				break;
			}
		}

		itemSpacing.Clear();
		
		float theta = 0;
		int thisIndex = 0;
		// theta walks downward in local y, advancing by a layer's thickness, by a partial fold's
		// visible height plus gap, or by a flat item's height plus gap.
		foreach (FoldedListItem item in _myItems)
		{
			if (thisIndex < topFoldAt)
			{
				// folded under the eye
				if (topFoldAt - thisIndex > maxFolded)
				{
					item.gameObject.SetActive(false);
				}
				else
				{
					item.gameObject.SetActive(true);

					theta -= 0.5f * stackItemThickness;
					item.transform.localPosition = new Vector3(0, theta, -item.widgetHeight);
					item.transform.localRotation = Quaternion.AngleAxis(90, Vector3.left);
					theta -= 0.5f * stackItemThickness;
				}
			}
			else if (thisIndex == topFoldAt)
			{
				// partial fold 
				theta -= _halfGap;
				
				item.gameObject.SetActive(true);
				// The padding is below height plus gap, so Asin is defined. A padding of half that
				// sum gives 30 degrees, which tilts the item 60 degrees from flat.
				float rotAmount = Mathf.Asin(topFoldPedding / (item.widgetHeight + gap));
				float di = item.widgetHeight * Mathf.Cos(rotAmount);
				item.transform.localPosition = new Vector3(0, theta, -di);
				
				float rot = 90 - (Mathf.Rad2Deg * rotAmount);
				
				item.transform.localRotation = Quaternion.AngleAxis(rot, Vector3.left);
				theta -= topFoldPedding;
				theta -= _halfGap;
			} 
			else if (thisIndex < bottomFoldAt)
			{
				// in the clear
				item.gameObject.SetActive(true);
				theta -= _halfGap;

				float a = item == bottomItem ? 50 : 0;
				item.transform.localPosition = new Vector3(0, theta, 0);
				item.transform.localRotation = Quaternion.identity;
				theta -= item.widgetHeight;
				theta -= _halfGap;
			} 
			else if (thisIndex == bottomFoldAt)
			{
				// partial fold 
				theta -= _halfGap;
				
				item.gameObject.SetActive(true);
				float rotAmount = Mathf.Asin(bottomFoldPedding / (item.widgetHeight + gap));
				float di = 0.5f * (item.widgetHeight * Mathf.Cos(rotAmount));
				item.transform.localPosition = new Vector3(0, theta, 0);
				
				float rot = 90 - (Mathf.Rad2Deg * rotAmount);
				
				item.transform.localRotation = Quaternion.AngleAxis(rot, Vector3.right);
				theta -= bottomFoldPedding;
				theta -= _halfGap;
			}
			else 
			{
				if (thisIndex - bottomFoldAt > maxFolded)
				{
					item.gameObject.SetActive(false);
				}
				else 
				{
					item.gameObject.SetActive(true);
                    theta -= 0.5f * stackItemThickness;
                    item.transform.localPosition = new Vector3(0, theta, 0);
                    item.transform.localRotation = Quaternion.AngleAxis(90, Vector3.right);
					theta -= 0.5f * stackItemThickness;
				}
			}

			itemSpacing.Add(theta);
			thisIndex++;
		}
	}
	
	private void Awake()
	{
		// UpdateListHeight reads this widget's height, so items must not be registered before
		// Awake runs.
		_myWidget = GetComponent<UIWidget>();
	}
	
	private void Update()
	{
		if (_desiredPercent != _anchorPercent)
		{
			// Each frame covers a deltaTime*speed fraction of the remaining distance; the checks
			// below keep the value from passing the target.
			float newValue = Mathf.Lerp(_anchorPercent, _desiredPercent, Time.deltaTime * speed);
			
			if (_anchorPercent < _desiredPercent)
			{
				if (newValue > _desiredPercent)
				{
					newValue = _desiredPercent;
				}
			}
			else
			{
				if (newValue < _desiredPercent)
				{
					newValue = _desiredPercent;
				}
			}

			_anchorPercent = newValue;
			Arrange();
		}
	}
	
	/// <summary>
	/// The fits flag chosen here stays stale until this is called again, for example after an
	/// item's height changes.
	/// </summary>
	public void UpdateListHeight()
	{
		_listHeight = 0;
		foreach (FoldedListItem item in _myItems)
		{
			_listHeight += item.widgetHeight;
			_listHeight += gap;
		}
		
		if (_listHeight <= _myWidget.height)
		{
			_listFits = true;
		}
		else
		{
			_listFits = false;
		}
	}

	private UIWidget _myWidget;
	private List<FoldedListItem> _myItems = new List<FoldedListItem>();

	private int _listHeight;
	private bool _listFits = true;
	
	private float _anchorPercent;
	private float _desiredPercent;
}
