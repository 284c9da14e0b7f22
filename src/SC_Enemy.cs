/*
 * Enemy that jumps at Upper or Lower height; when killed it plays a matching death animation,
 * spawns a hit effect on the credited ninja and reports the hit to the GameManager object's
 * SC_GameManagerFight.
 */
using UnityEngine;

public class SC_Enemy : MonoBehaviour {

	public GameObject GameManager;
	public bool OverlapCheck;
	public AudioClip[] Ahh;
	public string State;
	public GameObject effect;
	int level ;

	// Use this for initialization
	void Start () {
		
		GameManager = GameObject.Find("GameManager");
		
		// Its State is immediately replaced by the random jump below.
		JumpUpper (); //점프모션
		
		//떨어지는 위치 
		OverlapCheck=false;
		// The integer overload returns 10 to 19, so 10 to 15 (six of ten values) pick Upper, about
		// 60%.
		float rand = Random.Range (10, 20);
		if(rand <=  15) {
			JumpUpper();
		}
		else{
			JumpLower();
		}
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void SetLevel(int level)
	{
		this.level = level;
	}

	public void JumpUpper()
	{
		this.gameObject.GetComponent<Animation>().Play("Enemy_Attack_Upper_01");
		State="Upper";
	}
	
	public void JumpLower()
	{
		this.gameObject.GetComponent<Animation>().Play("Enemy_Attack_Lower_01");
		State="Lower";
	}
	
	public void Die(string Ninja)
	{
		// Die acts only once, so repeated trigger hits cannot score this enemy twice; the flag
		// also stops StopAni from halting the death animation.
		if(OverlapCheck == false)
		{
			OverlapCheck=true;
			if(State == "Lower")
			{
				this.gameObject.GetComponent<Animation>().Play("Enemy_Die_Lower_01");
			}
			else
			{
				this.gameObject.GetComponent<Animation>().Play("Enemy_Die_Upper_01");
			}
			
			
			// 적 죽을때 팀원 공격하는 애니 
			GameObject ef = (GameObject)Instantiate(effect);
			ef.transform.parent = this.gameObject.transform;
			// Lower enemies place the effect at the ninja's hand, Upper ones at its foot.
			if (Ninja == "Ninja1"){
				if(State == "Lower"){
					ef.transform.position = GameManager.GetComponent<SC_GameManagerFight>().Ninja1.GetComponent<SC_Player>().hand.transform.position;
				}else{
					ef.transform.position = GameManager.GetComponent<SC_GameManagerFight>().Ninja1.GetComponent<SC_Player>().foot.transform.position;
				}
			}
			else if (Ninja == "Ninja2"){
				if(State == "Lower"){
					ef.transform.position = GameManager.GetComponent<SC_GameManagerFight>().Ninja2.GetComponent<SC_Player>().hand.transform.position;
				}else{
					ef.transform.position = GameManager.GetComponent<SC_GameManagerFight>().Ninja2.GetComponent<SC_Player>().foot.transform.position;
				}
			}
			if(Random.Range(0,2)==0){
				ef.GetComponent<Animation>().Play("Pow_01");
			}else{
				ef.GetComponent<Animation>().Play("Pow_02");
			}
			
			GameManager.GetComponent<SC_GameManagerFight>().SetHitResult(1,Ninja, level);
			GetComponent<AudioSource>().PlayOneShot(Ahh[Random.Range(0,3)]);

		}	
	}
	
	/// <summary>
	/// Unlike Destroy2, first unregisters this enemy via RemoveEnemy.
	/// </summary>
	public void Destroy() {
		GameObject.Find("GameManager").GetComponent<SC_GameManagerFight>().RemoveEnemy(this.gameObject);
		Destroy(this.gameObject);
	}
	public void Destroy2() {
		Destroy(this.gameObject);
	}
	
	public void StopAni()
	{
		if(OverlapCheck==false)
		{
			this.gameObject.GetComponent<Animation>().Stop();
		}
	}
	
	public void EnemyDefeat(){
		// Reports a result of 0 with this object's tag instead of a ninja name, unlike the 1 sent
		// from Die.
		GameManager.GetComponent<SC_GameManagerFight>().SetHitResult(0,this.gameObject.tag, level);
	}
}
