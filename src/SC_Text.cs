using UnityEngine;
using UnityEngine.UI;

public class SC_Text : MonoBehaviour {
	
	public string Message;
	
	Text txt; //reference to the Text component

	
	
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		// Message is copied every frame, so a change shows on the next frame.
		txt = gameObject.GetComponent<Text>();
		txt.text = Message;
	}
}
