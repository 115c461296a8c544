/*
 * Language picker with one check sprite for each of fifteen languages. Each public SetLanguageTo
 * method writes one LanguageName value into the shared PelteTo.ApplicationVariables.use.language,
 * and none of them touches the UI. The check marks are refreshed only by UpdateUI, which Start
 * subscribes to the shared OnChange event and also calls once, so any change of language shows
 * only if that event is raised. UpdateUI makes the sprite for the current language opaque and
 * every other assigned sprite transparent. Adding a language needs a sprite field, a setter and a
 * matching block in UpdateUI.
 */
using UnityEngine;

public class Settings_UpdateLanguageUI : MonoBehaviour {

	/// <summary>
	/// These may be left unassigned: UpdateUI skips any sprite that is missing.
	/// </summary>
	public UISprite englishCheck;
	public UISprite arabicCheck;
	public UISprite chineseSimplifiedCheck;
	public UISprite chineseTraditionalCheck;
	public UISprite frenchCheck;
	public UISprite germanCheck;
	public UISprite indonesianCheck;
	public UISprite italianCheck;
	public UISprite japaneseCheck;
	public UISprite koreanCheck;
	public UISprite portugueseCheck;
	public UISprite spanishCheck;
	public UISprite turkishCheck;
	public UISprite vietnameseCheck;
	public UISprite russianCheck;

	// LANGUAGE
	
	public void SetLanguageToEnglish() {
		// These setters are meant to be wired to buttons. Each one only changes the shared setting
		// and relies on OnChange to redraw the checks.
		PelteTo.ApplicationVariables.use.language = PelteTo.ApplicationVariables.LanguageName.English;
	}
	public void SetLanguageToArabic() {
		PelteTo.ApplicationVariables.use.language = PelteTo.ApplicationVariables.LanguageName.Arabic;
	}
	public void SetLanguageToChineseSimplified() {
		PelteTo.ApplicationVariables.use.language = PelteTo.ApplicationVariables.LanguageName.Chinese_Simplified;
	}
	public void SetLanguageToChineseTraditional() {
		PelteTo.ApplicationVariables.use.language = PelteTo.ApplicationVariables.LanguageName.Chinese_Traditional;
	}
	public void SetLanguageToFrench() {
		PelteTo.ApplicationVariables.use.language = PelteTo.ApplicationVariables.LanguageName.French;
	}
	public void SetLanguageToGerman() {
		PelteTo.ApplicationVariables.use.language = PelteTo.ApplicationVariables.LanguageName.German;
	}
	public void SetLanguageToIndonesian() {
		PelteTo.ApplicationVariables.use.language = PelteTo.ApplicationVariables.LanguageName.Indonesian;
	}
	public void SetLanguageToItalian() {
		PelteTo.ApplicationVariables.use.language = PelteTo.ApplicationVariables.LanguageName.Italian;
	}
	public void SetLanguageToJapanese() {
		PelteTo.ApplicationVariables.use.language = PelteTo.ApplicationVariables.LanguageName.Japanese;
	}
	public void SetLanguageToKorean() {
		PelteTo.ApplicationVariables.use.language = PelteTo.ApplicationVariables.LanguageName.Korean;
	}
	public void SetLanguageToPortuguese() {
		PelteTo.ApplicationVariables.use.language = PelteTo.ApplicationVariables.LanguageName.Portuguese;
	}
	public void SetLanguageToSpanish() {
		PelteTo.ApplicationVariables.use.language = PelteTo.ApplicationVariables.LanguageName.Spanish;
	}
	public void SetLanguageToTurkish() {
		PelteTo.ApplicationVariables.use.language = PelteTo.ApplicationVariables.LanguageName.Turkish;
	}
	public void SetLanguageToVietnamese() {
		PelteTo.ApplicationVariables.use.language = PelteTo.ApplicationVariables.LanguageName.Vietnamese;
	}
	public void SetLanguageToRussian() {
		PelteTo.ApplicationVariables.use.language = PelteTo.ApplicationVariables.LanguageName.Russian;
	}

