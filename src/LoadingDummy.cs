using UnityEngine;
using System.Collections;

public class LoadingDummy : MonoBehaviour {

	// Use this for initialization
	IEnumerator Start () {
		// Only iPhone waits three seconds first; other platforms load "tset" at once.
		if (Application.platform == RuntimePlatform.IPhonePlayer){
			yield return new WaitForSeconds(3);
		}
		Application.LoadLevel("tset");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
