/*
 * A smooth update stores a target that Update eases toward each frame, snapping to it once within
 * 0.1% of the range. An immediate update, a drag or a matching notification sets the value and
 * redraws at once. Update redraws the label and slider every frame, smoothing or not, from _value
 * through percent.
 */
using UnityEngine;

/// <summary>
/// A gauge among the lesson controls: a slider labelled prependWith + value + postpendWith in gaugeColor.
/// When allowManualChange is set the user drags it between minVal and maxVal.  It follows the
/// "UpdateGaugeSmooth" and "UpdateGaugeImmediate" notifications (CSGauge.Data) sent to its gaugeName.
/// </summary>
public class CSGauge : MonoBehaviour
{
  public class Data
  {
    public string gaugeName;
    public float value;
    
    public Data(string gaugeName, float value)
    {
      this.gaugeName = gaugeName;
      this.value = value;
    }
  }
  
  public string gaugeName = string.Empty;
  public bool allowManualChange = false;
  public string prependWith = string.Empty;
  public string postpendWith = string.Empty;
  public int significanDigits = 0;
  public Color gaugeColor = Color.white;
  public float maxVal = 1f;
  public float minVal = 0f;
  
  public UILabel myLabel;
  public UISlider mySlider;
  
  // how fast a smooth update closes on its target
  const float smoothSpeed = 5f;
  
  float _value = 0f;
  float _targetValue = 0f;
  bool _isSmoothing = false;
  
  public float value
  {
    get { return _value; }
  }
  
  public float percent
  {
    // Not clamped: over 0..1 a value of 1.5 gives 1.5, and only the slider clamps it. With equal
    // minVal and maxVal the division gives no finite percent.
    get { return (_value - minVal) / (maxVal - minVal); }
  }
  
  public void UpdateGaugeSmooth(float newValue)
  {
    _targetValue = newValue;
    _isSmoothing = true;
  }
  
  public void UpdateGaugeSmooth_Percent(float newPercent)
  {
    // Mathf.Lerp clamps newPercent to 0..1, so over 0..10 a percent of 0.5 targets 5 and 1.2
    // targets 10.
    UpdateGaugeSmooth(Mathf.Lerp(minVal, maxVal, newPercent));
  }
  
  public void UpdateGaugeImmediate(float newValue)
  {
    _targetValue = newValue;
    _value = newValue;
    _isSmoothing = false;
    UpdateDisplay();
  }
  
  void UpdateDisplay()
  {
    // significanDigits sets the decimal places through the F format: with 2, a value of 0.5 shows
    // as 0.50.
    myLabel.text = prependWith + _value.ToString("F" + significanDigits) + postpendWith;
    myLabel.color = gaugeColor;
    mySlider.foregroundWidget.color = gaugeColor;
    mySlider.value = Mathf.Clamp01(percent);
  }
  
  void Awake()
  {
    NotificationCenter.DefaultCenter().AddObserver(this, "UpdateGaugeSmooth");
    NotificationCenter.DefaultCenter().AddObserver(this, "UpdateGaugeImmediate");
  }
  
  void OnDestroy()
  {
    NotificationCenter.DefaultCenter().RemoveObserver(this, "UpdateGaugeSmooth");
    NotificationCenter.DefaultCenter().RemoveObserver(this, "UpdateGaugeImmediate");
  }
  
  void Update()
  {
    if (_isSmoothing)
    {
      // Moves a share of the remaining gap each frame; at 60 fps that share is 5/60, about 8%, so
      // the change slows as it closes.
      _value = Mathf.Lerp(_value, _targetValue, Time.deltaTime * smoothSpeed);
      // The snap threshold is 0.1% of the range, e.g. 0.001 over 0..1; it stops the easing, which
      // would otherwise only approach the target.
      if (Mathf.Abs(_targetValue - _value) <= 0.001f * Mathf.Abs(maxVal - minVal))
      {
        _value = _targetValue;
        _isSmoothing = false;
      }
    }
    UpdateDisplay();
  }
  
  // dragging across the slider's track sweeps the whole range
  void OnDrag(Vector2 delta)
  {
    if (!allowManualChange)
      return;
    
    // Dragging the foreground widget's full width covers the whole range: 100 px on a 200 px
    // widget over 0..10 adds 5.
    float dragged = _value + delta.x / mySlider.foregroundWidget.width * (maxVal - minVal);
    UpdateGaugeImmediate(Mathf.Clamp(dragged, minVal, maxVal));
  }
  
  void UpdateGaugeSmooth(Notification n)
  {
    // Every gauge receives every notification; only the gauge whose gaugeName matches acts on it.
    Data data = (Data)n.data;
    if (data.gaugeName == gaugeName)
      UpdateGaugeSmooth(data.value);
  }
  
  void UpdateGaugeImmediate(Notification n)
  {
    Data data = (Data)n.data;
    if (data.gaugeName == gaugeName)
      UpdateGaugeImmediate(data.value);
  }
}
