/*
 * Drives an NPC that moves on the NavMesh, with its behaviour picked by the CharacterAction value
 * set on the component. Start caches components and does one of two things: the static, gangster
 * and heli kinds lock onto the player, and the other kinds send the agent to a random NavMesh
 * point. Start then launches ChangePosition, which runs the wander, chase or shoot logic for each
 * kind every 0.1 seconds until isActive goes false. Melee trigger hits and RunOnFire set isAttack
 * and animator bools, and the coroutine reads these on its next tick to switch from wandering to
 * pursuit. Fast vehicle impacts and hp reaching zero both go through Dead, which ragdolls the
 * body, plays a clip, drops a money bag and schedules destruction.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections;
using System.Collections.Generic;
using HWRWeaponSystem;
/// <summary>
/// These attributes make Unity add the listed components, so the GetComponent calls in Start find a
/// StatusInGame, a ThirdPersonCharacter and a NavMeshAgent.
/// </summary>
[RequireComponent(typeof(StatusInGame))]
[RequireComponent(typeof(ThirdPersonCharacter))]
[RequireComponent(typeof(NavMeshAgent))]
public class AICharacterControl : MonoBehaviour {

    /// <summary>
    /// Each value selects a branch in the switches of ChangePosition, OnTriggerEnter and RunOnFire,
    /// and Start uses it to decide between targeting the player and wandering.
    /// </summary>
    public enum CharacterAction
    {
        Fighter,
        Runner,
        Shooter,
        PoliceManStatic,
        PoliceMan,
        ShooterManStatic,
        Gangster,
        HeliEnemy
    }

    /// <summary>
    /// Read in Start and on every coroutine tick, so changing it at runtime switches the behaviour
    /// branch on the next tick.
    /// </summary>
    public CharacterAction charaterAction;

    /// <summary>
    /// Assigned in Start and destroyed by Dead, so nothing may use it after death.
    /// </summary>
    public NavMeshAgent agent { get; private set; }
    public ThirdPersonCharacter character { get; private set; }
    /// <summary>
    /// Root of the hierarchy whose child Rigidbodies and Colliders form the ragdoll that
    /// SetRagdollActive switches.
    /// </summary>
    public Transform playerRoot;
    /// <summary>
    /// Dead indexes this array at random, so it needs at least one clip.
    /// </summary>
    public AudioClip[] deathSoundClips;

    /// <summary>
    /// Fetched in Start; the bools isShooter, RunOnfire, weaponOn, StartFight, isAttack, isRun and
    /// onGameOver are all set through it.
    /// </summary>
    Animator h_animator;
    /// <summary>
    /// Set in Start for the kinds that target the player, otherwise looked up lazily by playerFind
    /// once isAttack is true.
    /// </summary>
    Transform player;
    StatusInGame status;
    /// <summary>
    /// LaunchWeapon(0) is called on every shooting tick; the if (weapon) tests use Unity's object
    /// truthiness, so a destroyed controller also counts as absent.
    /// </summary>
    public WeaponController weapon;
    /// <summary>
    /// Shown while firing from range, and hidden for melee range, while running towards the player
    /// and at death.
    /// </summary>
    public GameObject WeaponObj;
    public GameObject moneyBag;

    /// <summary>
    /// Only the police kinds fetch this in Start, and only their branches call its hands-up sound
    /// methods.
    /// </summary>
    SoundManger soundManger;

    /// <summary>
    /// Set from outside this class; the static and heli kinds do nothing until it becomes true.
    /// </summary>
    [HideInInspector]
    public bool activeEnemy;

    /// <summary>
    /// Start copies one of these values into temp at random.
    /// </summary>
    int[] randomNumArray = { 1, 2, 3 };
    int temp;

    public GameObject blood;
    bool playerTouch; 
    AIVehicle aiVehicle;
    /// <summary>
    /// Becomes true on a surviving melee hit or through RunOnFire, and switches Fighter, Shooter
    /// and PoliceMan from wandering to chasing.
    /// </summary>
    bool isAttack;
    /// <summary>
    /// Serves as the loop condition of ChangePosition and as the guard that lets Dead run only
    /// once.
    /// </summary>
    bool isActive;
    /// <summary>
    /// Within this 1 unit the shooters switch to melee (StartFight) and hide the weapon; beyond it
    /// they fire.
    /// </summary>
    float fightrangeDistance = 1f;
    float dist1;
    bool isnearOn;
    Collider[] objects;
    /// <summary>
    /// Bit mask for every layer except layer 20.
    /// </summary>
    int layerMask = ~(1 << 20);
    
    float radius = 30f;

    public List<AICharacterControl> nearObjects = new List<AICharacterControl>();
    /// <summary>
    /// Latch for the static kinds: the engage block runs once, then the follow block runs each tick
    /// until game over clears it.
    /// </summary>
    bool isPlayerInRange;
    Vector3 randomDirection;
    Quaternion targetlook;




    void Start()
    {
        // Only the police kinds look up SoundManger, because only their branches play the hands-up
        // sound.
        if (charaterAction == CharacterAction.PoliceMan || charaterAction == CharacterAction.PoliceManStatic) {

            soundManger = FindObjectOfType<SoundManger> ();
        }

        // The int overload of Random.Range excludes its upper bound, so the index is 0 to 2 and
        // temp ends up as 1, 2 or 3.
        temp = randomNumArray [Random.Range (0,randomNumArray.Length)];
        h_animator = GetComponent<Animator> ();

        agent = GetComponent<NavMeshAgent> ();
        character = GetComponent<ThirdPersonCharacter> ();
        status = GetComponent<StatusInGame> ();

        // Must be true before the coroutine starts, because ChangePosition loops only while it
        // holds.
        isActive = true;
        if (charaterAction == CharacterAction.PoliceManStatic || charaterAction == CharacterAction.ShooterManStatic || charaterAction == CharacterAction.Gangster || charaterAction == CharacterAction.HeliEnemy)
        {
            player = GameController.Instance.ply.transform;
        }
        else
        {
            // Gives the wandering kinds a first random destination within 200 units.
            agent.SetDestination(RandomNavmeshLocation(200f));
        }
        StartCoroutine (ChangePosition ());
    }

    /// <summary>
    /// Called whenever a wandering character reaches its destination, so it keeps picking a new
    /// random goal; it is virtual so subclasses can change where it goes.
    /// </summary>
    protected virtual void MuckAbout() {
        //Pick a Destination & Move to it
        agent.SetDestination(RandomNavmeshLocation(200f));

    }//MuckAbout()


    /// <summary>
    /// Adds a random point inside a sphere of the given radius to the current position, then snaps
    /// it to the nearest NavMesh point within that same radius, using area mask 1, the built-in
    /// Walkable area. For example, radius 200 at (10,0,10) with a unit sample of (0.5,0,-0.25)
    /// tries (110,0,-40). If sampling fails, the method returns Vector3.zero, the world origin. The
    /// parameter hides the radius field, whose 30 is not used here.
    /// </summary>
    public Vector3 RandomNavmeshLocation(float radius) {
        randomDirection = Random.insideUnitSphere * radius;
        randomDirection += transform.position;
        NavMeshHit hit;
        Vector3 finalPosition = Vector3.zero;
        if (NavMesh.SamplePosition( randomDirection, out hit, radius, 1)) {
            finalPosition = hit.position;
        }
        return finalPosition;
    }//RandomNavmeshLocation()

    /// <summary>
    /// Reads the player from the GameController singleton; ChangePosition calls it when it is
    /// attacking with no cached player.
    /// </summary>
    void playerFind(){
        player = GameController.Instance.ply.transform;
    }

    /// <summary>
    /// With true, child bodies stop being kinematic so physics moves the limbs, and their colliders
    /// are enabled; false reverses both. GetComponentsInChildren also includes playerRoot's own
    /// components.
    /// </summary>
    void SetRagdollActive(bool active) {
        Rigidbody[] ragdolls = playerRoot.GetComponentsInChildren<Rigidbody>();
        Collider[] allBodyColliders = playerRoot.GetComponentsInChildren<Collider>();
        foreach (Rigidbody r in ragdolls) {
            r.isKinematic = !active;
        }
        foreach (Collider c in allBodyColliders) {
            c.enabled = active;
        }
    }//SetRagdollActive()


    /// <summary>
    /// Only colliders tagged Vehicle that move faster than 4 units per second kill, and men marked
    /// isStaticMan on DestroyGameObject ignore them.
    /// </summary>
    void OnCollisionEnter(Collision collision) {
        if (collision.collider.CompareTag("Vehicle")) {

            if (collision.rigidbody.velocity.magnitude > 4 && !GetComponent<DestroyGameObject>().isStaticMan) {

				// The first child marks where the blood effect spawns.
				var bloodSpot = transform.GetChild (0);

				if (bloodSpot != null && blood != null && WeaponSystem.Pool != null) {
					WeaponSystem.Pool.Instantiate (blood, bloodSpot.position, bloodSpot.rotation, 1f);
				}

                aiVehicle = collision.gameObject.GetComponent<AIVehicle>();
                // Only a vehicle driven by the player raises the global police alert.
                if (aiVehicle != null && aiVehicle.vehicleStatus == VehicleStatus.Player) {
                    GlobalConstant.policeManActive = true;
                }

                // A vehicle collider named m1 kills only while totalKill is at most 11, so kill
                // counts 0 through 11 qualify; any other vehicle always kills.
                if (collision.collider.name == "m1") {
                    if (GlobalConstant.totalKill <= 11) {
                        GlobalConstant.hitWithCar = true;
                        Dead();
                        print("hitWithCar");
                    }
                }  else {

                    Dead();
                }
            }
        }
    }

    /// <summary>
    /// A melee hit counts only when the collider is tagged fightingOrgan and the global isAttack
    /// flag is set; each hit subtracts hitPower. For example, with hp 30 and hitPower 10, the third
    /// hit brings hp to 0 and calls Dead.
    /// </summary>
    void OnTriggerEnter(Collider other) {
        if (other.gameObject.tag == "fightingOrgan" && GlobalConstant.isAttack) {

            status.hp -= GlobalConstant.hitPower;

            if (status.hp <= 0) {
                GlobalConstant.isEnemyFight = false;
                Dead ();
            } else {
                // A surviving hit provokes each kind differently: Fighter fights back for 8
                // seconds, Runner speeds up to 7, and Shooter and PoliceMan stop and start
                // shooting. Other kinds only lose hp.
                switch (charaterAction) {

                case CharacterAction.Fighter:
                    WeaponObj.SetActive (true);
                    isAttack = true;
                    AttackAnimControl (isAttack);
                    GlobalConstant.isEnemyFight = true;
                    // Invoke looks the method up by its name string, so renaming
                    // MoveControlAfterAttack breaks this without a compile error.
                    Invoke ("MoveControlAfterAttack", 8f);
                    break;

                case CharacterAction.Runner:
                    isAttack = true;
                    h_animator.SetBool ("isRun", true);
                    h_animator.SetBool ("isAttack", true);
                    h_animator.SetBool ("RunOnfire", false);
                    agent.speed = 7;
                    break;

                case CharacterAction.Shooter:
                    // Clears the wander path so that the chase branch in ChangePosition can set
                    // the player as the new destination.
                    agent.ResetPath ();
                    isAttack = true;
                    h_animator.SetBool ("isShooter", true);
                    h_animator.SetBool ("RunOnfire", false);
                    GlobalConstant.isEnemyFight = true;

                    break;
                case CharacterAction.PoliceMan:
                    agent.ResetPath ();
                    isAttack = true;
                    h_animator.SetBool ("isShooter", true);
                    h_animator.SetBool ("RunOnfire", false);
                    GlobalConstant.isEnemyFight = true;
                    break;

                }
            }
        }
    }//OnTriggerEnter()


    /// <summary>
    /// The isActive guard lets collisions, triggers and the coroutine all call this while only the
    /// first call takes effect.
    /// </summary>
    void Dead() {
        
        if (!isActive) return;
        isActive = false;
        status.hp = 0;
        
        if (WeaponObj != null) {
            WeaponObj.SetActive (false);
        }

        if (charaterAction == CharacterAction.PoliceManStatic) {
            AchievementUpdater.Instance.Add ("kill 10 police man", 1);
        }

        // Unity delays Destroy until the end of the frame, so the rest of this method still runs.
        Destroy (GetComponent<AICharacterControl> ());
        GetComponent<CapsuleCollider> ().enabled = false;

        transform.GetComponent<Collider> ().isTrigger = true;
        // The capsule and the Animator are turned off so that the ragdoll physics takes over the
        // pose.
        transform.GetComponent<Animator> ().enabled = false;

        Destroy (agent);

       
        GetComponent<ThirdPersonCharacter>().enabled = false;
        SetRagdollActive(true);

        // Runs after the ragdoll switch so this object's own Rigidbody stays kinematic even if
        // playerRoot's hierarchy includes it.
        GetComponent<Rigidbody> ().isKinematic = true;
        GetComponent<AudioSource> ().clip = deathSoundClips [Random.Range (0, deathSoundClips.Length)];
        GetComponent<AudioSource> ().Play ();
        // The corpse is removed after 5 seconds.
        Destroy(gameObject, 5f);
        // Lowers the manager's count of live humans.
        AIContoller.manager.currentHumans--;

        print ("I am dead");
        Instantiate (moneyBag, transform.position, transform.rotation);

    }//Dead()


    /// <summary>
    /// Sets the threshold that the remainingDistance checks in ChangePosition compare against to 14
    /// units.
    /// </summary>
    void ResetStopingDistance() {
        agent.stoppingDistance = 14;
    }

	/// <summary>
	/// Ticks every 0.1 seconds, but Time.deltaTime is still the frame delta of the resuming frame.
	/// At 60 fps it is about 0.0167, so a factor of deltaTime*10 is about 0.17 and the character
	/// turns roughly 17% toward the target per tick. A factor of deltaTime*100 is about 1.67, which
	/// Quaternion.Lerp clamps to 1, so the character snaps to face the target.
	/// </summary>
	public IEnumerator ChangePosition(){

		while (isActive) {

			// Catches hp lowered by other scripts without a trigger hit.
			if (status.hp <= 0) {
				Dead ();
				isActive = false;
			}

			if (isAttack && player == null) {
				playerFind ();
			}


			switch (charaterAction) {

			case CharacterAction.Fighter:

				// Near the player the Fighter switches off ThirdPersonCharacter and stands to
				// fight; farther away it switches it back on and walks in attack pose.
				if (isAttack) {                                       

					agent.SetDestination (player.transform.position);
					targetlook = Quaternion.LookRotation (player.transform.position - transform.position);
					transform.rotation = Quaternion.Lerp (transform.rotation, targetlook, Time.deltaTime * 10);

					if (agent.remainingDistance <= agent.stoppingDistance) {

						GetComponent<ThirdPersonCharacter> ().enabled = false;
						h_animator.SetBool ("walkInAttack", false);

					} else if (agent.remainingDistance > agent.stoppingDistance) {
						GetComponent<ThirdPersonCharacter> ().enabled = true;
						h_animator.SetBool ("walkInAttack", true);

					}

				} else {

					// The wander pattern: on arrival pick a new random goal, otherwise move at
					// half the agent's desired velocity. Both comparisons are false only when
					// remainingDistance is NaN, which is the only way the final else that stops
					// the character runs.
					if (agent.remainingDistance <= agent.stoppingDistance) {
						MuckAbout ();
					} else if (agent.remainingDistance > agent.stoppingDistance)
						character.Move (agent.desiredVelocity / 2, false, false);
					else {
						character.Move (Vector3.zero, false, false);
					}


				}
				break;

			case CharacterAction.Shooter:

				if (isAttack) {

					agent.SetDestination (player.transform.position);
					targetlook = Quaternion.LookRotation (player.transform.position - transform.position);
					transform.rotation = Quaternion.Lerp (transform.rotation, targetlook, Time.deltaTime * 10);

					// Once the Shooter is within stopping distance, it fights hand to hand inside
					// fightrangeDistance and fires otherwise.
					if (agent.remainingDistance <= agent.stoppingDistance) {

						float dist = Vector3.Distance (player.transform.position, transform.position);        

						if (dist <= fightrangeDistance) {                    
							GlobalConstant.isEnemyFight = true;
							h_animator.SetBool ("StartFight", true);
							if (WeaponObj != null) {
								WeaponObj.SetActive (false);
							}


						} else {
							if (WeaponObj != null) {
								WeaponObj.SetActive (true);
							}
							GlobalConstant.isEnemyFight = false;
							h_animator.SetBool ("StartFight", false);
							h_animator.SetBool ("weaponOn", true);
							if (weapon) {
								weapon.LaunchWeapon (0);
							}

						}

					} else if (agent.remainingDistance > agent.stoppingDistance && agent.remainingDistance != Mathf.Infinity) {

						if (WeaponObj != null) {
							WeaponObj.SetActive (false);
						}
						h_animator.SetBool ("weaponOn", false);
						agent.speed = 6;
						GetComponent<ThirdPersonCharacter> ().enabled = true;
					}

				} else {

					if (agent.remainingDistance <= agent.stoppingDistance) {
						MuckAbout ();
					} else if (agent.remainingDistance > agent.stoppingDistance)
						character.Move (agent.desiredVelocity / 2, false, false);
					else {
						character.Move (Vector3.zero, false, false);
					}

				}
				// Game over ends the attack, and on later ticks the Shooter falls back to
				// wandering.
				if (GlobalConstant.isGameOver) {
					isAttack = false;
					h_animator.SetBool ("onGameOver", true);
				}
				break;

			// Runner never chases; a hit only changes its speed and animation, and it keeps
			// wandering.
			case CharacterAction.Runner:

				if (agent.remainingDistance <= agent.stoppingDistance) {
					MuckAbout ();
				} else if (agent.remainingDistance > agent.stoppingDistance)
					character.Move (agent.desiredVelocity / 2, false, false);
				else {
					character.Move (Vector3.zero, false, false);
				}
				break;
			
			case CharacterAction.ShooterManStatic:

				dist1 = Vector3.Distance (player.transform.position, transform.position);

				// Runs once when the enemy is activated: it re-enables the agent, uses Warp to
				// sync the agent with the current transform, starts the chase and fires at once.
				if (activeEnemy && !isPlayerInRange && !GlobalConstant.isGameOver) {
					isPlayerInRange = true;

					if (!agent.enabled) {
						agent.enabled = true;
					}

					agent.speed = 6;
					agent.Warp (transform.position);
					agent.SetDestination (player.transform.position);


					targetlook = Quaternion.LookRotation (player.transform.position - transform.position);
					// Zeroing x and z keeps mostly the yaw part so the body does not tilt toward
					// the player's height; Quaternion.Lerp normalizes the result.
					targetlook.x = 0;
					targetlook.z = 0;
					transform.rotation = Quaternion.Lerp (transform.rotation, targetlook, Time.deltaTime * 100);
					h_animator.SetBool ("isShooter", true);

					if (WeaponObj != null) {
						WeaponObj.SetActive (true);
					}

					GlobalConstant.isEnemyFight = false;
					h_animator.SetBool ("StartFight", false);
					h_animator.SetBool ("weaponOn", true);
					if (weapon) {
						weapon.LaunchWeapon (0);
					}

					if (agent.remainingDistance > agent.stoppingDistance && agent.remainingDistance != Mathf.Infinity) {
						if (WeaponObj != null) {
							WeaponObj.SetActive (false);
						}
						h_animator.SetBool ("weaponOn", false);
						agent.speed = 6;
						GetComponent<ThirdPersonCharacter> ().enabled = true;
					}

				}


				// Runs every tick once engaged, with the same chase-then-melee-or-fire logic as
				// Shooter, plus yaw-only turning.
				if (isPlayerInRange) {

					agent.SetDestination (player.transform.position);
					targetlook = Quaternion.LookRotation (player.transform.position - transform.position);
					targetlook.x = 0;
					targetlook.z = 0;
					transform.rotation = Quaternion.Lerp (transform.rotation, targetlook, Time.deltaTime * 100);

					if (agent.remainingDistance <= agent.stoppingDistance) {

						GetComponent<ThirdPersonCharacter> ().enabled = false;
						float dist = Vector3.Distance (player.transform.position, transform.position);        

						if (dist <= fightrangeDistance) {                    
							GlobalConstant.isEnemyFight = true;
							h_animator.SetBool ("StartFight", true);
							if (WeaponObj != null) {
								WeaponObj.SetActive (false);
							}


						} else {
							if (WeaponObj != null) {
								WeaponObj.SetActive (true);
							}
							GlobalConstant.isEnemyFight = false;
							h_animator.SetBool ("StartFight", false);
							h_animator.SetBool ("weaponOn", true);
							if (weapon) {
								weapon.LaunchWeapon (0);
							}

						}

					} else if (agent.remainingDistance > agent.stoppingDistance && agent.remainingDistance != Mathf.Infinity) {

						if (WeaponObj != null) {
							WeaponObj.SetActive (false);
						}
						h_animator.SetBool ("weaponOn", false);
						agent.speed = 6;
						GetComponent<ThirdPersonCharacter> ().enabled = true;
					}
					// At game over the character wanders and clears the latch; the engage block
					// also requires the game not to be over, so it stays disengaged.
					if (GlobalConstant.isGameOver) {

						if (agent.remainingDistance <= agent.stoppingDistance) {
							MuckAbout ();
						} else if (agent.remainingDistance > agent.stoppingDistance)
							character.Move (agent.desiredVelocity / 2, false, false);
						else {
							character.Move (Vector3.zero, false, false);
						}

						h_animator.SetBool ("onGameOver", true);
						isPlayerInRange = false;
					}

				}
				break;

			case CharacterAction.PoliceManStatic:

				// Same flow as ShooterManStatic, but it also plays the hands-up sound while close
				// and stops it while running after the player.
				if (activeEnemy && !isPlayerInRange && !GlobalConstant.isGameOver) {
					isPlayerInRange = true;

					if (!agent.enabled) {
						agent.enabled = true;
					}

					agent.speed = 6;
					agent.Warp (transform.position);
					agent.SetDestination (player.transform.position);


					targetlook = Quaternion.LookRotation (player.transform.position - transform.position);
					targetlook.x = 0;
					targetlook.z = 0;
					transform.rotation = Quaternion.Lerp (transform.rotation, targetlook, Time.deltaTime * 100);
					h_animator.SetBool ("isShooter", true);

					if (WeaponObj != null) {
						WeaponObj.SetActive (true);
					}

					GlobalConstant.isEnemyFight = false;
					h_animator.SetBool ("StartFight", false);
					h_animator.SetBool ("weaponOn", true);
					if (weapon) {
						weapon.LaunchWeapon (0);
					}

					if (agent.remainingDistance > agent.stoppingDistance && agent.remainingDistance != Mathf.Infinity) {
						soundManger.HandsUpSoundStop ();
						if (WeaponObj != null) {
							WeaponObj.SetActive (false);
						}
						h_animator.SetBool ("weaponOn", false);
						agent.speed = 6;
						GetComponent<ThirdPersonCharacter> ().enabled = true;
					}

				}


				if (isPlayerInRange) {

					agent.SetDestination (player.transform.position);
					targetlook = Quaternion.LookRotation (player.transform.position - transform.position);
					targetlook.x = 0;
					targetlook.z = 0;
					transform.rotation = Quaternion.Lerp (transform.rotation, targetlook, Time.deltaTime * 100);

					if (agent.remainingDistance <= agent.stoppingDistance) {

						soundManger.HandsUpSoundPlay ();
						GetComponent<ThirdPersonCharacter> ().enabled = false;
						float dist = Vector3.Distance (player.transform.position, transform.position);        

						if (dist <= fightrangeDistance) {                    
							GlobalConstant.isEnemyFight = true;
							h_animator.SetBool ("StartFight", true);
							if (WeaponObj != null) {
								WeaponObj.SetActive (false);
							}


						} else {
							if (WeaponObj != null) {
								WeaponObj.SetActive (true);
							}
							GlobalConstant.isEnemyFight = false;
							h_animator.SetBool ("StartFight", false);
							h_animator.SetBool ("weaponOn", true);
							if (weapon) {
								weapon.LaunchWeapon (0);
							}

						}

					} else if (agent.remainingDistance > agent.stoppingDistance && agent.remainingDistance != Mathf.Infinity) {

						soundManger.HandsUpSoundStop ();
						if (WeaponObj != null) {
							WeaponObj.SetActive (false);
						}
						h_animator.SetBool ("weaponOn", false);
						agent.speed = 6;
						GetComponent<ThirdPersonCharacter> ().enabled = true;
					}
					if (GlobalConstant.isGameOver) {

						if (agent.remainingDistance <= agent.stoppingDistance) {
							MuckAbout ();
						} else if (agent.remainingDistance > agent.stoppingDistance)
							character.Move (agent.desiredVelocity / 2, false, false);
						else {
							character.Move (Vector3.zero, false, false);
						}

						h_animator.SetBool ("onGameOver", true);
						isPlayerInRange = false;
					}

				}
				break;

			case CharacterAction.PoliceMan:

				// Like the Shooter chase, with the police hands-up sound and yaw-only turning.
				if (isAttack) {

					agent.SetDestination (player.transform.position);
					targetlook = Quaternion.LookRotation (player.transform.position - transform.position);
					targetlook.x = 0;
					targetlook.z = 0;
					transform.rotation = Quaternion.Lerp (transform.rotation, targetlook, Time.deltaTime * 100);

					if (agent.remainingDistance <= agent.stoppingDistance) {

						soundManger.HandsUpSoundPlay ();
						GetComponent<ThirdPersonCharacter> ().enabled = false;
						float dist = Vector3.Distance (player.transform.position, transform.position);        

						if (dist <= fightrangeDistance) {                    
							GlobalConstant.isEnemyFight = true;
							h_animator.SetBool ("StartFight", true);
							if (WeaponObj != null) {
								WeaponObj.SetActive (false);
							}


						} else {
							if (WeaponObj != null) {
								WeaponObj.SetActive (true);
							}
							GlobalConstant.isEnemyFight = false;
							h_animator.SetBool ("StartFight", false);
							h_animator.SetBool ("weaponOn", true);
							if (weapon) {
								weapon.LaunchWeapon (0);
							}

						}

					} else if (agent.remainingDistance > agent.stoppingDistance && agent.remainingDistance != Mathf.Infinity) {

						soundManger.HandsUpSoundStop ();
						if (WeaponObj != null) {
							WeaponObj.SetActive (false);
						}
						h_animator.SetBool ("weaponOn", false);
						agent.speed = 6;
						GetComponent<ThirdPersonCharacter> ().enabled = true;
					}

				} else {

					if (agent.remainingDistance <= agent.stoppingDistance) {
						MuckAbout ();
					} else if (agent.remainingDistance > agent.stoppingDistance)
						character.Move (agent.desiredVelocity / 2, false, false);
					else {
						character.Move (Vector3.zero, false, false);
					}

				}
				if (GlobalConstant.isGameOver) {
					isAttack = false;
					h_animator.SetBool ("onGameOver", true);
				}
				break;
			
			// The heli enemy only aims and fires, and sets no NavMesh destination of its own until game over.
			case CharacterAction.HeliEnemy:
				
				if (activeEnemy && !GlobalConstant.isGameOver) {

					targetlook = Quaternion.LookRotation (player.transform.position - transform.position);
					targetlook.x = 0;
					targetlook.z = 0;
					transform.rotation = Quaternion.Lerp (transform.rotation, targetlook, Time.deltaTime * 100);
					h_animator.SetBool ("isShooter", true);
				
					if (WeaponObj != null) {
						WeaponObj.SetActive (true);
					}

					GlobalConstant.isEnemyFight = false;
					h_animator.SetBool ("StartFight", false);
					h_animator.SetBool ("weaponOn", true);
					if (weapon) {
						weapon.LaunchWeapon (0);
					}
				}

				// After game over the heli enemy falls back to the standard wander pattern.
				if (activeEnemy && GlobalConstant.isGameOver) {

					if (agent.remainingDistance <= agent.stoppingDistance) {
						MuckAbout ();
					} else if (agent.remainingDistance > agent.stoppingDistance)
						character.Move (agent.desiredVelocity / 2, false, false);
					else {
						character.Move (Vector3.zero, false, false);
					}

					h_animator.SetBool ("onGameOver", true);
				}
				break;
			}


            // The loop ends once isActive is false, either through Dead or OnDestroy.
            yield return new WaitForSeconds(0.1f);
         }
		
	}

    /// <summary>
    /// Public entry point that ignores dead characters. Fighter and Runner flee at speed 6 only
    /// while the player is not in a vehicle; Shooter and PoliceMan switch to attacking either way.
    /// </summary>
    public void RunOnFire()
    {
        if (status.hp <= 0)
            return;
        
        switch (charaterAction)
        {

            case CharacterAction.Fighter:

                if (!GlobalConstant.isOnVehicle)
                {
                    h_animator.SetBool("RunOnfire", true);
                    agent.speed = 6;
                }

                break;

            case CharacterAction.Runner:

                if (!GlobalConstant.isOnVehicle) {
                    h_animator.SetBool ("RunOnfire", true);
                    agent.speed = 6;
                }
                break;

            case CharacterAction.Shooter:
                    
                    print ("shooter");
                    agent.ResetPath ();
                    isAttack = true;
                    h_animator.SetBool ("isShooter", true);
                    h_animator.SetBool ("RunOnfire", false);
                
                break;

            case CharacterAction.PoliceMan:

                agent.ResetPath ();
                isAttack = true;
                h_animator.SetBool ("isShooter", true);
                h_animator.SetBool ("RunOnfire", false);

                break;

        }

    }

    /// <summary>
    /// Runs 8 seconds after a Fighter is hit; it returns the Fighter to wandering at speed 7. The
    /// agent is re-enabled before ResetPath and MuckAbout, which both need it active.
    /// </summary>
    void MoveControlAfterAttack() {
        GlobalConstant.isEnemyFight = false;
        GetComponent<ThirdPersonCharacter>().enabled = true;
        WeaponObj.SetActive(false);
        agent.speed = 7;
        isAttack = false;
        AttackAnimControl(false);
        agent.enabled = true;
        agent.ResetPath();
        MuckAbout();
    }

    /// <summary>
    /// Attacking sets isAttack on and turns isRun and RunOnfire off; passing false reverses all
    /// three.
    /// </summary>
    void AttackAnimControl(bool h_attack)
    {
        h_animator.SetBool("isAttack", h_attack);
        h_animator.SetBool("isRun", !h_attack);
        h_animator.SetBool("RunOnfire", !h_attack);
    }

    /// <summary>
    /// Clears the loop flag so ChangePosition cannot continue after this component is destroyed.
    /// </summary>
    void OnDestroy()
    {
        isActive = false;
    }
}
