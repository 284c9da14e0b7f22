/*
 * Enemy hitboxes check each touching ninja hitbox: the ninja's attack must match the enemy's Upper
 * or Lower state, and a match kills the enemy for that ninja.
 */
using UnityEngine;


public class SC_ColliderCheck : MonoBehaviour {

	/// <summary>
	/// Object holding the logic: SC_Enemy for enemy hitboxes, SC_Player for ninja ones, which
	/// enemies read through the ninja's own SC_ColliderCheck.
	/// </summary>
	public GameObject Target;
	public string PlayerState;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnTriggerEnter2D(Collider2D col)
	{
		if(gameObject.tag == "Enemy1" || gameObject.tag == "Enemy2")
		{

			if(col.tag == "Ninja2")
			{
				PlayerState= col.GetComponent<SC_ColliderCheck>().Target.GetComponent<SC_Player>().State;
				// Other pairings, such as an upper attack on a Lower enemy, do nothing.
				if(PlayerState == "AttackUpper" && Target.GetComponent<SC_Enemy>().State == "Upper")
				{
					Target.GetComponent<SC_Enemy>().Die("Ninja2");
				}	
				else if(PlayerState == "AttackLower" && Target.GetComponent<SC_Enemy>().State == "Lower")
				{
					Target.GetComponent<SC_Enemy>().Die("Ninja2");
				}	
			}
			else if(col.tag == "Ninja1")
			{
				PlayerState= col.GetComponent<SC_ColliderCheck>().Target.GetComponent<SC_Player>().State;

				if(PlayerState == "AttackUpper" &&  Target.GetComponent<SC_Enemy>().State == "Upper")
				{
					Target.GetComponent<SC_Enemy>().Die("Ninja1");
				}	
				else if(PlayerState == "AttackLower" &&  Target.GetComponent<SC_Enemy>().State == "Lower")
				{
					Target.GetComponent<SC_Enemy>().Die("Ninja1");
				}	
			}
		}
		else if(gameObject.tag == "Ninja1" || gameObject.tag == "Ninja2")
		{
			
			
		}
	}
}