	/// <summary>
	/// Runs the same test for every language, so at most one check is visible. If the current
	/// language has no sprite assigned, no check shows at all.
	/// </summary>
	private void UpdateUI() {
		
		// check boxes
		
		if(englishCheck) {
			if (PelteTo.ApplicationVariables.use.language == PelteTo.ApplicationVariables.LanguageName.English) {
				// White shows the check. Color.clear makes it transparent instead of deactivating
				// it, so the layout doesn't shift.
				englishCheck.color = Color.white;
			} else {
				englishCheck.color = Color.clear;
			}
		}

		if(arabicCheck) {
			if (PelteTo.ApplicationVariables.use.language == PelteTo.ApplicationVariables.LanguageName.Arabic) {
				arabicCheck.color = Color.white;
			} else {
				arabicCheck.color = Color.clear;
			}
		}
		// The two Chinese entries map to separate enum values, Chinese_Simplified and
		// Chinese_Traditional, and each has its own sprite.
		if(chineseSimplifiedCheck) {
			if (PelteTo.ApplicationVariables.use.language == PelteTo.ApplicationVariables.LanguageName.Chinese_Simplified) {
				chineseSimplifiedCheck.color = Color.white;
			} else {
				chineseSimplifiedCheck.color = Color.clear;
			}
		}
		if(chineseTraditionalCheck) {
			if (PelteTo.ApplicationVariables.use.language == PelteTo.ApplicationVariables.LanguageName.Chinese_Traditional) {
				chineseTraditionalCheck.color = Color.white;
			} else {
				chineseTraditionalCheck.color = Color.clear;
			}
		}

		if(frenchCheck) {
			if (PelteTo.ApplicationVariables.use.language == PelteTo.ApplicationVariables.LanguageName.French) {
				frenchCheck.color = Color.white;
			} else {
				frenchCheck.color = Color.clear;
			}
		}
		if(germanCheck) {
			if (PelteTo.ApplicationVariables.use.language == PelteTo.ApplicationVariables.LanguageName.German) {
				germanCheck.color = Color.white;
			} else {
				germanCheck.color = Color.clear;
			}
		}
		if(indonesianCheck) {
			if (PelteTo.ApplicationVariables.use.language == PelteTo.ApplicationVariables.LanguageName.Indonesian) {
				indonesianCheck.color = Color.white;
			} else {
				indonesianCheck.color = Color.clear;
			}
		}
		if(italianCheck) {
			if (PelteTo.ApplicationVariables.use.language == PelteTo.ApplicationVariables.LanguageName.Italian) {
				italianCheck.color = Color.white;
			} else {
				italianCheck.color = Color.clear;
			}
		}

		if(japaneseCheck) {
			if (PelteTo.ApplicationVariables.use.language == PelteTo.ApplicationVariables.LanguageName.Japanese) {
				japaneseCheck.color = Color.white;
			} else {
				japaneseCheck.color = Color.clear;
			}
		}

		if(koreanCheck) {
			if (PelteTo.ApplicationVariables.use.language == PelteTo.ApplicationVariables.LanguageName.Korean) {
				koreanCheck.color = Color.white;
			} else {
				koreanCheck.color = Color.clear;
			}
		}

		if(portugueseCheck) {
			if (PelteTo.ApplicationVariables.use.language == PelteTo.ApplicationVariables.LanguageName.Portuguese) {
				portugueseCheck.color = Color.white;
			} else {
				portugueseCheck.color = Color.clear;
			}
		}


		if(spanishCheck) {
			if (PelteTo.ApplicationVariables.use.language == PelteTo.ApplicationVariables.LanguageName.Spanish) {
				spanishCheck.color = Color.white;
			} else {
				spanishCheck.color = Color.clear;
			}
		}

		if(turkishCheck) {
			if (PelteTo.ApplicationVariables.use.language == PelteTo.ApplicationVariables.LanguageName.Turkish) {
				turkishCheck.color = Color.white;
			} else {
				turkishCheck.color = Color.clear;
			}
		}

		if(vietnameseCheck) {
			if (PelteTo.ApplicationVariables.use.language == PelteTo.ApplicationVariables.LanguageName.Vietnamese) {
				vietnameseCheck.color = Color.white;
			} else {
				vietnameseCheck.color = Color.clear;
			}
		}
		
		if(russianCheck) {
			if (PelteTo.ApplicationVariables.use.language == PelteTo.ApplicationVariables.LanguageName.Russian) {
				russianCheck.color = Color.white;
			} else {
				russianCheck.color = Color.clear;
			}
		}
		
	}


////////////
// UNITY FUNCS
//////////// START/AWAKE

	void Start () {
		// Subscribes first, then draws once, so the current language is shown without waiting for
		// a change event.
		PelteTo.ApplicationVariables.use.OnChange += UpdateUI;
		UpdateUI();
	}

////////////
// UNITY FUNCS
//////////// ON DESTROY

	void OnDestroy () {
		// The shared instance can already be null when this object is destroyed, for example
		// during teardown. In that case the unsubscribe is skipped.
		if(PelteTo.ApplicationVariables.use != null ) {
			PelteTo.ApplicationVariables.use.OnChange -= UpdateUI;
		}
	}

}
