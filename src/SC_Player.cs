/*
 * Keeps one ninja's action State string and whether it may attack, and plays its animations and
 * jump sound. The fight manager calls SetAttackEnable, AttackEnd and DefeatAction on it.
 */
using UnityEngine;

public class SC_Player : MonoBehaviour
{
    public string State;
    public string Side;
    public GameObject hand;
    public GameObject foot;

    /// <summary>
    /// Starts true. The fight manager sets it back to true when a hit result of 1 comes in and when
    /// a round resets.
    /// </summary>
    private bool attackEnable = true;
    public bool AttackEnable { get{ return attackEnable; }}

    void Start()
    {
        State = "Stand";
    }

    void Update()
    {
    }

    public void StopAni()
    {
        gameObject.GetComponent<Animation>().Stop();
    }

    public void SetAttackEnable(bool enable)
    {
        attackEnable = enable;
    }

    public void AttackUpperStart()
    {
        State = "AttackUpper";
    }

    public void AttackUpperEnd()
    {
        State = "Stand";
    }

    public void AttackLowerStart()
    {
        State = "AttackLower";
    }

    public void AttackLowerEnd()
    {
        State = "Stand";
    }

    /// <summary>
    /// Resets the pose, the state and the attack permission together at the start of each new
    /// round.
    /// </summary>
    public void AttackEnd()
    {
        gameObject.GetComponent<Animation>().Play("Ninja_Stand_Left");
        State = "Stand";
        SetAttackEnable(true);
    }

    public void DefeatAction()
    {
        gameObject.GetComponent<Animation>().Play("Ninja_Die_01");
    }

    public void JumpSound()
    {
        GetComponent<AudioSource>().Play();
    }

    public void UpperKick()
    {
    }

    public void LowerKick()
    {
    }
}
