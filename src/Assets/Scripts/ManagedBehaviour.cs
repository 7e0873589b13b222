using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using Mirror;

//this is the script that should be attached to all gameobjects

public class ManagedBehaviour : NetworkBehaviour
{
	public GameManager gameManager;
	[SyncVar]
	public float gravity = -10f;
    public bool isLoaded;
    AudioSource audio;

    public Rigidbody baseRb;
    

    // Start is called before the first frame update
    public void Start()
	{
		baseRb = GetComponent<Rigidbody>();
		if(baseRb!=null) baseRb.useGravity=false;    
        
		audio = GetComponent<AudioSource>();
        if (audio == null)
        {
            audio = gameObject.AddComponent<AudioSource>();
        }
    }

    public override void OnStartClient()
    {
        StartCoroutine(WaitForGameManager());
    }

    // Update is called once per frame
    public void FixedUpdate()
    {
        ApplyGravity();
    }
    
    public void Update()
    {
        
    }
    
    IEnumerator WaitForGameManager()
    {
        while (FindObjectOfType(typeof(GameManager)) == null)    yield return null;
            
        gameManager = (GameManager) FindObjectOfType(typeof(GameManager));

        audio = GetComponent<AudioSource>();
        
        isLoaded=true;
        
    }

    [Command]
    public void CmdApplyGravity()
    {
        if(baseRb==null) return;
        Vector3 appliedGravity = new Vector3(0,gravity*baseRb.mass,0);
        baseRb.AddForce(appliedGravity);
    }

    [ClientRpc]
    public void RpcApplyGravity()
    {
        if(baseRb==null) return;
        Vector3 appliedGravity = new Vector3(0,gravity*baseRb.mass,0);
        baseRb.AddForce(appliedGravity);
    }
    
    public void ApplyGravity()
    {
        if(baseRb==null) return;
        Vector3 appliedGravity = new Vector3(0,gravity*baseRb.mass,0);
        baseRb.AddForce(appliedGravity);
    }

	[Command]
	public void CmdFlipGravity(){
		gravity *= -1f;
	}

    //can't use the inbuilt gravity because that behaviour doesn't account for a rigidbody on the removal of gravity
    public float gravityDir()
    {
        return Math.Sign(gravity); 
    }

    [ClientRpc]
    public void RpcTransport(Vector3 newPosition)
    {
        transform.position = newPosition;
    }

    //play the default sound that is attached to this object
    public void playDefaultSound()
    {
        GetComponent<AudioSource>().PlayOneShot(GetComponent<AudioSource>().clip);
    }

    //play the given sound on this object/source
    public void playSound(AudioClip c)
    {
        if(c!=null && GetComponent<AudioSource>()!=null) GetComponent<AudioSource>().PlayOneShot(c);
    }

}
