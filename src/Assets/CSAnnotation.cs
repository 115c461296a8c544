/*
 * Stores a screen-space note, with its rectangle, colors, text settings, pin target and a
 * paintable brush texture, and converts it to NoteData. Each value lives in a typed private field
 * and is exposed as a string property that converts through Utilities helpers, so the note can be
 * written out as text and read back. The Rect constructor fills in defaults for a new note, while
 * the parameterless one leaves the fields for the string setters to fill. ConvertToNote maps the
 * fields onto NoteData and turns the rectangle into a viewport offset from the screen center.
 */
using System;
using UnityEngine;

using PelteTo;

namespace TaltaLor{

public class CSAnnotation
{
    private Rect _rectangle;
    public String rectangle
    {
        get { return Utilities.RectToString(_rectangle); }
        set { _rectangle = Utilities.StringToRect(value); }
    }

    private Color _bgColor;
    public String bgColor
    {
        get { return Utilities.ColorToString(_bgColor); }
        set { _bgColor = Utilities.StringToColor(value); }
    }

    private Vector2 _bgColorIndicatorPos = new Vector2(0, 0);
    public String bgColorIndicatorPos
    {
        get { return Utilities.Vector2ToString(_bgColorIndicatorPos); }
        set { _bgColorIndicatorPos = Utilities.StringToVector2(value); }
    }

    public Boolean isMinimized;

    private Rect _iconRect;
    public string iconRect
    {
        get { return Utilities.RectToString(_iconRect); }
        set { _iconRect = Utilities.StringToRect(value); }
    }

    private string _isPinnedTo;
    private GameObject _pinnedToGO;
    public string isPinnedTo
    {
        get { return _isPinnedTo; }
        set
        {
            // The name is always stored, but the GameObject lookup in CSModelManager.children runs
            // only for a non-null, non-empty name; an empty name leaves the cached object as it
            // was.
            _isPinnedTo = value;
            if (_isPinnedTo != null && _isPinnedTo.Length > 0)
            {
                CSModelManager.children.TryGetValue(value, out _pinnedToGO);
            }             
        }
    }

    public bool isPinned;

    private Vector3 _localPinPos_3d = new Vector3(0, 0, 0);
    public string localPinPos_3d
    {
        get { return Utilities.VectorToString(_localPinPos_3d); }
        set { _localPinPos_3d = Utilities.StringToVector(value); }
    }

    private Vector2 _localPinPos_2d = new Vector2(0, 0);
    public string localPinPos_2d
    {
        get { return Utilities.Vector2ToString(_localPinPos_2d); }
        set { _localPinPos_2d = Utilities.StringToVector2(value); }
    }

    public string text;
    private Color _textColor = Color.white;
    public string textColor
    {
        get { return Utilities.ColorToString(_textColor); }
        set { _textColor = Utilities.StringToColor(value); }
    }

    public float textSliderVal;
    private Vector2 _textColorIndicatorPos = new Vector2(0, 0);
    public string textColorIndicatorPos
    {
        get { return Utilities.Vector2ToString(_textColorIndicatorPos); }
        set { _textColorIndicatorPos = Utilities.StringToVector2(value); }
    }

    private RectOffset _textBoxOffest;
    public string textBoxOffest
    {
        get { return Utilities.OffsetRectToString(_textBoxOffest); }
        set { _textBoxOffest = Utilities.StringToOffsetRect(value); }
    }

    private Color _brushColor = Color.blue;
    public string brushColor
    {
        get { return Utilities.ColorToString(_brushColor); }
        set { _brushColor = Utilities.StringToColor(value); }
    }

    private Vector2 _bruchColorIndicatorPos = new Vector2(0, 0);
    public string bruchColorIndicatorPos
    {
        get { return Utilities.Vector2ToString(_bruchColorIndicatorPos); }
        set { _bruchColorIndicatorPos = Utilities.StringToVector2(value); }
    }

    private Texture2D _brushCanvas;
    public string brushCanvas{
        get { return Utilities.TextureToString(_brushCanvas); }
        // Apply uploads the decoded pixels so the texture can be used right after loading.
        set { _brushCanvas = Utilities.StringToTexture(value); _brushCanvas.Apply(); }
    }

    public CSAnnotation()
    {
    }

    public CSAnnotation(Rect initialRect)
    {
        _rectangle = initialRect;
       
        _bgColor = new Color(0, 0, 0, 0.1f);
        _bgColorIndicatorPos = new Vector2(88, 80);

        isPinned = false;
        isMinimized = false;

        text = "";
        textSliderVal = 38;
        _textColor = Color.white;
        _textColorIndicatorPos = new Vector2(88, 80);
        _textBoxOffest = new RectOffset(10, 16, 10, 16);

        _brushColor = new Color(0.31f, 0.0f, 1.0f, 1.0f);
        _bruchColorIndicatorPos = new Vector2(121, 90);

        // The canvas size follows the rectangle, truncated to whole pixels; for example, a 200.7
        // by 150.2 rect gives a 200 by 150 texture. Every pixel is then set to white with alpha 0,
        // so the canvas starts fully transparent.
        _brushCanvas = new Texture2D((int)initialRect.width, (int)initialRect.height);
        Color[] brushPixels = _brushCanvas.GetPixels();
        for (int i = 0; i < brushPixels.Length; i++)
        {
            brushPixels[i] = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        }
        _brushCanvas.SetPixels(brushPixels);
        _brushCanvas.Apply();

        _iconRect = new Rect(100,100,27,27);
    }
	
	public NoteData ConvertToNote() {
		NoteData note = new NoteData();
		
		//Background color
		note.backgroundColor = _bgColor;
		
		//Bruch canvas
		note.backgroundTexture = _brushCanvas;
		
		//Font color
		note.fontColor = _textColor;
		
		//Font size
		note.fontSize = (int)textSliderVal;
		
		//Note Text
		note.text = text;
		
		//Rectangle
		float xCenter = ((_rectangle.xMin+_rectangle.xMax) / 2.0f) / Screen.width;
		// Horizontally the rectangle's center is used, but vertically its top edge is used,
		// inverted as 1 minus yMin over the screen height, so a top edge at y 0 maps to 1.
		float yCenter = 1.0f - (_rectangle.yMin / Screen.height);

		// Subtracting 0.5 makes the screen center 0. For example, on a 1000 by 800 screen with x
		// from 400 to 600 and yMin 200, xCenter 0.5 gives 0 and yCenter 0.75 gives 0.25.
		float xOffset = xCenter - 0.5f;
		float yOffset = yCenter - 0.5f;
		
		note.viewportPosition = new Vector2(xOffset, yOffset);
		
		// The width is passed in pixels, not as a fraction of the screen.
		note.optionalWidth = _rectangle.xMax - _rectangle.xMin;
		
		return note;
	}
}
}
