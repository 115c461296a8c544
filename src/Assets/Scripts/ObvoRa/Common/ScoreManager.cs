/*
 * Combines the results of registered PresenterSlide_ScoreKeeper objects into a total score,
 * average stars and total time. It recomputes these whenever a slide raises OnScoreUpdate, then
 * raises OnScoreChange.
 */
using PelteTo;
using UnityEngine;
using System.Collections.Generic;
using System;

public class ScoreManager : MonoBehaviour
{
	public event System.Action OnScoreChange;
	
	public int score = 0;
	public float stars = 0;
	public float time = 0;
	
	private List<PresenterSlide_ScoreKeeper> allScores = new List<PresenterSlide_ScoreKeeper>();
    private static ScoreManager _use;

	public static ScoreManager use
	{
		get
		{
			if(!_use)
			{
				if(!Init())
				{
					return null;
				}
			}

			return _use;
		}
	}
	
	public static bool Init()
	{
		if(!_use)
		{
			if(Controller.rootGO == null)
			{
				return false;
			}
			// Creates a child object named _ScoreController under rootGO, and returns false while
			// rootGO is missing.
			GameObject obj = new GameObject("_ScoreController");
			obj.transform.parent = Controller.rootGO.transform;
			_use = obj.AddComponent<ScoreManager>();
		}
		return true;
	}
	
	public string timeFormatted
	{
		get
		{
			int newTime = Mathf.FloorToInt(time);
			int minutes = 0;
			// Splits whole seconds into minutes: 125.7 becomes 125, which is 2 minutes and 5
			// seconds, shown as 2:05.
			while(newTime >= 60)
			{
				newTime -= 60;
				minutes++;
			}
			
			string tm = (newTime < 10) ? string.Format("{0}:0{1}",minutes, newTime) : string.Format("{0}:{1}",minutes, newTime);
			
			return tm;
		}
	}
	
	public bool hasBeenCompleted
	{
		get
		{
			// With no registered slides, the session counts as not completed.
			if(allScores.Count == 0)
			{
				return false;
			}
			
			foreach(PresenterSlide_ScoreKeeper score in allScores)
			{
				if(score.completed == false)
				{
					return false;
				}
			}
			
			return true;
		}
	}
	
	public bool sessionHasScore
	{
		get
		{
			if(allScores.Count == 0)
			{
				return false;
			}
			
			foreach(PresenterSlide_ScoreKeeper score in allScores)
			{
				if(score.ignoreMyScore == false)
				{
					return true;
				}
			}
			
			return false;
		}
	}
	
	public void Register(PresenterSlide_ScoreKeeper score)
	{
		// Duplicates are ignored, so UpdateScores is subscribed only once per slide.
		if(allScores.Contains(score) == false)
		{
			score.OnScoreUpdate += UpdateScores;
			allScores.Add(score);
		}
	}
	
	public void Unregister(PresenterSlide_ScoreKeeper score)
	{
		score.OnScoreUpdate -= UpdateScores;
		allScores.Remove(score);
	}
	
	public void UpdateScores()
	{
		float maxStar = 0;
		float curStar = 0;
		time = 0;
		score = 0;
		
		foreach(PresenterSlide_ScoreKeeper pss in allScores)
		{
			// Ignored and uncompleted slides add nothing to any total.
			if(pss.ignoreMyScore == true || pss.completed == false)
			{
				continue;
			}
			
			maxStar += 3;
			curStar += pss.stars;
			time += pss.timeOnSlide;
			score += (int)pss.score;
 		}
		
		if(maxStar > 0)
		{
			// Gives the average stars per counted slide on a 0 to 3 scale; slides with 3 and 1
			// stars give 3*4/6 = 2.
			stars = (3 * curStar) / maxStar;
		}
		else
		{
			stars = 0;
		}
		
		if(OnScoreChange != null)
		{
			OnScoreChange();
		}
	}
	
	public void ResetAllScores()
	{
		// Totals are not recomputed here.
		foreach(PresenterSlide_ScoreKeeper pss in allScores)
		{
			pss.Reset();
		}
	}
}
