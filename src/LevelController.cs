/*
 * Runs one level as a state machine: Update calls CheckStatus every frame, and most Status values
 * start one coroutine, guarded by its own bool, which moves status on when it finishes. The states
 * run STARTING, SPAWNPIGS, BOOSTER, STARTWAVE, SPAWNING, then back to BOOSTER until the last wave
 * ends in COMPLETED. Once every pig is gone, any state after pig spawning is forced to GAMEOVER.
 * PrepareLevel reads the level from PlayerData.data and dresses the scene first. Monsters and pigs
 * report in through the Register/Unregister/LostPig calls. The rage bar fills on a timer and
 * drains on a cooldown, and InGameUI.ui is refreshed after each change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public class LevelController : MonoBehaviour
{
	/// <summary>
	/// Assigned in Start rather than Awake, so it stays null until this object's Start has run.
	/// </summary>
	public static LevelController level;

	// Prefabs and Objects
	public GameObject backgroundSkyline;
	public GameObject backgroundClouds;
	public GameObject backgroundSky;
	public GameObject adviceBox;
	public GameObject pig;
	public GameObject powerUpPig;
	public GameObject gameOverSpotlight;
	/// <summary>
	/// Live pig count, raised by RegisterPig and lowered by LostPig, which clamps it at zero. At
	/// zero outside STARTING and SPAWNPIGS, CheckStatus switches to GAMEOVER.
	/// </summary>
	public int currentPigAmount;
	public GameObject monster;
	public GameObject flyer;
	public GameObject flyer2;
	public GameObject small;
	public AudioClip rageBarReadySound;
	
	public int pigsAtStart;
	public float rageBarMax = 100;
	public float rageBar = 0;
	/// <summary>
	/// RageBarAutoFill adds this every rageBarAutoFillInterval seconds.
	/// </summary>
	public float rageBarAutoFillAmount = 0.25f;
	public float rageBarAutoFillInterval = 3f;
	/// <summary>
	/// With the defaults, DecreaseRageBar takes 1 every 2 s while the bar is above zero, against
	/// 0.25 every 3 s from the auto-fill. An auto-fill of 0.25 into an empty bar is wiped out on
	/// the next frame, so the timer alone does not build the bar up.
	/// </summary>
	public float rageBarDecreaseAmount = 1f;
	public float rageBarDecreaseInterval = 2f;
	/// <summary>
	/// Only ever rises: AddCombo copies currentCombo into it when exceeded, and ResetCombo leaves
	/// it alone.
	/// </summary>
	public int highestCombo = 0;
	public int currentCombo = 0;
	public int currentPoints = 0;

	/// <summary>
	/// Counted up and down by RegisterMonster and UnregisterMonster. A SPAWNING phase ends only
	/// after Spawning has finished its actions and this is at or below zero.
	/// </summary>
	public int monstersActive = 0;

	public enum Status
	{
		STARTING,
		SPAWNPIGS,
		BOOSTER,
		STARTWAVE,
		SPAWNING,
		WAITFORWAVEEND,
		GAMEOVER,
		COMPLETED
	}

	public Status status;
	/// <summary>
	/// These flags, together with waveCountdown, spawning and gameOver, keep the every-frame
	/// CheckStatus from starting a second copy of the coroutine for the current status.
	/// </summary>
	private bool starting;
	private bool spawningPigs;
	private bool selectingBooster;
	/// <summary>
	/// Raised while the booster selection is open, and cleared when the wave countdown begins.
	/// </summary>
	public bool shootingBlocked;
	public bool endless;

	public bool spawn;
	public bool spawnCompleted;
	public bool gameOver;
	public bool levelCompleted;
	/// <summary>
	/// Cleared by LostPig. LevelRating reads this and noPigTouched to decide the end-of-level
	/// bonuses.
	/// </summary>
	public bool noPigLost = true;
	public bool noPigTouched = true;
	public bool waveCountdown;
	public bool spawning;
	/// <summary>
	/// Set by Spawning after its last action. CheckStatus resolves the wave only when this is true
	/// and no monsters remain.
	/// </summary>
	public bool waiting;
	/// <summary>
	/// Number of waves started so far. CountdownWave increments it before spawning, so it reads N
	/// while wave N plays, and 0 means no wave has begun.
	/// </summary>
	public int wave;

	/// <summary>
	/// Set by CountdownWave and walked by Spawning.
	/// </summary>
	public Wave currentWave;
	public Transform spawnLeft;
	public Transform spawnRight;

	/// <summary>
	/// Counts down by Time.deltaTime whenever no drain happens, including while the bar is empty,
	/// so it can sit below zero and the next rage added is drained on the very next frame.
	/// </summary>
	private float currentRageBarDecreaseCooldown;

	public Level currentLevel;
				
	/// <summary>
	/// The first controller to run Start claims level, and any later one destroys its own
	/// GameObject.
	/// </summary>
	void Singelton ()
	{
		if (!level) {
			level = this;
		} else if (level != this) {
			Destroy (gameObject);
		}
	}

	/// <summary>
	/// The first Update after this acts on the STARTING status that PrepareLevel sets.
	/// </summary>
	void Start ()
	{
		Singelton ();
		PrepareLevel ();
	}

	void PrepareLevel ()
	{

        currentLevel = PlayerData.data.currentLevel;

		// Only ever switched on here, never back off.
		if (currentLevel.endlessLevel) {
			endless = true;
		}

		// Set Backgrounds
		if (currentLevel.clouds) {
			backgroundClouds.GetComponent<SpriteRenderer> ().sprite = currentLevel.clouds;
		} else {
			backgroundClouds.SetActive (false);
		}

		if (currentLevel.sky) {
			backgroundSky.GetComponent<SpriteRenderer> ().sprite = currentLevel.sky;
		}

		if (currentLevel.clouds) {
			backgroundClouds.GetComponent<SpriteRenderer> ().sprite = currentLevel.clouds;
		}					
		
		if (currentLevel.skyline) {
			backgroundSkyline.GetComponent<SpriteRenderer> ().sprite = currentLevel.skyline;
		}

		// Put Objects onto the Scene
		if (currentLevel.additionalObjects.Count > 0) {
			for (int i = 0; i < currentLevel.additionalObjects.Count; i++) {
				// Each extra object is placed at its stored x/y and scaled to 4, matching the
				// scale used for advice boxes.
				GameObject currentObj = Instantiate (currentLevel.additionalObjects [i].obj, new Vector2 (currentLevel.additionalObjects [i].pos.x, currentLevel.additionalObjects [i].pos.y), Quaternion.identity);
				currentObj.transform.localScale = new Vector3 (4, 4, 4);
			}
		}

		// Set Background Music
		if (currentLevel.backgroundMusic) {
            MusicController.musicController.PlayMusic(currentLevel.backgroundMusic, 0.25f);
		}

		// Set Pigs at Start
		pigsAtStart = currentLevel.pigsAtStart;
		InGameUI.ui.UpdatePigAmount ();		

		status = Status.STARTING;
		// This loop runs for the life of the object, whatever the status.
		StartCoroutine (RageBarAutoFill ());
	}

	void Update ()
	{		
		CheckStatus ();
		DecreaseRageBar ();
	}

	void DecreaseRageBar ()
	{
		// Drains only when the cooldown has run out and there is rage to drain. Otherwise it just
		// ticks the cooldown down.
		if (currentRageBarDecreaseCooldown <= 0 && rageBar > 0) {			
			rageBar -= rageBarDecreaseAmount;
			currentRageBarDecreaseCooldown = rageBarDecreaseInterval;

			// For example, 0.25 minus 1 gives -0.75, which is clamped to 0.
			if (rageBar < 0) {
				rageBar = 0;
			}
			InGameUI.ui.UpdateRageBar ();
		} else {			
			currentRageBarDecreaseCooldown -= Time.deltaTime;
		}
	}

	public void PauseGame ()
	{
		// With a time scale of 0, Time.deltaTime and every WaitForSeconds here stall, while loops
		// that yield null, such as SelectBooster, keep running each frame.
		Time.timeScale = 0.0f;
	}

	public void UnpauseGame ()
	{
		Time.timeScale = 1.0f;
	}

	void CheckStatus ()
	{		
		// Pig loss overrides every state except the two before and during pig spawning, so an
		// empty count at the start is not game over.
		if (currentPigAmount <= 0 && status != Status.STARTING && status != Status.SPAWNPIGS) {
			status = Status.GAMEOVER;
		}		

		switch (status) {
		case Status.STARTING:
			if (!starting) {
				StartCoroutine (Starting ());
			}
			break;
		case Status.SPAWNPIGS:
			if (!spawningPigs) {
				StartCoroutine (SpawnPigs ());
			}
			break;
		case Status.BOOSTER:						

			// Opens the selection unless this is the first booster (wave still 0) and the level
			// skips it. If a selection is already open, neither branch fires and the state simply
			// waits for BoosterSelected.
			if (!selectingBooster && (!currentLevel.skipFirstBooster || wave > 0)) {
				shootingBlocked = true;
				StartCoroutine (SelectBooster ());
			} else if (currentLevel.skipFirstBooster && wave == 0) {
				status = Status.STARTWAVE;
			}

			break;
		case Status.STARTWAVE:
			if (!waveCountdown) {
				shootingBlocked = false;
				StartCoroutine (CountdownWave ());
			}
			break;
		case Status.SPAWNING:
				
			if (!spawning) {                
				StartCoroutine (Spawning ());
			} else if(waiting && monstersActive <= 0) {                
                // For example, with 3 waves and endless off, the third countdown leaves wave at 3
                // and the level completes. Endless levels always go back to BOOSTER.
                if (wave == currentLevel.waves.Count && !endless) {
					status = Status.COMPLETED;
					// Clearing both flags lets the next SPAWNING phase start a fresh Spawning
					// coroutine.
					waiting = false;
					spawning = false;								
					StartCoroutine (LevelCompleted ());
				} else {
					status = Status.BOOSTER;	
					waiting = false;
					spawning = false;
				}
                
				
			}
			break;
		// Nothing to do here, because LevelCompleted was started on the transition.
		case Status.COMPLETED:
            break;
		case Status.GAMEOVER:
			if (!gameOver) {
				StartCoroutine (GameOver ());
			}
			break;
		}
	}

	/// <summary>
	/// Plays the current wave's actions strictly in order, waiting between them. ADVICE shows a box
	/// and waits 1.75 s, DELAY waits, and SPAWN creates objects. It sets waiting at the end but
	/// leaves spawning true until CheckStatus clears it.
	/// </summary>
	IEnumerator Spawning ()
	{		
		spawning = true;

		for (int i = 0; i < currentWave.actionList.Count; i++) {

			WaveAction currentAction = currentWave.actionList [i];

			switch (currentAction.actionType) {

			case WaveAction.ActionType.ADVICE:
				GameObject newAdvice = Instantiate (adviceBox, Vector2.zero, Quaternion.identity);
				// The Advice fields are filled right after Instantiate in the same frame, so they
				// are in place before that object's Start or Update runs, though after its Awake.
				newAdvice.GetComponent<Advice> ().playerInteractionPosition = currentAction.playerInteractionPosition;
                newAdvice.GetComponent<Advice>().playerInteraction = currentAction.playerInteraction;                
                newAdvice.transform.SetParent (InGameUI.ui.transform, false);
				newAdvice.GetComponent<RectTransform> ().localScale = new Vector3 (4, 4, 4);
				newAdvice.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (currentAction.advicePosition.x, currentAction.advicePosition.y);
				newAdvice.GetComponent<Advice> ().adviceText = currentAction.adviceText;
				newAdvice.GetComponent<Advice> ().arrowPosition = currentAction.arrowPosition;
				yield return new WaitForSeconds (1.75f);
                break;

                case WaveAction.ActionType.DELAY:
			        yield return new WaitForSeconds(currentAction.delayTime);
                break;

                case WaveAction.ActionType.SPAWN:

			        // Zero doubles as "no side chosen yet" for SWITCHING.
			        Vector2 spawnPosition = new Vector2(0, 0);

			        // One spawn type with a positive amount is repeated amount times. Otherwise
			        // each toSpawn entry is spawned once, so a single entry with amount 0 still
			        // spawns one object.
			        if (currentAction.amount > 0 && currentAction.toSpawn.Count == 1) {

				        // LEFT and RIGHT pick the side once for the whole action.
				        if (currentAction.position != WaveAction.PositionSelection.BOTH && currentAction.position != WaveAction.PositionSelection.SWITCHING && currentAction.position != WaveAction.PositionSelection.RANDOM) {
					        if (currentAction.position == WaveAction.PositionSelection.LEFT) {
						        spawnPosition = spawnLeft.position;
					        } else if (currentAction.position == WaveAction.PositionSelection.RIGHT) {
						        spawnPosition = spawnRight.position;
					        }
				        }

				        for (int j = 0; j < currentAction.amount; j++) {

                            // BOTH spawns a pair, one at each side, and uses up two of the amount
                            // through the extra j++. For example, amount 5 gives pairs at j = 0
                            // and j = 2, then a single object at j = 4.
                            if(currentAction.position == WaveAction.PositionSelection.BOTH && currentAction.amount - j >= 2)
                            {
                                GameObject currentSpawnedObjectBothA = Instantiate(SpawnableObjectsLibrary.spawnableObjectsLibrary.GetSpawnableObjectByType(currentAction.toSpawn[0].obj), spawnLeft.position, Quaternion.identity);
                                Equipment (currentSpawnedObjectBothA, currentAction.toSpawn[0].equip);
                                PredefinedPowerUp(currentSpawnedObjectBothA, currentAction.toSpawn[0].powerUpType);

                                GameObject currentSpawnedObjectBothB = Instantiate(SpawnableObjectsLibrary.spawnableObjectsLibrary.GetSpawnableObjectByType(currentAction.toSpawn[0].obj), spawnRight.position, Quaternion.identity);
                                Equipment (currentSpawnedObjectBothB, currentAction.toSpawn[0].equip);
                                PredefinedPowerUp (currentSpawnedObjectBothB, currentAction.toSpawn[0].powerUpType);

                                j++;

                                if(currentAction.intervalMax > 0) {
                                    yield return new WaitForSeconds (Random.Range (currentAction.interval, currentAction.intervalMax));
                                } else {
                                    yield return new WaitForSeconds (currentAction.interval);
                                }
                                continue;
                            }


                            // RANDOM rolls every spawn, SWITCHING only for its first spawn, and
                            // BOTH for a leftover single. Random.Range(1, 11) yields 1 to 10, so
                            // values up to 5 give a 50% chance of the left side.
                            if (currentAction.position == WaveAction.PositionSelection.RANDOM || currentAction.position == WaveAction.PositionSelection.SWITCHING && spawnPosition == new Vector2(0,0) || currentAction.position == WaveAction.PositionSelection.BOTH && currentAction.amount - j < 2) {												                                		
					            if (Random.Range (1, 11) <= 5) {
						            spawnPosition = spawnLeft.position;
					            } else {
						            spawnPosition = spawnRight.position;
					            }																
				            } else if (currentAction.position == WaveAction.PositionSelection.SWITCHING && spawnPosition != Vector2.zero) {
					            if (spawnPosition == (Vector2)spawnLeft.position) {
						            spawnPosition = spawnRight.position;
					            } else {						
						            spawnPosition = spawnLeft.position;
					            }
				            }

				            GameObject currentSpawnedObject = Instantiate (SpawnableObjectsLibrary.spawnableObjectsLibrary.GetSpawnableObjectByType (currentAction.toSpawn [0].obj), spawnPosition, Quaternion.identity);                            
				            Equipment (currentSpawnedObject, currentAction.toSpawn [0].equip);
                            PredefinedPowerUp(currentSpawnedObject, currentAction.toSpawn[0].powerUpType);

				            // When intervalMax is positive, the float Random.Range picks a wait
				            // between interval and intervalMax.
				            if (currentAction.intervalMax > 0) { 
					            yield return new WaitForSeconds (Random.Range (currentAction.interval, currentAction.intervalMax));
				            } else {
					            yield return new WaitForSeconds (currentAction.interval);
				            }
				        }
			        }
			        else
			        {
			        if (currentAction.position != WaveAction.PositionSelection.BOTH && currentAction.position != WaveAction.PositionSelection.SWITCHING && currentAction.position != WaveAction.PositionSelection.RANDOM) {
                        if (currentAction.position == WaveAction.PositionSelection.LEFT) {
                            spawnPosition = spawnLeft.position;
                        } else if (currentAction.position == WaveAction.PositionSelection.RIGHT) {
                            spawnPosition = spawnRight.position;
                        }                    
                    }

                    // j is advanced only inside the body. The BOTH pair branch adds 2, and every
                    // other case reaches the single spawn below and adds 1.
                    for (int j = 0; j < currentAction.toSpawn.Count;) { 
                        
                        if (currentAction.position == WaveAction.PositionSelection.RANDOM || currentAction.position == WaveAction.PositionSelection.SWITCHING && spawnPosition == Vector2.zero || currentAction.position == WaveAction.PositionSelection.BOTH && currentAction.toSpawn.Count - j < 2) {                                                
                            if (Random.Range(1, 11) <= 5) {
                                spawnPosition = spawnLeft.position;
                            } else {
                                spawnPosition = spawnRight.position;
                            }                                                                                       
                        } else if (currentAction.position == WaveAction.PositionSelection.SWITCHING && spawnPosition != Vector2.zero) {
                            if (spawnPosition == (Vector2)spawnLeft.position) {
                                spawnPosition = spawnRight.position;
                            } else {
                                spawnPosition = spawnLeft.position;
                            }
                        } else if (currentAction.position == WaveAction.PositionSelection.BOTH && currentAction.toSpawn.Count - j >= 2) {

                            GameObject currentSpawnedObjectLeft = Instantiate (SpawnableObjectsLibrary.spawnableObjectsLibrary.GetSpawnableObjectByType (currentAction.toSpawn [j].obj), spawnLeft.position, Quaternion.identity);
                            Equipment (currentSpawnedObjectLeft, currentAction.toSpawn [j].equip);
                            PredefinedPowerUp(currentSpawnedObjectLeft, currentAction.toSpawn[j].powerUpType);
                            j++;

                            GameObject currentSpawnedObjectRight = Instantiate (SpawnableObjectsLibrary.spawnableObjectsLibrary.GetSpawnableObjectByType (currentAction.toSpawn [j].obj), spawnRight.position, Quaternion.identity);
                            Equipment (currentSpawnedObjectRight, currentAction.toSpawn [j].equip);
                            PredefinedPowerUp(currentSpawnedObjectRight, currentAction.toSpawn[j].powerUpType);                  
                            j++;
               
                            if (currentAction.intervalMax > 0) { 
                                yield return new WaitForSeconds (Random.Range (currentAction.interval, currentAction.intervalMax));
                            } else {
                                yield return new WaitForSeconds (currentAction.interval);
                            }
                            continue;
                        }

                        // Covers every case except a BOTH pair, which was handled above with
                        // continue.
                        if (currentAction.position != WaveAction.PositionSelection.BOTH || currentAction.toSpawn.Count - j < 2) {
                            GameObject currentSpawnedObject = Instantiate (SpawnableObjectsLibrary.spawnableObjectsLibrary.GetSpawnableObjectByType (currentAction.toSpawn [j].obj), spawnPosition, Quaternion.identity);
                            Equipment (currentSpawnedObject, currentAction.toSpawn [j].equip);
                            PredefinedPowerUp(currentSpawnedObject, currentAction.toSpawn[j].powerUpType);
                            j++;
				            if (currentAction.intervalMax > 0) { 
                            yield return new WaitForSeconds (Random.Range (currentAction.interval, currentAction.intervalMax));
                            } else {
                                yield return new WaitForSeconds (currentAction.interval);
                            }
                        }
                    }
			    }
                break;
            }                        
		}
		// The short wait after this adds nothing to the wave; waiting alone signals CheckStatus
		// that all actions are done.
		waiting = true;
		yield return new WaitForSeconds(0.1f);
	}

	/// <summary>
	/// Returns the entry at index wave + 1, or null when there is none. For example, with 3 waves
	/// it returns waves[2] when wave is 1 and null when wave is 2.
	/// </summary>
	public Wave GetNextWave ()
	{
		if (currentLevel.waves.Count > wave + 1) {
			return currentLevel.waves [wave + 1];
		} else {
			return null;
		}
	}
		   
	/// <summary>
	/// Only objects with a Monster component are equipped. ARMOR, SHIELD and HEAVY_SHIELD all grant
	/// armor first, and the two shields then add their own shield on top.
	/// </summary>
	void Equipment (GameObject go, MonsterSetup.Equipment equipment)
	{
		if (go.GetComponent<Monster> ()) {
			if (equipment == MonsterSetup.Equipment.ARMOR || equipment == MonsterSetup.Equipment.SHIELD || equipment == MonsterSetup.Equipment.HEAVY_SHIELD) {
				go.GetComponent<Monster> ().TakeArmor ();
			}

			if (equipment == MonsterSetup.Equipment.HEAVY_SHIELD) {
				go.GetComponent<Monster> ().TakeHeavyShield ();
			} else if (equipment == MonsterSetup.Equipment.SHIELD) {
				go.GetComponent<Monster> ().TakeShield ();
			}
		}
	}

    /// <summary>
    /// RANDOM leaves the FlyingPig's own type as it is, and objects without a FlyingPig are
    /// ignored.
    /// </summary>
    void PredefinedPowerUp(GameObject go, PowerUp.powerUpType type)
    {
        if (go.GetComponent<FlyingPig>() && type != PowerUp.powerUpType.RANDOM)
        {
                go.GetComponent<FlyingPig>().type = type;
        }
    }

	/// <summary>
	/// Takes the wave at the current index before incrementing, so wave ends up as the 1-based
	/// number shown in the banner; past its last wave an endless level plays that one again.
	/// </summary>
	IEnumerator CountdownWave ()
	{
		currentWave = currentLevel.waves [Mathf.Min (wave, currentLevel.waves.Count - 1)];
		wave++;
		// Set before the first yield so the next frame's CheckStatus does not start a second
		// countdown. The whole sequence lasts 0.25 + 1 + 1 + 0.5 = 2.75 s before SPAWNING.
		waveCountdown = true;

		yield return new WaitForSeconds (0.25f);

		InGameUI.ui.ShowWaveCountdown ();
		InGameUI.ui.UpdateWaveBanner ("Wave " + wave);
		InGameUI.ui.UpdateWaveCountdown ("3..");
		yield return new WaitForSeconds (1.0f);
		InGameUI.ui.UpdateWaveCountdown ("3.. 2..");
		yield return new WaitForSeconds (1.0f);
		InGameUI.ui.UpdateWaveCountdown ("3.. 2.. 1..");
		yield return new WaitForSeconds (0.5f);
		InGameUI.ui.HideWaveCountdown ();
		InGameUI.ui.UpdateWaveBanner (string.Empty);
		InGameUI.ui.UpdateWaveCountdown (string.Empty);
		waveCountdown = false;
		status = Status.SPAWNING;
	}

	IEnumerator Starting ()
	{
		starting = true;

		yield return new WaitForSeconds (0.5f);

		starting = false;
		status = Status.SPAWNPIGS;
	}

	/// <summary>
	/// Each pig waits 0.4 to 0.9 s. Random.Range(0, 10) yields 0 to 9, so values 0 to 4 send half
	/// the pigs left.
	/// </summary>
	IEnumerator SpawnPigs ()
	{
		spawningPigs = true;

		for (int i = 0; i < pigsAtStart; i++) {

			yield return new WaitForSeconds (Random.Range (0.4f, 0.9f));

			Transform spawnPoint;

			if (Random.Range (0, 10) <= 4) {
				spawnPoint = spawnLeft;
			} else {
				spawnPoint = spawnRight;
			}

			Instantiate (pig, spawnPoint.position, Quaternion.identity);
			RegisterPig ();
		}
		yield return new WaitForSeconds (0.5f);
		spawningPigs = false;
		// spawningPigs is cleared before the switch, so a later return to SPAWNPIGS would run this
		// again.
		status = Status.BOOSTER;
	}

	/// <summary>
	/// Polls each frame until BoosterSelected clears the flag. shootingBlocked stays on until
	/// STARTWAVE begins.
	/// </summary>
	IEnumerator SelectBooster ()
	{
		selectingBooster = true;

		InGameUI.ui.ShowBoosterSelection ();

		while (selectingBooster) {						
			yield return null;
		}
	}

	/// <summary>
	/// Switches to STARTWAVE even if no selection was open.
	/// </summary>
	public void BoosterSelected ()
	{
		selectingBooster = false;
		status = Status.STARTWAVE;
	}

	public void AddPoints (int amount)
	{				
		currentPoints += amount;	
		InGameUI.ui.UpdatePoints ();
	}

	public void RegisterMonster ()
	{
		monstersActive += 1;
	}

	public void UnregisterMonster ()
	{		
		// Not clamped, so the count can drop below zero. CheckStatus compares it with <= 0.
		monstersActive -= 1;
	}

	public void SetPoints (int amount)
	{
		currentPoints = amount;
		InGameUI.ui.UpdatePoints ();
	}

	public void AddCombo (int amount)
	{
		currentCombo += amount;

		if (currentCombo > highestCombo) {
			highestCombo = currentCombo;
		}

		InGameUI.ui.UpdateCombo (currentCombo);
	}

	public void ResetCombo ()
	{
		currentCombo = 0;
		InGameUI.ui.UpdateCombo (currentCombo);
	}
			
	void CheckGameOver ()
	{
		if (currentPigAmount <= 0 && !gameOver) {					
			StartCoroutine (GameOver ());	
		}						
	}

	/// <summary>
	/// If a transformation is active it is ended first and given a second to play out. gameOver is
	/// set before that wait, so CheckStatus does not start this coroutine again in the meantime.
	/// </summary>
	IEnumerator GameOver ()
	{
		gameOver = true;
		if (Herrmann.herrmann.schwermann) {
			Herrmann.herrmann.EndTransformation ();
			yield return new WaitForSeconds (1.0f);
		}
		Herrmann.herrmann.LoseAnimation ();
		gameOverSpotlight.SetActive (true);
        MusicController.musicController.audioSrc.Stop();
		yield return new WaitForSeconds (0.75f);

		InGameUI.ui.ShowGameOverUI ();
	}

	/// <summary>
	/// Clamped at zero: with 2 pigs, LostPig(3) leaves 0, not -1.
	/// </summary>
	public void LostPig (int amount = 1)
	{
		noPigLost = false;
		currentPigAmount -= amount;

		if (currentPigAmount < 0) {
			currentPigAmount = 0;
		}

		InGameUI.ui.UpdatePigAmount ();
	}

	public void RegisterPig ()
	{
		currentPigAmount++;
		InGameUI.ui.UpdatePigAmount ();
	}

	/// <summary>
	/// Acts only if the game was not lost and no monsters remain. It unlocks the following levels,
	/// records walkTo, flags congratz on the final level, shows the UI, and plays the win animation
	/// 0.75 s later.
	/// </summary>
	IEnumerator LevelCompleted ()
	{

		if (!gameOver && monstersActive <= 0) {
			if (Herrmann.herrmann.schwermann) {
				Herrmann.herrmann.EndTransformation ();
				yield return new WaitForSeconds (0.75f);
			}
			PlayerData.data.UnlockNextLevels (currentLevel.levelId);
			PlayerData.data.walkTo = currentLevel.levelId;
			levelCompleted = true;

			if(currentLevel.finalLevel) {
				PlayerData.data.congratz = true;
			}

			InGameUI.ui.ShowLevelCompletedUI ();

			yield return new WaitForSeconds (0.75f);

            Herrmann.herrmann.WinAnimation();   
		}
	}

    IEnumerator RageBarAutoFill()
    {
        while (true)
        {
            // Uses scaled time, so pausing also pauses the fill.
            yield return new WaitForSeconds(rageBarAutoFillInterval);
            AddRage(rageBarAutoFillAmount);
        }
    }
		
	/// <summary>
	/// Does nothing while Herrmann.herrmann.schwermann is set. The sound plays only on crossing
	/// into full: with max 100, 99.8 + 0.25 plays it and clamps to 100, and a later add at 100 does
	/// not.
	/// </summary>
	public void AddRage (float value)
	{
		if (!Herrmann.herrmann.schwermann) {

			if (rageBar < rageBarMax && rageBar + value >= rageBarMax) {
				AudioPlayer.audioPlayer.PlaySound (rageBarReadySound, 1.0f);
			}

			rageBar += value;

			if (rageBar > rageBarMax) {
				rageBar = rageBarMax;
			}	

			InGameUI.ui.UpdateRageBar ();
		}
	}

	/// <summary>
	/// Fills the bar and plays the ready sound, or, while schwermann is set, resets
	/// transformationTimeLeft to the full transformationTime instead.
	/// </summary>
	public void AddRage (bool maxOut)
	{
		if (!Herrmann.herrmann.schwermann) {

			rageBar = rageBarMax;				
			AudioPlayer.audioPlayer.PlaySound (rageBarReadySound, 1.0f);

			InGameUI.ui.UpdateRageBar ();
		} else {

			Herrmann.herrmann.transformationTimeLeft = Herrmann.herrmann.transformationTime;
		}

	}

	public void CountDownAxeplode (float timeLeft, float maxTime)
	{		
		// Maps the remaining fraction onto 0 to 100: 3 s left of 6 gives 50.
		rageBar = 100 * timeLeft / maxTime;
		InGameUI.ui.UpdateRageBar ();
	}

	public void EmptyRage ()
	{
		rageBar = 0;
		InGameUI.ui.UpdateRageBar ();
	}
}
