/*
 * Shows the session score, star count and time from ScoreManager. On each score change it fades
 * the whole widget and the completed container in or out, and every frame it eases the displayed
 * numbers toward their targets.
 */
using UnityEngine;
using System.Collections.Generic;

public class DisplayScore : MonoBehaviour 
{
	public UILabel scoreString;
	public UILabel starString;
	public UILabel timeString;
	public UIWidget completedContainer;
	
	public List<UISprite> stars = new List<UISprite>();

	public float scoreGain = 5f;
	public float starGain = 1f;

	private float _displayedScore = 0f;
	private float _displayedStars = 0f;

	private UIWidget _myWidget;

	private void Start()
	{
		scoreString.text = "0";
		starString.text = "0";
		
		foreach(UISprite star in stars)
		{
			star.fillAmount = 0;
		}

		ScoreManager.use.OnScoreChange += HandleOnScoreChange;

		UpdateUI(0f);
	}

	private void HandleOnScoreChange()
	{
		UpdateUI(0.5f);
	}

	private void UpdateUI(float time)
	{
		// Alpha is 1 only while the session has a score; Start passes a time of 0 so the first
		// state applies at once.
		float val = ScoreManager.use.sessionHasScore ? 1 : 0;
		TweenAlpha.Begin(gameObject, time, val);

		val = ScoreManager.use.hasBeenCompleted ? 1 : 0;
		TweenAlpha.Begin(completedContainer.gameObject, time, val);

		timeString.text = ScoreManager.use.timeFormatted;
	}
	
	private void Update()
	{
		if(_displayedScore != ScoreManager.use.score)
		{
			// Each frame closes deltaTime × scoreGain of the gap: at 0.02 s and gain 5, going from
			// 0 to 100 shows 10, then 19, and the value snaps once it is within 2.
			_displayedScore = Mathf.Lerp(_displayedScore, ScoreManager.use.score, Time.deltaTime * scoreGain);

			if(Mathf.Abs(_displayedScore - ScoreManager.use.score) <= 2)
			{
				_displayedScore = ScoreManager.use.score;
			}

			scoreString.text = _displayedScore.ToString("0");
		}

		if(_displayedStars != ScoreManager.use.stars)
		{
			_displayedStars = Mathf.Lerp(_displayedStars, ScoreManager.use.stars, Time.deltaTime * starGain);
			
			if(Mathf.Abs(_displayedStars - ScoreManager.use.stars) <= 0.1f)
			{
				_displayedStars = ScoreManager.use.stars;
			}

			starString.text = _displayedStars.ToString("0.#");

			int locationIndex = 0;
			foreach(UISprite star in stars)
			{
				// Star i fills by the part of the displayed count above i, so 2.4 stars give fills
				// of 1, 1 and 0.4 across three sprites.
				float val = _displayedStars - locationIndex;
				star.fillAmount = Mathf.Clamp(val, 0, 1);
				locationIndex++;
			}
		}

	}
}
