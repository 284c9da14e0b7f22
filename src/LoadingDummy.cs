using UnityEngine;
using System.Collections;

public class LoadingDummy : MonoBehaviour {

	// Use this for initialization
	IEnumerator Start () {
		// Only iPhone waits three seconds first; other platforms load "tset" at once.
		if (Application.platform == RuntimePlatform.IPhonePlayer){
			float seconds = 3;
			yield return new WaitForSeconds(seconds);	
		}
		string levelName = "tset";
		Application.LoadLevel(levelName);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
