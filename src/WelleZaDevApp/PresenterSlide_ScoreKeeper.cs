/*
 * Tracks one slide's score, stars, completion and time on the slide, and raises OnScoreUpdate when
 * score, stars or completion change. It registers with ScoreManager in Start and marks itself
 * ignored while its slide is in snapshot mode. Reset must run before scoring, because score and
 * stars begin at -1.
 */
using UnityEngine;

using System;

using ObvoRa;
using PelteTo;
public class PresenterSlide_ScoreKeeper : MonoBehaviour
{
	public bool ignoreMyScore;
	public event Action OnScoreUpdate;
	
	private bool _completed;
	
	private PresenterSlide _mySlide;
	private bool _runTimer;
	
	private float _score = -1;
	private int _stars = -1;
	
	private float _timeOnSlide = -1;
	
	/// <summary>
	/// The value of a correct answer starts at _maxValue and halves with each wrong answer.
	/// </summary>
	private float _maxValue = 100;
	private float _currentValue = 100;
	
	// Public getters/setters:
	public float score {
		get {
			return _score;
		}
		set {
			if (_score != value) {
				_score = value;
				
				if (OnScoreUpdate != null) {
					OnScoreUpdate();
				}
			}
		}
	}
	
	public int stars {
		get {
			return _stars;
		}
		set {
			if (_stars != value) {
				_stars = value;
				
				if (OnScoreUpdate != null) {
					OnScoreUpdate();
				}
			}
		}
	}

	public float timeOnSlide {
		get {
			return _timeOnSlide;
		}
		set {
			if (_timeOnSlide != value) {
				_timeOnSlide = value;
			}
		}
	}
	
	public bool completed {
		get {
			return _completed;
		}
		set {
			if (_completed != value) {
				_completed = value;
	
				if (OnScoreUpdate != null) {
					OnScoreUpdate();
				}
			}
		}
	}
	
	public void TriggerCorrectAnswer()
	{
		// Adds the current value, then restores full value for the next question.
		score += _currentValue;
		_currentValue = _maxValue;
	}
	
	public void TriggerIncorrect()
	{
		// Halves and rounds up: 100, 50, 25, 13, 7, 4, 2, 1, then stays at 1. Example: two wrong
		// answers then a right one add 25 and leave 1 star of 3.
		int newValue = Mathf.CeilToInt(_currentValue * 0.5f);
		_currentValue = newValue;
		
		// Stars do not go below zero.
		if (stars > 0) {
			stars--;
		}
	}
	
	public void Reset()
	{
		score = 0;
		stars = 3;
		_currentValue = _maxValue;
		timeOnSlide = 0.0f;
		completed = false;
	}
	
	public void OnStart()
	{
		_runTimer = true;
	}
	
	public void OnComplete()
	{
		_runTimer = false;
		completed = true;
	}
	
	void Update()
	{
		// Time is counted only between OnStart and OnComplete.
		if (_runTimer) {
			timeOnSlide += Time.deltaTime;
		}
	}
	
	void Start()
	{
		ScoreManager.use.Register(this);
		
		_mySlide = GetComponent<PresenterSlide>();
		
		SlideUI_ManageUI manageUI = GetComponent<SlideUI_ManageUI>();
		// Rechecks the slide mode whenever the slide UI changes, and once at start.
		manageUI.OnChange += HandleOnChange;
		HandleOnChange();
	}
	
	void HandleOnChange ()
	{
		if (_mySlide.mode == PresenterSlide.Mode.snapshot) {
			ignoreMyScore = true;
		}
		else {
			ignoreMyScore=false;
		}
	}
	
	void OnDestroy()
	{
		if (ScoreManager.use != null) {
			ScoreManager.use.Unregister(this);
		}
	}
}
