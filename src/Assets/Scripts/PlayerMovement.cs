using UnityEngine;
using UnityEngine.UI;
using Mirror;

/*
 * Script/class for player movement. 
 * Its parent class is ManagedBehaviour.
 * 
 */


    public class PlayerMovement : ManagedBehaviour
    {
        private bool grounded;
        public float speed = 50f;
        public float rotationSpeed = 200f;
        public float lookSpeed = 0.04f;
        public bool canJump= true;
        public float jumpForce = 400f;
        public float interactionDistance = 3f;
        public float interactionCooldown = 1f;

        /// <summary>
        /// One cooldown clock shared by interaction and the perspective switch, so using one blocks
        /// the other for interactionCooldown seconds.
        /// </summary>
        [SyncVar]
		public float previousInputTime;

        [SyncVar]
        public int playerNumber;


        public Vector3 currentRespawnPoint;
        public int currentRespawnPointPriority;
        public GameObject lastHighlightedInteractable;

        public Animator animator;

        public AudioClip interactSoundSuccess;
        public AudioClip deathSound;
        public AudioClip interactSoundFailure;
        public AudioClip jumpSound;

        GameObject heldItem;

        GameObject Reticule;
        GameObject ReticuleText;

        //this gameObject's viewpoint (eye/cam, whatever you wanna call it)
        GameObject view;


        // Start is called before the first frame update
        void Start()
        {
            base.Start();

            animator = GetComponent<Animator>();
            // These objects must exist and be active when Start runs. Find returns null otherwise,
            // and the .gameObject access throws.
            Reticule = GameObject.Find("Reticule").gameObject;
            ReticuleText = GameObject.Find("ReticuleText").gameObject;
            view = gameObject.transform.Find("Viewpoint").gameObject;
        }

        /// <summary>
        /// Runs only on the local player. grounded is set by OnCollisionStay after each physics
        /// step and cleared at the end here, so only contact that keeps going enables Move on the
        /// next step.
        /// </summary>
        void FixedUpdate()
        {
            //don't apply any of the unique player logic unless this player instance is controlled locally
            //handles server/client only calls!
            if(!isLocalPlayer) return;

            //Base script forces
            base.FixedUpdate();
            
            //logic that processes key inputs and applies relevant forces
            if(grounded)    Move();
            Look();

            //tell when an Interactable is unlocked
            HighlightInteractable();
            if(Input.GetKey(KeyCode.Space))  Interact();

            if(Input.GetKey(KeyCode.LeftControl))
            {
                // This early return also skips clearing grounded at the end of FixedUpdate, so
                // grounded stays true into the next step.
                if(Time.time-previousInputTime < interactionCooldown) return;
                Camera.main.GetComponent<CameraFollow>().changePerspective();
                previousInputTime = Time.time;
            }

            //player can only move when grounded, but gravity affects the player!!
            grounded=false;
        }

        void Update()
        {
            // Update has no isLocalPlayer check, so every instance respawns itself once it falls
            // below -10.
            if (transform.position.y < -10) Respawn();
        }

        //respawn the player at the most recent checkpoint
        public void Respawn()
        {
            playSound(deathSound);
            transform.position = currentRespawnPoint;
        }

        //show reticule when an item is interactable (can grab)
        void ToggleReticule(bool on)
        {
            SpriteRenderer sprite = Reticule.GetComponent<SpriteRenderer>();
            Text text = ReticuleText.GetComponent<Text>();
            if(!on) 
            {
                sprite.color = new Color32( 165, 165, 165, 175 );
                text.text = "";
                return;
            }
            sprite.color = new Color32( 185, 25, 25, 225);
            text.text="Press [Space] To Interact";
        }

        //set the respawn point as the inputted positions
        public void SetRespawnPoint(Vector3 newSpawnPoint, int priority)
        {
            // Equal priority replaces the point, so the latest checkpoint of the same rank wins.
            // Lower priorities are ignored.
            if(priority >= currentRespawnPointPriority)
            {
                currentRespawnPoint = newSpawnPoint;
                currentRespawnPointPriority=priority;
            }
        }

        //returns the gameobject that the player's view is looking at
        GameObject getRaycastInteractable()
        {
            RaycastHit hit;
            // Only the first collider hit counts. It must be on layer 3 and within
            // interactionDistance, otherwise null is returned.
            if(Physics.Raycast(view.transform.position, view.transform.forward, out hit, interactionDistance) && hit.collider!=null && hit.collider.gameObject.layer==3)
            {
                return hit.collider.gameObject;
            }
            return null;
        }

        //set this player's heldItem so when interaction is called, it interacts with the correct item
        public void setHeldItem(GameObject item)
        {
            heldItem=item;
        }

        //perform the item or current view item's interaction 
        void Interact()
        {
            if(Time.time-previousInputTime < interactionCooldown) return;
            // The trigger is set only when it isn't already pending, so holding Space doesn't
            // stack it.
            if(!animator.GetBool("Interact"))   animator.SetTrigger("Interact");
            //play different sounds depending on success/fail
            if(heldItem!=null) 
            {
                // A held item takes precedence over whatever the view is pointing at, and it is
                // released once sent.
                CmdCallInteract(heldItem); 
                heldItem=null;
                previousInputTime = Time.time;
                playSound(interactSoundSuccess);
                return;
            }
            

            GameObject interactObj = getRaycastInteractable();
            if(interactObj!=null)
            {
                CmdCallInteract(interactObj);
                previousInputTime = Time.time;
                playSound(interactSoundSuccess);
                return;
            }
            // A failed attempt doesn't restart the cooldown, so the failure sound can repeat every
            // fixed step while Space is held.
            playSound(interactSoundFailure);
        }

        //send teh command for the server to interact with teh interactable object given
        [Command]
        void CmdCallInteract(GameObject interactable)
        {
            // Runs on the server. Portals are handled first; anything else is expected to carry an
            // Interactable.
            if(interactable==null) return;
            Portal p = interactable.GetComponent<Portal>();
            if(p!=null) 
            {
                p.Interact(gameObject);
                return;
            }
            
            interactable.GetComponent<Interactable>().RpcInteract(gameObject);
            
        }

        //move this player's object to the portal destination
        void teleportToPortal(Portal p)
        {
            Transform dest = p.partnerTransform();
            // Lands 1.5 units in front of and 2.5 above the partner transform. For a partner at
            // the origin facing +z, that gives (0, 2.5, 1.5).
            Vector3 destPos = dest.position + dest.forward*1.5f + dest.up*2.5f;
            gameObject.transform.position=destPos;
            gameObject.transform.rotation = dest.rotation;
            // Gravity is flipped only when the two directions differ, so teleporting between
            // matching portals keeps it unchanged.
            if(p.partnerGravityDir()!=gravityDir()) CmdFlipGravity();
        }

        //highlight the first interactable in our looking range, and don't highlight if we're holding an item
        void HighlightInteractable()
        {
            GameObject interactObj = getRaycastInteractable();
            // No highlight is shown while an item is held. An existing one is cleared.
            if(interactObj!=null && heldItem==null)
            {
                interactObj.GetComponent<Interactable>().Highlight(playerNumber,true,gameObject);
                lastHighlightedInteractable = interactObj;
                ToggleReticule(true);
            }
            else if(lastHighlightedInteractable!=null)
            {
                lastHighlightedInteractable.GetComponent<Interactable>().Highlight(playerNumber,false,gameObject);
                lastHighlightedInteractable=null;
                ToggleReticule(false);
            }
        }
        
        void Move()
        {
            //make the velocity decrease over time, slightly, to simulate stopping on the ground/stopping in air gradually
            Vector3 appliedVelocity = baseRb.velocity * 0.8f;
            float gravityDirection = gravityDir();
            // In FixedUpdate, deltaTime is the fixed step. With 0.02 and speed 50, each step adds
            // 1 unit/s.
            float movement = Time.deltaTime*this.speed;

            //play walking animation
            bool walking = baseRb.velocity.x + baseRb.velocity.z > movement/2;
            if(Input.GetKey(KeyCode.W))
            {
                appliedVelocity += this.transform.forward*movement;
                walking = true;
            }
            else if(Input.GetKey(KeyCode.S))
            { 
                appliedVelocity -= this.transform.forward*movement;
                walking = true;
            }
            if(Input.GetKey(KeyCode.D))
            { 
                // Scaled by -gravityDir() so the strafe sign follows the gravity direction, like
                // the turning in Look.
                appliedVelocity += -gravityDirection*this.transform.right*movement;
                walking = true;
            }
            else if(Input.GetKey(KeyCode.A))
            {
                appliedVelocity -= -gravityDirection*this.transform.right*movement;
                walking = true;
            }

            if(animator.GetBool("Walking")!=walking) animator.SetBool("Walking",walking);

            //make sure the player is not continuing movement in unintended direction when no key is pressed
            if(!walking && grounded)  baseRb.velocity = new Vector3(0,0,0);     
            else  //make sure to account for the declined velocity due to movement
            {
                // Keeps the real vertical velocity so the 0.8 damping never slows falling or
                // jumping.
                appliedVelocity.y=baseRb.velocity.y;
                baseRb.velocity=appliedVelocity;
            }
            
            if(grounded && canJump && Input.GetKey(KeyCode.LeftShift))  Jump();
        }

        void Jump()
        {
            //needs to be negative in significance, just switch the check sign for y
            Vector3 appliedJump = new Vector3(0,-gravityDir()*jumpForce*baseRb.mass,0);
            baseRb.AddForce(appliedJump);
            grounded=false;
            if(GetComponent<AudioSource>()!=null && jumpSound!=null) GetComponent<AudioSource>().PlayOneShot(jumpSound, 0.5f);
        }

        void Look()
        {
            float gravityDirection = gravityDir();

            if(Input.GetKey(KeyCode.LeftArrow))
            {
                // Yaw sign follows gravityDir(), matching the strafe direction in Move.
                transform.rotation *= Quaternion.Euler(0, gravityDirection*rotationSpeed*Time.deltaTime, 0);
            }
            else if(Input.GetKey(KeyCode.RightArrow))
            {
                transform.rotation*= Quaternion.Euler(0, -gravityDirection*rotationSpeed*Time.deltaTime, 0);
            }
            Transform target = view.transform;
            Vector3 tar = target.position;
            // Pitch works by moving a point one unit ahead of the view up or down, then re-aiming.
            // Using transform.up keeps the view upright under flipped gravity.
            tar += target.forward.normalized;
            
            if(Input.GetKey(KeyCode.UpArrow))
            {
                tar.y = addAngle(tar.y,lookSpeed);
            }
            else if(Input.GetKey(KeyCode.DownArrow))
            {
                tar.y = addAngle(tar.y,-lookSpeed);
            }
            target.LookAt(tar, transform.up);
            
        }

        /// <summary>
        /// Wraps into [-180, 180]. For example, 170 + 20 = 190 becomes -170.
        /// </summary>
        float addAngle(float original,float rotateValue)
        {
            float ret = original+rotateValue;
            while(ret>180) ret-=360;
            while(ret<-180) ret+=360;
            return ret;
        }

        /// <summary>
        /// Any collider contact counts, walls included.
        /// </summary>
        void OnCollisionStay()
        {
            grounded=true;
        }

        //server only: sets player number from this player's connection, synced to the clients
        public override void OnStartServer()
        {
            // Connection id 0 becomes player 1, id 1 becomes player 2.
            this.playerNumber= GetComponent<NetworkIdentity>().connectionToClient.connectionId+1;
        }

        //only player compatible function!! checks player number, sets gravity dir, view and other relevant attributes
        public override void OnStartLocalPlayer()
        {
            gameObject.name = "LocalPlayer";
            
            // Only logs; the value is left as is.
            if(playerNumber!=1 && playerNumber!=2)print("weird playerNumber, not 1 or 2 "+ playerNumber);
            // This can run before Start, so the viewpoint is looked up here if it isn't set yet.
            if(view==null) view = gameObject.transform.Find("Viewpoint").gameObject;
            
            
            CameraFollow cam = Camera.main.GetComponent<CameraFollow>();
            cam.setTarget(view.transform);

            // Priority 0 is the baseline, so any checkpoint with priority 0 or more replaces the
            // start position.
            SetRespawnPoint(transform.position,0);
            ToggleReticule(false);
        }

    }
