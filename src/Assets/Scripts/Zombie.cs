/*
 * Drives a NavMesh zombie through idle, patrol and chase states, plus timed coroutines for
 * turning, reacting, punching and looking around. Update dispatches on currState unless stalled is
 * set; each coroutine sets stalled and stops the agent, then clears both when it is done. The
 * timer field is shared: idle length and patrol boredom are both measured from it, so state
 * changes that need a fresh count reset it. Chasing begins in setChaseTarget and ends by distance
 * or after a punch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using Mirror;

enum FsmState { Idle, Patroling, Chasing };

public class Zombie : Hazzard
{
	public float maxChaseDist = 20.0f;
	
	public float maxPatrolTime = 10f;
	public float maxIdleTime = 2f;

	public float walkspeed = 1f;
	public float runspeed = 2f;

	public Animator animator;
	public PatrolPoint[] patrolPointArray;

    [SyncVar]
    private FsmState currState = FsmState.Patroling; 

    [SyncVar]
	public int currPatrolTarget;
	public AudioClip reactionAudio;

	private Transform chaseTarget;
	private UnityEngine.AI.NavMeshAgent agent;

    [SyncVar]
	private float timer;
    [SyncVar]
    private bool stalled;

    public AudioSource ZombieSound;

    // Use this for initialization
    void Start () {
		base.Start();
		animator = GetComponent<Animator>();
		gameObject.tag = "Monster";
		
		agent = GetComponent<UnityEngine.AI.NavMeshAgent>();
		agent.autoBraking = false;
        timer = Time.time;
        initAnimationTriggers();

    }

    private void initAnimationTriggers()
    {
        NetworkAnimator netAnim = GetComponent<NetworkAnimator>();
        netAnim.SetTrigger("Dance");
        netAnim.SetTrigger("Turn");
        netAnim.SetTrigger("Reaction");
        netAnim.SetTrigger("Punch");
        netAnim.SetTrigger("LookAround");
    }
	
	// Update is called once per frame
	void Update () 
	{
		base.Update();
		if (stalled) {
			return;
		}
		
		if (currState == FsmState.Idle)
		{
			idle();
		}
		else {
			if (!animator.GetBool("Walking"))
			{
				animator.SetBool("Walking", true);
			}
		}
		if (currState == FsmState.Patroling)
		{
			patrol();
		}
		if (currState == FsmState.Chasing)
		{
			chase();
		}
		

	}


	private void idle()
	{
		agent.isStopped = true;
		if (animator.GetBool("Walking"))
		{
			animator.SetBool("Walking", false);
		}

		// With maxIdleTime 2, the zombie stands still for the first second, is set to Dance from 1
		// to 2 seconds, and returns to patrol once more than 2 seconds have passed.
		float timeIdle = Time.time - timer;
		if (timeIdle > maxIdleTime)
		{
			if (currState == FsmState.Idle)
			{
                
				ChangeState(FsmState.Patroling);
				//restart dance animation
				animator.ResetTrigger("Dance");
				// Turning the Animator off and on sends it back to its entry state, which cuts the
				// dance short.
				animator.enabled = false; // reset animator
				animator.enabled = true;
				agent.isStopped = false;
				// Restarts the clock so that checkIfBored measures patrol time from here.
				timer = Time.time;
			}
		}else if(timeIdle > maxIdleTime / 2)
		{
            animator.SetTrigger("Dance");
        }
	}

	private void stopIdle()
	{
        agent.isStopped = false;
	}

	private void OnCollisionEnter(Collision collision) {

        print("hit zombie");
        print("and is loaded");
		// hit player
		if(collision.gameObject.tag == "Player") {
            print("and it's a player");
            PlayerMovement player = (PlayerMovement)collision.gameObject.GetComponent(typeof(PlayerMovement));
            
            // Only the client whose local player was hit goes on; every other peer ignores the
            // collision.
            if (!(player.isLocalPlayer)){

                return;
            }
            print("and it's local player");
            if (canHurt(player.playerNumber)){
                StartCoroutine(punchPlayer(player));
            } 
         
		}

	}

	private void ChangeState(FsmState newState)
	{
        if(currState != newState)
        {
            currState = newState;
        }
		
	}




    [ClientRpc]
	private void RpcChangeState(FsmState newState)
	{
		ChangeState(newState);
	}

    public void setChaseTarget(GameObject target)
    {
        chaseTarget = target.transform;
        ChangeState(FsmState.Chasing);
		StartCoroutine(reactionAnimation());
    }


    /// <summary>
    /// Advances round-robin: with three points the index goes 0, 1, 2, then wraps to 0.
    /// </summary>
    public void updateNextTarget()
    {

        currPatrolTarget = currPatrolTarget + 1;
        if (currPatrolTarget >= patrolPointArray.Length)
        {
            currPatrolTarget = 0;
        }
    }

    //checked by patrol
	private void checkIfBored()
    {

        // With maxPatrolTime 10, a zombie that has patrolled for more than 10 seconds since the
        // last reset goes idle, and the timer restarts for the idle count.
        if (Time.time - timer > maxPatrolTime && currState == FsmState.Patroling)
        {
            ChangeState(FsmState.Idle);
			timer = Time.time;
        }

    }

	public void patrol()
	{

        // With no patrol points there is nothing to index, so it returns before touching the
        // agent, and boredom is never checked.
        if (patrolPointArray.Length == 0)
        {
            return;
        }
		// Arrival means within 0.5 units; pathPending is checked so that a path still being
		// computed is not taken as arrived.
		bool reachedDest = (!agent.pathPending && agent.remainingDistance < 0.5f);
		if (reachedDest)
		{
            updateNextTarget();
        }
		Vector3 target = patrolPointArray[currPatrolTarget].gameObject.transform.position;
		target.y = transform.position.y;
		agent.destination = target;
		agent.speed = walkspeed;
		
		if (reachedDest) {
			StartCoroutine(turnAnimation());
		}

		checkIfBored();
	}

	IEnumerator turnAnimation(){
		
		stalled = true;
		agent.isStopped = true;
		animator.SetTrigger("Turn");
		yield return new WaitForSeconds(2f);

		agent.isStopped = false;
		stalled = false;
	}

	IEnumerator reactionAnimation(){
		
		stalled = true;
		agent.isStopped = true;
		animator.SetTrigger("Reaction");
        playDefaultSound();
		yield return new WaitForSeconds(2f);
		agent.isStopped = false;
		stalled = false;
	}

	/// <summary>
	/// The player respawns 0.2 seconds after the punch trigger, and the zombie stays stalled one
	/// more second before giving up the chase.
	/// </summary>
	IEnumerator punchPlayer(PlayerMovement player){
		print("punching...");
		stalled = true;
		agent.isStopped = true;
		animator.SetTrigger("Punch");
        yield return new WaitForSeconds(0.2f);
		player.Respawn();

        yield return new WaitForSeconds(1f);
		stopChasing();
		agent.isStopped = false;
		stalled = false;

	}
	
	/// <summary>
	/// Holds still for 2.5 seconds, plays LookAround, waits 2.5 more, then returns to patrol with a
	/// fresh timer.
	/// </summary>
	IEnumerator lookAround(){
		
		stalled = true;
		agent.isStopped = true;
		yield return new WaitForSeconds(2.5f);
		animator.SetTrigger("LookAround");
		
		yield return new WaitForSeconds(2.5f);
		currState = FsmState.Patroling;
		timer = Time.time;
		agent.isStopped = false;
		stalled = false;
	}

	private void stopChasing()
	{
		chaseTarget = null;
		if (currState == FsmState.Chasing) {
			StartCoroutine(lookAround());
		}

	}

	public void chase()
	{
		if (chaseTarget != null) // target (player) is set
		{
			if (!ZombieSound.isPlaying)
			{
				ZombieSound.Play();
			}
			agent.destination = chaseTarget.position;
			agent.speed = runspeed;

			// With maxChaseDist 20, once the path left to the target exceeds 20 units, the zombie
			// stops its sound and gives up.
			if(agent.remainingDistance > maxChaseDist)
			{
				ZombieSound.Stop();
				stopChasing();
			}
		}

	}

    
}
