/*
 * Coroutine startup: enables the banner system, canvas and loading UI, waits for the banner's Show
 * callback, then hides them and loads the Main scene.
 */
using UnityEngine;
using System.Collections;

public class GameLoading : MonoBehaviour {

	[SerializeField]
	public GameObject bannerSystem;

	[SerializeField]
	public GameObject canvas;

	[SerializeField]
	public GameObject UI_mainLoading;

	// Use this for initialization
	void Start () {
		StartCoroutine(GameInit());
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	IEnumerator GameInit(){
		bannerSystem.SetActive(true);
		canvas.SetActive(true);
		UI_mainLoading.SetActive(true);
		yield return new WaitForSeconds(2);	
		bool bannerShow = false;
		bool bannerExit = false;
		// Show runs once; the loop polls each second for its callback, so leaving can lag the
		// callback by up to a second.
		while(true){
			if(bannerShow == false){
				bannerShow = true;
				bannerSystem.GetComponent<BannerSystem>().Show(() => {
					bannerExit = true;
				});		
			}
			if(bannerExit == true){
				break;
			}
			yield return new WaitForSeconds(1f);	
		}
		bannerSystem.SetActive(false);
		yield return new WaitForSeconds(1f);
		
		UI_mainLoading.SetActive(false);
		
		Application.LoadLevel("Main");
	}
}
