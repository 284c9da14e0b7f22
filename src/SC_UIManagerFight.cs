using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The fight scene's UI, driven by SC_GameManagerFight. The scene fills its objects and texts.
/// </summary>
public class SC_UIManagerFight : MonoBehaviour {

	public GameObject InGameUI;
	public GameObject DrawMark;
	public GameObject ExitPopup;
	public Text CountText;
	public Text ScoreNinja1Text;
	public Text ScoreNinja2Text;
	public Text LevelText;

	public void InGameActive(){
		InGameUI.SetActive(true);
	}

	// Shows the countdown; 0 hides it as play begins.
	public void StartCount(int count){
		CountText.text = count.ToString();
		CountText.gameObject.SetActive(count > 0);
	}

	public void AddScoreNinja1(int score){
		ScoreNinja1Text.text = score.ToString();
	}

	public void AddScoreNinja2(int score){
		ScoreNinja2Text.text = score.ToString();
	}

	public void DrawNinja(){
		DrawMark.SetActive(true);
	}

	public void SetLevel(int level){
		LevelText.text = level.ToString();
	}

	public void RoundReset(){
		DrawMark.SetActive(false);
	}

	public void ExitPopupEnable(){
		ExitPopup.SetActive(true);
	}
}
