/*
 * Lays out draggable drop labels as a centred grid under an NGUI widget. Labels are created from
 * match data as children of this object and kept in dropLabels, and a label's position in that
 * list gives its slot. UpdateGridParameters derives the row size and offsets from the widget's
 * current width, GetPositionForIndex turns an index into a local position, and UpdateGrid tweens
 * every label there. The static use reference is set in Awake, while the widget that layout reads
 * is fetched in Start, so layout calls need Start to have run.
 */
using UnityEngine;
using System.Collections.Generic;

public class DropLabelGrid : MonoBehaviour {
	public static DropLabelGrid use;

    public GameObject labelDropPrefab;
	
	private UIWidget _myWidget;
    public List<GameObject> dropLabels = new List<GameObject>();
	
	/// <summary>
	/// Each slot is 226 wide and 90 tall in the widget's local units, and rows step downward by the
	/// height.
	/// </summary>
	private Vector2 _unitSize = new Vector2(226, 90);
	private Vector2 _unitHalfSize { get { return 0.5f * _unitSize; } }
    private int _maxPerRow = 1;
    private int _lastRowIndex = 1;
    private int _lastRowCount = 1;
    private int _fullRowXOffset;
    private int _lastRowXOffset;
	
	/// <summary>
	/// Only empties the list. Each label is told to fade out but is not destroyed here, so later
	/// layouts ignore it.
	/// </summary>
	public void ClearGrid() {
        foreach(GameObject obj in dropLabels)
        {
            DropLabel label = obj.GetComponent<DropLabel>();
            label.FadeOut();
        }
        dropLabels.Clear();
	}
    
    public void AddDropLabels(List<LabelMatchModeData.MatchData> datas) {
        
        foreach(LabelMatchModeData.MatchData data in datas)
        {
            GameObject me = NGUITools.AddChild(this.gameObject, this.labelDropPrefab);
            this.dropLabels.Add(me);

            DropLabel label = me.GetComponent<DropLabel>();
            label.myData = data;
        }

        // New labels are first snapped straight to their slots. UpdateGrid then tweens all labels,
        // which moves older ones to slots shifted by the new count.
        UpdateGridParameters();
        int cnt = 0;
        foreach (GameObject obj in dropLabels) {
            obj.transform.localPosition = GetPositionForIndex(cnt);
            ++cnt;
        }

        UpdateGrid();
    }

    /// <summary>
    /// Adds labels only for entries that no current label holds, matched the way List.Remove
    /// compares them. Labels whose data has left the list stay.
    /// </summary>
    public void VerifyList(List<LabelMatchModeData.MatchData> datas) {
        List<LabelMatchModeData.MatchData> ret = new List<LabelMatchModeData.MatchData>(datas);
        foreach (GameObject obj in dropLabels) {
            DropLabel label = obj.GetComponent<DropLabel>();
            ret.Remove(label.myData);
        }

        if (ret.Count > 0) {
            AddDropLabels(ret);
        }
    }

    public void AddDropLabel(LabelMatchModeData.MatchData data) {
		GameObject me = NGUITools.AddChild(this.gameObject, this.labelDropPrefab);
		
		int myIndex = dropLabels.Count;
		dropLabels.Add(me);

        UpdateGridParameters();
		
		me.transform.localPosition = GetPositionForIndex(myIndex);
		
		DropLabel label = me.GetComponent<DropLabel>();		
		data.label = data.label;
        label.myData = data;

        UpdateGrid();
	}
	
    /// <summary>
    /// Takes the label out of the layout only; the object itself is left to the caller.
    /// </summary>
    public void RemoveDropLabel(GameObject go) {
        dropLabels.Remove(go);
        UpdateGrid();
    }

    void Start() {
        _myWidget = this.GetComponent<UIWidget>();
        // Any change to the widget's dimensions re-runs the layout.
        _myWidget.onChange += new UIWidget.OnDimensionsChanged(UpdateGrid);
    }

    void Awake() {
        use = this;
    }

    /// <summary>
    /// Example: a width of 700 gives 3 per row. With 7 labels the last row index is 2 and it holds
    /// 1 label. Full rows start at -339 and the last row at -113, so the slots of each row spread
    /// evenly either side of x = 0 for that row's own width.
    /// </summary>
    private void UpdateGridParameters() {
        float viewWidth = _myWidget.width;
        _maxPerRow = Mathf.FloorToInt(viewWidth / _unitSize.x);

        _lastRowIndex = Mathf.FloorToInt((dropLabels.Count - 1) / (float)_maxPerRow);
        _lastRowCount = dropLabels.Count - _maxPerRow * _lastRowIndex;


        _fullRowXOffset = (int)(-0.5f * _maxPerRow * _unitSize.x);
        _lastRowXOffset = (int)(-0.5f * _lastRowCount * _unitSize.x);
    }

    public void UpdateGrid() {
        UpdateGridParameters();
		
		int cnt = 0;
		foreach (GameObject obj in dropLabels) {
			Vector3 newPosition = GetPositionForIndex(cnt);

			iTween.MoveTo(obj, iTween.Hash("position", newPosition, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInOutQuart));

			++cnt;
		}
	}

    /// <summary>
    /// In that example, index 4 gives row 1, y = -90, column 1 and x = -339 + 226 = -113. Only the
    /// last row uses its own narrower offset.
    /// </summary>
    private Vector3 GetPositionForIndex(int index) {
        Vector3 ret = Vector3.zero;
        int row = Mathf.FloorToInt(index / (float)_maxPerRow);

        ret.y = -1 * row * _unitSize.y;

        int col = index - _maxPerRow * row;
        int xOffset = row == _lastRowIndex ? _lastRowXOffset : _fullRowXOffset;
        ret.x = xOffset + col * _unitSize.x;

        return ret;
    }
}
