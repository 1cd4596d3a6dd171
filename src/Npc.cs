/*
 * Base NPC behaviour. Awake loads or creates the NPC's game state by GameObject name and restores
 * its pose. Update drains energy and satiety and drives animation, and LateUpdate turns the head
 * toward a moving gaze target. An async Routine loops through need-driven errands (sleep, eat,
 * rest, entertainment, warmth) and idle moves. Every errand awaits Delay, ReachDestination or
 * WaitUntil calls tied to one CancellationTokenSource, so stopping or pausing ends a pass by
 * cancelling it. Interaction callbacks pause the routine while the player is near, run the
 * overridable OnNpcInteractionStart dialogue and resume afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using System;
using System.Threading;
using Cysharp.Threading.Tasks;
using Garleria;

public class Npc : MonoBehaviour
{
	/// <summary>
	/// Moving turns the agent on and the obstacle off, and switches them back when done.
	/// </summary>
	[HideInInspector] public NavMeshAgent agent;
	[HideInInspector] public NavMeshObstacle obstacle;
	[HideInInspector] public Animator animator;
	[HideInInspector] public bool moving;
	/// <summary>
	/// The same object as the entry in Game.Instance.state.npcs, so writes here change that list's
	/// entry.
	/// </summary>
	public GameState.NpcState state;
	/// <summary>
	/// Read only when no stored state exists yet; otherwise the stored spawned flag wins.
	/// </summary>
	public bool alreadySpawned;
	public Camp camp;
	/// <summary>
	/// Routine acts on tiredness, hunger or entertainment only when the matching role is listed
	/// here.
	/// </summary>
	public List<Buildable.Role> buildingsWanted;
	public Buildable currentBuilding;

	//Routine data
	public bool enableRoutine;
	private Interactable inter;
	private Transform gaze;
	private Transform head;
	/// <summary>
	/// A copy of the Gaze transform made in Awake and parented to the NPC, used as the resting look
	/// target.
	/// </summary>
	private Transform initialGaze;
	public RoutineState routineState;
	private bool talking;
	public enum RoutineState
    {
		stopped,
		paused,
		started
    }


	//Routine
	CancellationTokenSource cts = null;



	void Awake()
	{
		// States are matched by GameObject name. A new one starts at the "default" block, with
		// energy and satiety random in 1–3 and happiness 0.
		state = Game.Instance.state.npcs.Find(i => i.name == name);
		if (state == null)
		{
			state = new GameState.NpcState();
			state.name = name;
			state.spawned = alreadySpawned;
			state.dialogueBlock = "default";
			state.energy = UnityEngine.Random.Range(1f, 3f);
			state.satiety = UnityEngine.Random.Range(1f, 3f);
			state.happiness = 0;
			state.position = transform.position;
			state.rotation = transform.rotation;
			state.mode = Modes.idling;
			Game.Instance.state.npcs.Add(state);
		}

		// Applying the stored pose restores the NPC to its last recorded place.
		transform.position = state.position;
		transform.rotation = state.rotation;
		head = gameObject.transform.Find("Rig/Hips/Spine/Head");
		gaze = gameObject.transform.Find("Gaze");
		initialGaze = Instantiate(gaze, transform);
		agent = GetComponent<NavMeshAgent>();
		obstacle = GetComponent<NavMeshObstacle>();
		animator = GetComponent<Animator>();
		inter = GetComponent<Interactable>();

		// Deactivating calls OnDisable, and so StopRoutine, before Start has ever run.
		if (!state.spawned)
		{
			gameObject.SetActive(false);
		}
	}

	void Start()
	{
		StartRoutine();
	}

	void Update()
	{
		UpdateData();
	}

	void LateUpdate()
	{
		Gaze();
	}

	void OnDisable()
	{
		StopRoutine();
	}

	void OnDestroy()
	{
		StopRoutine();
	}

	public void UpdateData()
	{
		// Copying the pose every frame keeps the stored position current.
		state.position = transform.position;
		state.rotation = transform.rotation;

		// Energy falls 0.1 per scaled second while idling and rises 0.1 otherwise, staying within
		// 0–3. From 1, idling reaches 0 after 10 seconds.
		if (state.mode == Modes.idling)
		{
			state.energy = Mathf.Max(0, state.energy - Time.deltaTime * Time.timeScale * 0.1f);
		}
		else
		{
			state.energy = Mathf.Min(3, state.energy + Time.deltaTime * Time.timeScale * 0.1f);
		}
		// Satiety only falls, at 0.02 per second, so 2 reaches 0 after 100 seconds and makes the
		// NPC hungry.
		state.satiety = Mathf.Max(0, state.satiety - Time.deltaTime * Time.timeScale * 0.02f);

		// The animator gets speed as velocity/2, so 3 gives 1.5. When the NPC is still, speed
		// resets to 1.
		moving = agent.velocity.magnitude > 0.33f;
		animator.SetBool("moving", moving);
		if (moving)
		{
			animator.SetFloat("speed", agent.velocity.magnitude / 2.0f);
		}
		else
		{
			animator.SetFloat("speed", 1f);
		}

		Blink();
	}

	public void StartRoutine()
	{
		// The enableRoutine flag gates start, resume and stop alike, so an NPC with it off never
		// touches its agent or token here.
		if (!enableRoutine)
		{
			return;
		}


		// A non-null cts means a routine already owns the token, so a second loop is refused.
		if (cts != null)
		{
			Debug.LogWarning(name + ": routine already started");
			return;
		}
		SetCancellationToken();
		routineState = RoutineState.started;
		// Started without awaiting; a cancelled pass ends inside Routine and does not reach the
		// caller.
		Routine();
	}

	public void PauseRoutine()
	{
		// StopRoutine writes stopped, so paused is set after it; ResumeRoutine restarts only from
		// paused.
		if (routineState == RoutineState.started)
		{
			StopRoutine();
			routineState = RoutineState.paused;
		}
	}

	public void ResumeRoutine()
	{
		if (!enableRoutine)
		{
			return;
		}

		if (routineState == RoutineState.paused)
		{
			// Set again because StartRoutine returns early without touching the state when cts is
			// still set.
			StartRoutine();
			routineState = RoutineState.started;
		}
	}

	public void StopRoutine()
	{
		if (!enableRoutine)
		{
			return;
		}


		// Cancelling makes every pending Delay or WaitUntil on this token throw
		// OperationCanceledException, which ends the running pass.
		if (cts != null)
		{
			cts.Cancel();
			cts.Dispose();
		}
		cts = null;
		routineState = RoutineState.stopped;
		// The NPC goes back to being a static obstacle in idle pose, whatever step it was in.
		agent.enabled = false;
		obstacle.enabled = true;
		SetMode(Modes.idling);
	}

	public void SetCancellationToken()
	{
		// Replaces cts without cancelling any earlier source.
		cts = new CancellationTokenSource();
	}



	//Interaction
	public virtual async UniTaskVoid OnInteractionStart(Interactable interactable)
	{
		// Freezes the player for the whole interaction. A sleeping NPC only speaks a line, which
		// is not awaited, and one in a building does nothing.
		var player = Game.Instance.player;
		player.controller.freeze = true;

		if(state.mode == Modes.sleeping)
        {
			Talk("sleeping");
        }

		else if (currentBuilding == null)
		{
			if(state.mode != Modes.sitting)
            {
				// Zeroing y turns the NPC toward the player without tilting it.
				var flattenVector = new Vector3(1, 0, 1);
				transform.forward = Vector3.Scale(player.transform.position - transform.position, flattenVector);
			}
			// Any exception, cancellation included, is swallowed so the player is always unfrozen
			// and the interaction ended. The met flag is set only when the dialogue completes.
			try
			{
				await OnNpcInteractionStart(interactable);
				state.met = true;
			}
			catch
			{
				//do nothing
			}
		}

		player.controller.freeze = false;
		interactable.InteractionEnd();
	}

	public virtual void OnInteractionEnter(Interactable interactable)
	{
		// NPCs busy in a building or asleep keep their routine. Others pause until
		// OnInteractionEnd resumes them.
		if(currentBuilding != null)
        {
			return;
		}
		if(state.mode == Modes.sleeping)
        {
			return;
		}
		PauseRoutine();
		if (state.met)
        {
			interactable.captionBlock = "captionMet";
        }
        else
        {
			interactable.captionBlock = "caption";
		}
    }

	public virtual void OnInteractionExit(Interactable interactable)
    {
		interactable.InteractionEnd();
    }

	public virtual void OnInteractionEnd()
    {
		ResumeRoutine();
    }

	public virtual async UniTask OnNpcInteractionStart(Interactable interactable)
	{
		// Shows the current block and stores the answer as the next block, so each talk continues
		// from the previous one.
		var answer = await interactable.DialogueStart(state.dialogueBlock);
		state.dialogueBlock = answer;
	}




	//Commands
	public async UniTask Routine()
	{
		// Each pass waits 1.5–3 s, then handles at most one need, checked in this order: night,
		// hunger, tiredness, entertainment, then a cold evening. It ends with one idle move.
		await Delay(UnityEngine.Random.Range(1500, 3000));

		bool isTired = buildingsWanted.Contains(Buildable.Role.rest) && state.energy <= 0;
		bool isHungry = buildingsWanted.Contains(Buildable.Role.eat) && state.satiety <= 0;
		// Entertainment is a fresh 25% roll on every pass.
		bool wantsToEntertain = buildingsWanted.Contains(Buildable.Role.entertain) && UnityEngine.Random.value < 0.25f;
		bool isNight = !Game.Instance.weather.isDay;
		bool isColdInTheMorning = Game.Instance.weather.isEvening;


		if (isNight)
		{
			await Talk("goingToSleep");
			var (place, spot) = await FindPlace(Buildable.Role.sleep);
			// With no free sleep spot, the NPC loses happiness and sleeps on open ground near
			// camp, within ±3.5 units on x and z.
			if (spot != null)
			{
				place.Stay(this);
				await Sleep();
				place.Leave(this);
			}
			else
			{
				await Talk("noPlaceToSleep");
				SetHappiness(-1);
				await ReachDestination(camp.transform.position + RandomPos(7));
				await Talk("sleepingOnGround");
				await Sleep();
			}
		}
		else if (isHungry)
		{
			await Talk("hungry");
			var (place, spot) = await FindPlace(Buildable.Role.eat);
			if (spot != null)
			{
				place.Stay(this);
				await Talk("buyingFood");
				await Delay(4000);

				// One coin, plus one more on 35% of visits when the chef skill is owned.
				int coins = 1;
				if(Game.Instance.state.skills.Contains(Game.SkillID.chef) && UnityEngine.Random.value > 0.65f)
                {
					coins++;
                }

				place.AddCoins(coins);
				state.satiety += 2;
				await Talk("boughtFood");
				SetHappiness(1);
				place.Leave(this);
				await ReachDestination(place.transform.position + RandomPos(4));
			}
			else
			{
				await Talk("noPlaceToEat");
				SetHappiness(-1);
			}
		}
		else if (isTired)
		{
			await Talk("tired");
			var (place, spot) = await FindPlace(Buildable.Role.rest);
			if (spot != null)
			{
				place.Stay(this);
				// Sitting keeps the NPC idle-free, so energy rises 0.1 per second; from 0 it
				// passes 2 after about 20 seconds.
				SetMode(Modes.sitting);
				// Waits until energy passes 2; a pause cancels it with the rest of the routine.
				await UniTask.WaitUntil(() => state.energy > 2, PlayerLoopTiming.Update, cts.Token);
				place.Leave(this);
				SetMode(Modes.idling);
				await Talk("leaving");
			}
			else
			{
				await Talk("noPlaceToRest");
				SetMode(Modes.sitting);
				await UniTask.WaitUntil(() => state.energy > 2, PlayerLoopTiming.Update, cts.Token);
				SetMode(Modes.idling);
			}
		}
		else if (wantsToEntertain)
		{
			var (place, spot) = await FindPlace(Buildable.Role.entertain);
			if (spot != null)
			{
				place.Stay(this);
				SetMode(Modes.sitting);
				await Delay(UnityEngine.Random.Range(3000, 6000));
				await Talk("positiveExclamation");
				SetHappiness(1);
				await Delay(UnityEngine.Random.Range(5000, 10000));
				place.Leave(this);
				SetMode(Modes.idling);
			}
			else
			{
				await Talk("bored");
			}
		}
		else if (isColdInTheMorning && !camp.state.fireBurning)
		{
			// Applies only in the evening with the camp fire out; the NPC walks back near camp.
			await Talk("cold");
			await ReachDestination(camp.transform.position + RandomPos(7));
		}


		// 35% of passes stay put; of those, 75% sit for 5–15 s. Overall that makes 65% walk,
		// 26.25% sit and 8.75% idle for 5–10 s.
		var goSomewhereElse = UnityEngine.Random.value > 0.35f;
		var sitAroundNearby = UnityEngine.Random.value > 0.25f;
		
		if(goSomewhereElse)
		{
			await ReachDestination(camp.transform.position + RandomPos(20));
		}
		else if(sitAroundNearby)
        {
			SetMode(Modes.sitting);
			await Delay(UnityEngine.Random.Range(5000, 15000));
			SetMode(Modes.idling);
		}
        else
        {
			SetMode(Modes.idling);
			await Delay(UnityEngine.Random.Range(5000, 10000));
        }

        // The routine loops by starting itself again after each pass, without awaiting it.
        Routine().Forget();
	}
	public static int maxHappiness = 20;

	public void SetHappiness(float value)
    {
		// Happiness stays in 0–20, so 19.5 + 1 gives 20 and 0 − 1 stays 0. Only gains show a happy
		// icon, and only within sight.
		state.happiness += value;
		state.happiness = Mathf.Clamp(state.happiness, 0, maxHappiness);

		if(InSight() && value > 0)
        {
			var captionObject = Instantiate(Game.Instance.refs.captionIcon.gameObject);
			var icon = captionObject.GetComponent<CaptionIcon>();
			icon.icon = CaptionIcon.Icon.happy;
			icon.position = transform.position + Vector3.up;
			captionObject.transform.SetParent(Game.Instance.captionsContainer.transform);
		}
    }

	public async UniTask Sleep()
    {
		SetMode(Modes.sleeping);
		// Animator layer 1 is weighted out while asleep and restored on waking.
		animator.SetLayerWeight(1, 0);

		await Delay(2000);

		var sleepfx = Instantiate(Game.Instance.refs.sleepFX, inter.captionPosition.position, Quaternion.identity);

		// Sleeps until daytime, then waits a further random 0–10 s before waking.
		await UniTask.WaitUntil(() => Game.Instance.weather.isDay, PlayerLoopTiming.Update, cts.Token);
		await Delay(UnityEngine.Random.Range(0, 10000));
		SetMode(Modes.idling);
		Destroy(sleepfx);
        animator.SetLayerWeight(1, 1);
		await Talk("wakingUp");
		await Delay(2000);
    }

	/// <summary>
	/// Picks a random eligible building and walks to its first free spot. On arrival it checks that
	/// the building still exists, that the spot's spawn has not moved and that a spot is still
	/// free; otherwise it starts over with a new pick. Returns (null, null) when no building
	/// qualifies.
	/// </summary>
	private async UniTask <(Buildable,Buildable.Spot)> FindPlace(Buildable.Role buildingRole)
    {
		var building = FindBuildingByRole(buildingRole);
		if(building == null)
        {
			return (null, null);
        }
		var spot = building.spots.Find(s => s.occupant == null);
		if (spot == null)
        {
			return (null, null);
		}

		Vector3 destination = spot.spawn.position;
		await ReachDestination(spot.spawn.position);

		bool buildingStillExists = FindObjectsOfType<Buildable>().ToList().Contains(building);
		bool destinationWasTheSame = buildingStillExists && destination == spot.spawn.position;


		// The spot returned is the first one free after arrival, which can differ from the one
		// walked to.
		spot = building.spots.Find(s => s.occupant == null);
		if (spot != null && buildingStillExists && destinationWasTheSame)
		{
			return(building, spot);
		}
		else
		{
			return await FindPlace(buildingRole);
		}
    }

	private Buildable FindBuildingByRole(Buildable.Role buildingRole)
	{
		// A building qualifies with a matching role, within 10 units of camp, a free spot, an
		// active state and no editing in progress.
		List<Buildable> buildings = new List<Buildable>();

		foreach (Buildable building in FindObjectsOfType<Buildable>().ToList())
		{
			bool inGoodRole = building.role == buildingRole;
			bool inRange = Vector3.Distance(building.transform.position, camp.transform.position) < 10f;
			bool isAvailable = building.spots.Count > 0 && building.spots.Any(s => s.occupant == null);

			if (inGoodRole && inRange && isAvailable && building.state.active && !building.editing)
			{
				buildings.Add(building);
			}
		}

		// Sorting by fresh GUIDs shuffles the list, so First is a random pick.
		buildings = buildings.OrderBy(a => Guid.NewGuid()).ToList();

		if (buildings.Count == 0)
			return null;
		else
			return buildings.First();
	}

	public async UniTask ReachDestination(Vector3 destination)
	{
		// The obstacle is switched off and 100 ms pass before the agent is enabled.
		obstacle.enabled = false;
		await Delay(100);
		agent.enabled = true;
		agent.SetDestination(destination);
		// Waits on the routine's token, so a stop mid-walk throws here and leaves restoring the
		// agent and obstacle to StopRoutine.
		await UniTask.WaitUntil(() => HasNavMeshAgentReachedDestination(), PlayerLoopTiming.Update, cts.Token);
		agent.enabled = false;
		obstacle.enabled = true;
	}

	public async UniTask Talk(string block)
	{
		// Without a dialogue system the call only logs and returns at once, with no caption or
		// delay.
		if(inter.dialogueSystem == null)
        {
			Debug.Log("Dialogue not ready: " + inter.name + " - " + block);
			return;
        }

		talking = true;

		// Switches to the requested block just long enough to take one line, then restores the
		// NPC's own block so player conversations are unaffected.
		inter.dialogueSystem.SetActiveBlock(block, Game.Instance.settings.language.ToString());
		var speech = inter.dialogueSystem.Talk();
		inter.dialogueSystem.SetActiveBlock(state.dialogueBlock, Game.Instance.settings.language.ToString());


		// The caption lasts sentence length/20 seconds, at least 1.5 s, so 60 characters give 3 s.
		var captionDuration = Mathf.Max(1.5f, speech.sentence.Length / 20f);
		if(InSight())
        {
			Game.Instance.CreateCaption(speech.sentence, inter.captionPosition.position, captionDuration);
		}
		await Delay(Convert.ToInt32(captionDuration * 1000));

		talking = false;
	}

	public bool InSight()
    {
		// Within 7 units counts as in sight for captions and icons.
		return Vector3.Distance(Game.Instance.player.transform.position, transform.position) < 7;
    }

	public async UniTask Delay(int duration)
	{
		// Every routine delay shares the token, so StopRoutine cuts any of them short.
		await UniTask.Delay(duration, cancellationToken: cts.Token);
	}

	public void SetMode(Modes m)
	{
		state.mode = m;
		if (animator != null)
			animator.SetInteger("mode", (int)state.mode);
	}

	public enum Modes
	{
		idling,
		sitting,
		sleeping
	}

	public Vector3 RandomPos(float range = 10f)
	{
		// Each horizontal axis spans ±range/2 and y is 0, so 7 gives −3.5 to 3.5.
		return new Vector3(UnityEngine.Random.Range(range / -2, range / 2), 0, UnityEngine.Random.Range(range / -2, range / 2));
	}

	public bool HasNavMeshAgentReachedDestination()
	{
		// A missing agent or one off the NavMesh counts as not arrived, so callers keep waiting.
		if (agent == null)
			return false;

		if (!agent.isOnNavMesh)
			return false;

		// Arrived means no path pending, within stopping distance, and either no path left or zero
		// velocity.
		if (!agent.pathPending)
		{
			if (agent.remainingDistance <= agent.stoppingDistance)
			{
				if (!agent.hasPath || agent.velocity.sqrMagnitude == 0f)
				{
					return true;
				}
			}
		}
		return false;
	}




	public void Gaze()
	{
		// The gaze does nothing without a Gaze child and while asleep.
		if (gaze == null)
		{
			return;
		}
		if (state.mode == Modes.sleeping)
		{
			return;
		}

		var player = Game.Instance.player;

		//Randomly change looking at player or not
		if (UnityEngine.Random.value > 0.996)
		{
			// Each frame has a 0.4% chance to toggle whether the NPC looks at the player.
			lookAtMe = !lookAtMe;
		}

		//Randomly change gaze direction
		var changeGaze = UnityEngine.Random.value > (talking ? 0.97f : 0.992f);

		//Check if player is near
		var playerIsNear = Vector3.Distance(player.transform.position, transform.position) < 3.5f;

		//Check if is in Npc's field of view
		var dirToPlayer = player.head.transform.position - head.position;
		// The angle is measured from the body's forward, so 80° gives a 160° cone of view.
		var angleToPlayer = Vector3.Angle(transform.forward, dirToPlayer);

		// The resting target is raised to head height so the idle look stays level.
		var originalLookPos = initialGaze.position;
		originalLookPos.y = head.position.y;

		var lookPos = originalLookPos;

		// The player's head becomes the target only within 3.5 units, inside the cone and while
		// lookAtMe is on.
		if (playerIsNear && angleToPlayer < 80f && lookAtMe)
        {
			lookPos = player.head.transform.position;
		}

		if (changeGaze)
        {
			// A new offset is picked with a 3% chance per frame while talking and 0.8% otherwise.
			gazeRandom = RandomPos(0.5f);
			gazeRandom.y *= 0.1f;
		}

		// Easing with factor 2·deltaTime moves the gaze a fraction of the way each frame instead
		// of snapping.
		gaze.position = Vector3.Lerp(gaze.position, lookPos + gazeRandom, Time.deltaTime * Time.timeScale * 2f);
		head.LookAt(gaze);
	}

	Vector3 gazeRandom;
	bool lookAtMe;
	public void Blink()
    {
		// A 1% chance per frame, skipped while asleep.
		var blink = UnityEngine.Random.value > 0.99f;
		if (state.mode != Modes.sleeping && blink)
        {
			animator.SetTrigger("blink");
		}
	}


}
