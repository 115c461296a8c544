/*
 * Keeps a static instance that answers placement questions about slide items held in the
 * FoldedListContainer on the same GameObject. It finds a slide's position, sets an item's list
 * index and gives a start position for a new slide. Awake sets the instance and Start caches the
 * container, so GetIndex needs Start to have run.
 */
using UnityEngine;
using ObvoRa;

public class Presenter_ManageSlideGrid : MonoBehaviour
{

    public static Presenter_ManageSlideGrid use;
    public GameObject addSlideButton;

    private FoldedListContainer _myContainer;

    public int GetIndex(GameObject slideGO)
    {
        int val = 0;
        foreach (FoldedListItem item in _myContainer.myItems)
        {
            PresenterSlide ps = item.GetComponent<PresenterSlide>();
            if (ps == null)
            {
                continue;
            }
            if (item.gameObject == slideGO)
            {
                return val;
            }
            // Only items carrying a PresenterSlide are counted, so other list items do not shift
            // the result; -1 means the GameObject was not found.
            val += 1;
        }
        return -1;
    }

    public void SetIndex(GameObject item, int index)
    {
        FoldedListItem flItem = item.GetComponent<FoldedListItem>();
        flItem.listIndex = index;
    }

    public Vector3 GetNewSlideInitialPosition()
    {
		Vector3 pos = addSlideButton.transform.localPosition;
		// A new slide starts 100 units to the right of the add-slide button.
		pos.x += 100;
		return pos;
    }

    void Awake()
    {
        use = this;
    }

    void Start()
    {
        _myContainer = GetComponent<FoldedListContainer>();
    }
}
