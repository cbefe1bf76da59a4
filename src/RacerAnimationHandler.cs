/*
 * Holds inspector-configured animation actions for racer events and applies them to a
 * RacerAnimationManager's animator, particles, sounds and hand-held item. Each event is an
 * ActionHolder field whose actions array InterpretAction runs in order; an action can briefly
 * block itself per animator through the BlockAction coroutine. Awake registers the component as
 * the static instance, keeps its GameObject across scene loads and indexes itemAnimations by
 * ItemType, which PlayItemUseAnim and ItemHasSpecialAnimation then read. LoadSetup separately
 * sorts the holders into named SubSelection groups. The static trigger arrays let the particle and
 * sound trigger name lists be copied out of one handler and back into another.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class RacerAnimationHandler : MonoBehaviour
{
	/// <summary>
	/// Class used to load custom Actions via drageble elements. Useful for testing
	/// </summary>
	[System.Serializable]
	public class ActionHolder
	{
		public bool open;
		/// <summary>
		/// Run in array order by InterpretAction, so a later entry can override an animator
		/// parameter set by an earlier one.
		/// </summary>
		public RacerAnimationHandler.AnimationAction[] actions;
		public string name="none";

		/// <summary>
		/// Only the name is set here; the actions array is filled elsewhere.
		/// </summary>
		public ActionHolder(string n)
        {
			name = n;
        }
	}

	/// <summary>
	/// Class used to load editor content
	/// </summary>
	public class SubSelection
    {
		public bool open;
		public string name = "_";
		public RacerAnimationHandler.ActionHolder[] actions = new ActionHolder[0];

		/// <summary>
		/// Through params, the given holders become the array itself and replace the empty default,
		/// so a call with only a name yields an empty group. Unassigned holder fields are passed in
		/// as they are, so entries can be null.
		/// </summary>
		public SubSelection(string n, params ActionHolder[] newActions)
        {
			name = n;
			actions = newActions;
        }
    }

	/// <summary>
	/// By this script, there are two different "types" that can be used for accessing the Animator and/or the objects settled in the Hirarchy
	/// </summary>
	public enum ActionType
	{
		/// <summary>
		/// The first four values write an Animator parameter whose name is the action's name;
		/// StartParticle, EndParticle and PlaySound pass that name to the manager, and StopSounds
		/// ignores it.
		/// </summary>
		trigger, changeBool, changeFloat, changeInt, StartParticle, EndParticle, PlaySound, StopSounds
	}

	/// <summary>
	/// Most animations can be triggered or interupted by other Actions. In this case, these Animations can be downwards overwritten.
	/// stopOverriding will not interupt items being shown on hand, but making them visibile if they were displayed (after the Action was recieved) before.
	/// OverrideItemHolding will hiding items being shown on hand.
	/// All other Actions dont overwrite or interput things shown on the Racers hands.
	/// </summary>
	public enum OverrideType
    {
		/// <summary>
		/// With none, InterpretAction leaves the hand item untouched.
		/// </summary>
		none, overrideItemHolding, stopOverridingItemHolding
    }

	/// <summary>
	/// Main Part of this class. By this clas, Configurations und editor options will be provided.
	/// </summary>
	[System.Serializable]
	public class AnimationAction
	{
		public int selection_old;
		public int selection;
		/// <summary>
		/// Read as the Animator parameter name, particle name or sound name, depending on
		/// actionType.
		/// </summary>
		public string name;
		public RacerAnimationHandler.ActionType actionType;

		/// <summary>
		/// Read only when actionType is changeBool.
		/// </summary>
		public bool changeBool;
		/// <summary>
		/// Used for changeFloat as is and for changeInt after a cast that truncates toward zero, so
		/// 2.7 becomes 2 and -1.5 becomes -1.
		/// </summary>
		public float changeValue;

		/// <summary>
		/// Animators for which this action is blocked right now. The action object belongs to the
		/// handler, so every racer that runs it shares this list.
		/// </summary>
		[HideInInspector]
		public List<Animator> blockedAnimators = new List<Animator>();

		/// <summary>
		/// A value above zero blocks the action for that many seconds after it runs; zero or less
		/// never blocks.
		/// </summary>
		public float blockThisForSeconds;

		public OverrideType overrideItemInHand;
		/// <summary>
		/// Passed to ShowItemInHand together with the show or hide flag.
		/// </summary>
		public float overrideTime;

		public bool dropedDown;

		/// <summary>
		/// A match skips the action in InterpretAction for this animator only; other animators can
		/// still run it.
		/// </summary>
		public bool IsBlockedForAnimator(Animator animator)
        {
			return blockedAnimators.Contains(animator);
        }
	}

	/// <summary>
	/// Same as AnimationAction, but triggered by using an item. For Example the AnimationItem is throw item forward etc
	/// </summary>
	[System.Serializable]
	public class AnimationActionItemUse : AnimationAction
	{
		/// <summary>
		/// This is the key for the handler's item-animation dictionary. Several actions may share a
		/// type.
		/// </summary>
		public ItemType type;
	}

	/// <summary>
	/// Instance-Object to call this files methods from anywhere. Part of Singleton-Model
	/// </summary>
	public static RacerAnimationHandler instance;

	/// <summary>
	/// The Item the Characters will carry on their hand
	/// </summary>
	public GameObject HandHeldItemPrefab;

	#region EDITOR (AnimationBehaviour), EDITOR (KEY MAPPING)


	#region (HIT)

	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_wasHitStart;
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_wasHitStartFront;
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_wasHitStartBack;
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_wasHitEnd;

	#endregion

	#region (BOUNCE)

	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_wasBouncedFromRight;
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_wasBouncedFromRightWithForce;
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_wasBouncedFromLeft;
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_wasBouncedFromLeftWithForce;
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_wallBounceFromRight;
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_wallBounceFromLeft;

	#endregion

	#region (Player-Feedback)
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_hasHitSomeone;
	#endregion

	#region (POSITIVE STATES)

	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_startDrivingInWater;
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_endDrivingInWater;

	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_startShield;
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_endShield;

	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_startBoost;
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_endBoost;
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_startBoostPlus;

	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_startFire;
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_endFire;

	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_startAutopilot;
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_endAutopilot;
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_startAutopilotPlus;
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_endAutopilotPlus;

	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_getHitByOilStart;
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_openItemSockets;
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_closeItemSockets;
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_getHitByOilEnd;
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_slideFromOilEnd;

	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_startInvincible;
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_endInvincible;

	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_setKartBackToTrack;

	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_getCoin;

	#endregion

	#region (NEGATIVE STATES)

	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_blackoutHitStarted;
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_blackoutHitEnded;

	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_getHitByDirt = new RacerAnimationHandler.ActionHolder("Get Hit By Dirt");
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_endDirtEffect = new RacerAnimationHandler.ActionHolder("End Dirt Effect on Screen");

	#endregion

	#region (ITEMS)

	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_itemPickedUp;

	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_startHavingHoldingItem;
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_stopHavingHoldingItem;

	#region (ITEMS_TYPES)

	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_itemAnimation_throwForwardHigh = new RacerAnimationHandler.ActionHolder("Thow Item Forward High");
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_itemAnimation_throwForwardLow = new RacerAnimationHandler.ActionHolder("Thow Item Forward Low");
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_itemAnimation_throwBackwards = new RacerAnimationHandler.ActionHolder("Thow Item Backwards");
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_itemAnimation_useItem = new RacerAnimationHandler.ActionHolder("Use Item");

	#endregion


	#endregion

	#region (DRIVE)

	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_wantingToDrift;
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_startDrift;
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_startDriftLeft;
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_startDriftRight;
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_endDrift;

	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_startRacePlayer;
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_startRaceNPC;

	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_winRace;
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_loseRace;

	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_jumpStarted;
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_jumpEndedSoft;
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_jumpEndedHard;

	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_itemAppearedOnRadar;
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_itemDisappearedOnRadar;

	public float forwardMinSpeed = 0.1f;
	public float forwardMaxSpeed = 10;
	public float backwardsMinSpeed = 0.1f;
	public float backwardsMaxSpeed = 10;
	public float fallingMinSpeed = 0.1f;
	public float fallingMaxSpeed = 10;
	public float accendingMinSpeed = 0.1f;
	public float accendingMaxSpeed = 10;
	public float maxLeanDegree = 30;

	#endregion

	#region (FEEDBACK)


	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_boostFull = new RacerAnimationHandler.ActionHolder("Boost is full");
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_boostNotFullAnymore = new RacerAnimationHandler.ActionHolder("Boost is not full anymore");
	#endregion

	#region (GROUND)

	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_ground_leftOldGround;

	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_ground_enteredRoad;
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_ground_enteredGras;
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_ground_enteredWater;
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_ground_enteredSand;
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_ground_enteredDirt;
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_ground_enteredSnow;
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_ground_enteredIce;

	#endregion

	#region (MAIN MENU)
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_mainMenu_Base;
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_mainMenu_Addon1;
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_mainMenu_Addon2;
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_mainMenu_Addon3;
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_mainMenu_selected;
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_mainMenu_chosen = new RacerAnimationHandler.ActionHolder("Racer was Chosen");
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_mainMenu_startScreenAnimation = new RacerAnimationHandler.ActionHolder("Racer Start Screen Animation");
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_CupFinishedCelebration = new RacerAnimationHandler.ActionHolder("Cup Celebration");
	#endregion

	[HideInInspector]
	public bool itemAnimationsOpen;

	[HideInInspector]
	public RacerAnimationHandler.AnimationAction[] useItem;
	/// <summary>
	/// Read by Awake, which groups the entries by type in array order; later entries of a type come
	/// after earlier ones in the dictionary list.
	/// </summary>
	[HideInInspector]
	public RacerAnimationHandler.AnimationActionItemUse[] itemAnimations;

	/// <summary>
	/// Copied to and from particleTriggerStatic by SaveParticleTriggers and LoadParticleTriggers.
	/// </summary>
	public string[] PARTICLE_TRIGGER;
	/// <summary>
	/// Copied to and from soundTriggerStatic by SaveSoundTriggers and LoadSoundTriggers.
	/// </summary>
	public string[] SOUND_TRIGGER;

	#region (DEBUGGING)

	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_DEBUG_PressY;
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_DEBUG_PressX;
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_DEBUG_PressC;
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_DEBUG_PressV;
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_DEBUG_PressB;
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_DEBUG_PressN;
	[HideInInspector]
	public RacerAnimationHandler.ActionHolder aH_DEBUG_PressM;


	#endregion

	#region EDITORHANDLERS
	[HideInInspector]
	public SubSelection hit;
	[HideInInspector]
	public SubSelection bounced;
	[HideInInspector]
	public SubSelection feedback;
	[HideInInspector]
	public SubSelection positiveStates;
	[HideInInspector]
	public SubSelection negativeStates;
	[HideInInspector]
	public SubSelection items;
	[HideInInspector]
	public SubSelection driving;
	[HideInInspector]
	public SubSelection ground;
	[HideInInspector]
	public SubSelection mainMenu;
	[HideInInspector]
	public SubSelection debug;

	#endregion

	#endregion

	
	/// <summary>
	/// Set by the first LoadSetup so that later calls without force keep the existing groups.
	/// </summary>
	private bool loaded;


	/// <summary>
	/// The groups hold references to the current holder objects, so edits to a holder's contents
	/// show up through its group. A field that is later given a new holder is seen only after
	/// LoadSetup(true). Each ActionHolder field declared above goes into one group, though not
	/// always the one its region suggests: water and fire sit under Negative States and the jumps
	/// under Bounce Events.
	/// </summary>
	public void LoadSetup( bool force = false)
    {
        // With force the groups are rebuilt from the fields as they are now; without it only the
        // first call builds them.
        if (!force && loaded)
        {
			return;
        }

		// Marked before building, so a call made while the groups are built still counts as
		// loaded.
		loaded = true;

		Debug.Log("loading everything");
		#region (EDITOR 2222)

		hit = new SubSelection("Hit Events",
			aH_wasHitStart,
			aH_wasHitStartFront,
			aH_wasHitStartBack,
			aH_wasHitEnd,
			aH_getHitByOilStart,
			aH_getHitByOilEnd,
			aH_slideFromOilEnd);

        bounced = new SubSelection("Bounce Events",
			aH_wasBouncedFromLeft,
			aH_wasBouncedFromRight,
			aH_wasBouncedFromLeftWithForce,
			aH_wasBouncedFromRightWithForce,
			aH_wallBounceFromLeft,
			aH_wallBounceFromRight,
			aH_jumpStarted,
			aH_jumpEndedSoft,
			aH_jumpEndedHard
			);

        feedback = new SubSelection("Player-Feedback",
			aH_hasHitSomeone,
			aH_startRacePlayer,
			aH_startRaceNPC,
			aH_winRace,
			aH_loseRace,
			aH_setKartBackToTrack, 
			aH_getCoin,
			aH_itemAppearedOnRadar,
			aH_itemDisappearedOnRadar,
			aH_boostFull,
			aH_boostNotFullAnymore
			);

        positiveStates = new SubSelection("Positive States",
			aH_startShield,
			aH_endShield,
			aH_startAutopilot,
			aH_endAutopilot,
			aH_startAutopilotPlus,
			aH_endAutopilotPlus,
			aH_startInvincible,
			aH_endInvincible
			);

        negativeStates = new SubSelection("Negative States",
			aH_startDrivingInWater,
			aH_endDrivingInWater,
			aH_startFire, 
			aH_endFire, 
			aH_blackoutHitStarted, 
			aH_blackoutHitEnded,

			aH_getHitByDirt, 
			aH_endDirtEffect
			);

        items = new SubSelection("Item Use Events", 
			aH_itemPickedUp,
			aH_startHavingHoldingItem,
			aH_stopHavingHoldingItem, 
			aH_itemAnimation_useItem, 

			aH_itemAnimation_throwForwardLow,
			aH_itemAnimation_throwForwardHigh, 
			aH_itemAnimation_throwBackwards, 

			aH_openItemSockets,
			aH_closeItemSockets
			);

        driving = new SubSelection("Driving Events",
			aH_startBoost,
			aH_startBoostPlus,
			aH_endBoost,

			aH_wantingToDrift,
			aH_startDrift,
			aH_startDriftLeft,
			aH_startDriftRight,
			aH_endDrift
			);

        ground = new SubSelection("Grounds",
			aH_ground_leftOldGround,

			aH_ground_enteredRoad,
			aH_ground_enteredGras,
			aH_ground_enteredWater,
			aH_ground_enteredSand,
			aH_ground_enteredDirt,
			aH_ground_enteredSnow,
			aH_ground_enteredIce
			);
        mainMenu = new SubSelection("Main Menu",
			aH_mainMenu_Base, 
			aH_mainMenu_Addon1, 
			aH_mainMenu_Addon2, 
			aH_mainMenu_Addon3, 
			aH_mainMenu_selected, 
			aH_mainMenu_chosen,
			aH_CupFinishedCelebration,
			aH_mainMenu_startScreenAnimation
			);
        debug = new SubSelection("Debug Events", aH_DEBUG_PressY, aH_DEBUG_PressX, aH_DEBUG_PressC, aH_DEBUG_PressV, aH_DEBUG_PressB, aH_DEBUG_PressN, aH_DEBUG_PressM);

		#endregion
	}


	/// <summary>
	/// Each handler keeps its own dictionary, filled once in its Awake from its own item
	/// animations.
	/// </summary>
	Dictionary<ItemType, List<AnimationAction>> itemAnimationsDict = new Dictionary<ItemType, List<AnimationAction>>();

	/// <summary>
	/// This is true only after this handler's Awake has registered at least one animation for the
	/// type.
	/// </summary>
	public bool ItemHasSpecialAnimation(ItemType type)
    {
		// When this is false, PlayItemUseAnim does nothing for the type.
		return itemAnimationsDict.ContainsKey(type);
    }


	/// <summary>
	/// Static, so these are shared by every handler and outlive scene changes; both start empty.
	/// </summary>
	public static string[] particleTriggerStatic = new string[0];
	public static string[] soundTriggerStatic = new string[0];

	public void LoadSoundTriggers()
    {
        // An empty static array is treated as nothing saved, so the instance list is kept. For
        // example, saving an empty SOUND_TRIGGER and then loading leaves the instance array
        // unchanged instead of clearing it.
        if (soundTriggerStatic.Length == 0)
        {
			return;
        }

		// A new array is built so that later resizing of one list does not affect the other.
		SOUND_TRIGGER = new string[soundTriggerStatic.Length];

		for (int i = 0; i < SOUND_TRIGGER.Length; i++)
        {
			SOUND_TRIGGER[i] = soundTriggerStatic[i];
        }
	}

	public void LoadParticleTriggers()
	{
		if (particleTriggerStatic.Length == 0)
		{
			return;
		}

		// Same copy as for sounds: a new array with each name copied across by index.
		PARTICLE_TRIGGER = new string[particleTriggerStatic.Length];

		for (int i = 0; i < PARTICLE_TRIGGER.Length; i++)
		{
			PARTICLE_TRIGGER[i] = particleTriggerStatic[i];
		}
	}
	public void SaveSoundTriggers()
	{
		// Overwrites the shared array even when SOUND_TRIGGER is empty, which LoadSoundTriggers
		// then treats as nothing to load.
		soundTriggerStatic = new string[SOUND_TRIGGER.Length];

		for (int i = 0; i < SOUND_TRIGGER.Length; i++)
		{
			soundTriggerStatic[i] = SOUND_TRIGGER[i];
		}
	}

	public void SaveParticleTriggers()
	{
		// The particle names are saved the same way as the sound names.
		particleTriggerStatic = new string[PARTICLE_TRIGGER.Length];

		for (int i = 0; i < PARTICLE_TRIGGER.Length; i++)
		{
			particleTriggerStatic[i] = PARTICLE_TRIGGER[i];
		}
	}

	protected virtual void Awake ()
	{
		// With several handlers, the one whose Awake runs last becomes instance. InterpretAction
		// starts its block coroutines on that object.
		instance = this;

		// Keeps the GameObject alive across scene loads, so the static instance keeps pointing to
		// a live object.
		DontDestroyOnLoad(this.gameObject);

		foreach (RacerAnimationHandler.AnimationActionItemUse action in itemAnimations)
        {
            // The first action of a type creates that type's list; later ones are added to it and
            // logged in the editor. All actions of a type then run together in PlayItemUseAnim.
            if (!itemAnimationsDict.ContainsKey(action.type))
            {
				List<AnimationAction> l = new List<AnimationAction>();
				l.Add(action);

				itemAnimationsDict.Add(action.type, l);
            }
            else
            {
				itemAnimationsDict[action.type].Add(action);

				if (Application.isEditor)
				{
					Debug.LogWarning("There are multiple Item-Animations for Item \"" + action.type.ToString() + "\"");
				}
			}
        }
        
	}

	#region PUBLIC METHODS

	public void InterpretAction(RacerAnimationManager anim, RacerAnimationHandler.ActionHolder holder)
    {
		// Forwards the holder's action array, so the holder itself must not be null.
		InterpretAction(anim, holder.actions);
    }
	public void InterpretAction(RacerAnimationManager anim, RacerAnimationHandler.AnimationAction[] actions)
	{
		// For each action in turn: skip it if blocked for this animator, apply any hand-item
		// override, run the action, then start its block.
		foreach (var action in actions)
		{
            #region BLOCKING CHECKS

            // Blocks are checked per animator, so the same action can still run for another racer.
            if (action.IsBlockedForAnimator(anim.animator))
            {
				continue;
			}

			// Needs a RacerAnimationManager_Character on the same GameObject as anim; the override
			// runs before the action itself.
			if (action.overrideItemInHand == OverrideType.overrideItemHolding)
			{
				anim.GetComponent<RacerAnimationManager_Character>().ShowItemInHand(false, action.overrideTime);
			}

			if (action.overrideItemInHand == OverrideType.stopOverridingItemHolding)
			{
				// Shows the item again after overrideTime, as the OverrideType notes describe;
				// this happens even when the action is then dispatched to a sound or particle.
				anim.GetComponent<RacerAnimationManager_Character>().ShowItemInHand(true, action.overrideTime);
			}

			#endregion

			// All eight ActionType values are handled here.
			switch (action.actionType)
			{
				case ActionType.trigger: anim.animator.SetTrigger(action.name); break;
				case ActionType.changeBool: anim.animator.SetBool(action.name, action.changeBool); break;
				// The cast drops the fraction, so a changeValue of 3.9 sets the integer parameter
				// to 3.
				case ActionType.changeInt: anim.animator.SetInteger(action.name, (int)action.changeValue); break;
				case ActionType.changeFloat: anim.animator.SetFloat(action.name, (float)action.changeValue); break;

				case ActionType.StartParticle: anim.PlayParticles(action.name); break;
				case ActionType.EndParticle: anim.StopParticles(action.name); break;

				case ActionType.PlaySound: anim.PlaySound(action.name); break;
				// Stops sound on this manager no matter what the action's name is.
				case ActionType.StopSounds: anim.StopSound(); break;
			}

			// The block starts only after the action has run, so the first call always goes
			// through and repeats within the window are skipped.
			if (action.blockThisForSeconds > 0)
			{
				// Started on the static instance, not on this handler, so some handler must have
				// run Awake before this line.
				instance.StartCoroutine(RacerAnimationHandler.BlockAction(action, anim.animator));
			}
		}
	}
	#endregion

	#region PRIVATE STATIC METHODS

	/// <summary>
	/// StartCoroutine runs this up to the first yield at once, so the animator is added before
	/// InterpretAction moves on. A second copy of the same action later in the same array is
	/// therefore skipped.
	/// </summary>
	static IEnumerator BlockAction(RacerAnimationHandler.AnimationAction action, Animator anim)
	{
		action.blockedAnimators.Add(anim);
		// WaitForSeconds uses scaled time, so at a time scale of 0 the block does not end.
		yield return new WaitForSeconds(action.blockThisForSeconds);
		// Removes one entry for this animator, which ends the block started above.
		action.blockedAnimators.Remove(anim);
	}
	#endregion

	#region FRONT-"API"

	/// <summary>
	/// Runs every action registered for the type in Awake, in itemAnimations order; a type with
	/// none does nothing.
	/// </summary>
	public void PlayItemUseAnim(RacerAnimationManager anim, ItemType type)
    {
        if (itemAnimationsDict.ContainsKey(type))
        {
			// ToArray copies the list, so InterpretAction iterates over a snapshot rather than the
			// dictionary's list.
			InterpretAction(anim, itemAnimationsDict[type].ToArray());
        }
    }

    #endregion
}
