/*
 * Manages pooled, network-synchronised race items through one lifecycle: parked and inactive, put
 * into a racer's hand, launched by a start-position animation, live in the world, then despawned
 * back to the pool. Each item type's pool is a linked chain built from its first instance, and
 * GetNextFreeItem walks it for the first instance not taken. The server picks the instance and
 * gives the holding client authority over it. Use runs the launch locally and relays it to other
 * peers by Command and ClientRpc; SetToVoid routes despawning the same way. Subclasses react
 * through the virtual On* hooks, and other code through the Action fields.
 */
using Random = UnityEngine.Random;
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.Networking;

public class LevelItemBase : NetworkBehaviour {
	// The global item folder parent transform, hide them beneath the level
	static Transform _iFT = null;
	/// <summary>
	/// Created lazily on first use and shared by every item type, so all pooled instances sit under
	/// one root object.
	/// </summary>
	protected static Transform itemFolderTr {
		get {
			if (_iFT == null) {
				_iFT = new GameObject("Inactive Items").transform;
			}
			return _iFT;
		}
	}

	/// <summary>
	/// Passed to ItemFactory when the pool needs another instance of the same prefab.
	/// </summary>
	public ItemType itemType;

	[SerializeField]
	GameObject putIntoHandParticleEffect;

	[SerializeField]
	GameObject despawnParticleEffect;
	[SerializeField]
	float despawnParticleStayTime = 2;
	[SerializeField]
	GameObject useParticleEffect;
	[SerializeField]
	GameObject handholdParticleEffect;
	[SerializeField]
	GameObject duringUseParticleEffect;

	/// <summary>
	/// Activating an object means launching it off the driving player
	/// at the time of activation it gets a global velocity vector from the player deciding its speed and drifting ability
	/// rotation and position are already fixed from the player
	/// </summary>
	public Action objectPutIntoHand, objectActivated;

	/// <summary>
	/// Activating an object is more interesting for the guy that activated it
	/// This event is only triggered locally there!
	/// </summary>
	public Action<Vector3, bool> objectActivated_owner;

	public Action objectDeactivated;
	public Action onItemUse;
	/// <summary>
	/// Sometimes the item is destroyed by being hit by another item e.g. a banana gets hit by a copy (mirror item)
	/// And sometime it's destroyed without being hit, for example by a collider/trigger that "blocked" the item (e.g. drifting outside of the trigger)
	/// If thats the case this event is not getting called
	/// </summary>
	public Action onItemDespawn;
	/// <summary>
	/// GetHitByOtherItem raises this on both items involved, each receiving the other.
	/// </summary>
	public Action<LevelItemBase> onHitByOtherItem;

	/// <summary>
	/// Set server <see cref="owner"/>
	/// </summary>
	NetworkConnection ownerConnection;

	/// <summary>
	/// Captured in Init from the world scale and restored on despawn or when there is no
	/// start-position animator.
	/// </summary>
	[HideInInspector]
	public Vector3 baseScale;
	/// <summary>
	/// Applied as local scale while parented under the hand bone.
	/// </summary>
	public Vector3 handHeldScale = Vector3.one;
	IB_MoveToStartPos startPosAnimator;

	/// <summary>
	/// minimumInstances sets how many instances SetupInstance chains at start. maximumSpawnPerRace
	/// caps hand-outs only when above zero, so the default -1 means no cap.
	/// </summary>
	public int minimumInstances, maximumSpawnPerRace = -1;
	/// <summary>
	/// Incremented in PutIntoHand on the instance that call is made on, and compared against
	/// maximumSpawnPerRace by CanSpawnInstance on that same instance.
	/// </summary>
	int spawnCount;
	public bool canSpawnNewInstancesWhenNeeded;
	/// <summary>
	/// Next link of the pool chain; null at the tail.
	/// </summary>
	LevelItemBase nextItem;

	/// <summary>
	/// True from the moment the server hands the instance out until SetInactive; GetNextFreeItem
	/// skips instances where it is set.
	/// </summary>
	[HideInInspector, SerializeField]
	bool isActive;
	/// <summary>
	/// Forward/backwards animation
	/// </summary>
	bool isInAction;

	public RacerAnimationManager.AnimationType forwardsAnim, backwardsAnim;

	/// <summary>
	/// Only colliders that are solid and enabled at Init. They are switched off while pooled or
	/// held and back on in FinishedAnimation; triggers are left as authored.
	/// </summary>
	List<Collider> activeColliders = new List<Collider>();

	[SerializeField]
	bool syncPositionAutomaticly;

	/// <summary>
	/// The racer holding or having launched this item. It is set in TransferIntoHand on the server
	/// and in Rpc_TransferIntoHand on clients.
	/// </summary>
	public RacerPlayer owner;


	/// <summary>
	/// Can only spawn one finish item at one end
	/// </summary>
	protected static LevelItemBase currentEndItem;

	/// <summary>
	/// Position in the pool chain, starting at 0 for the instance SpawnAllInstances is called on.
	/// </summary>
	int ID;
	public static Racer tempOwner;
	public bool isOwner {
		get {
			if (owner != null)
				return owner.isOwner;
			// An item with no owner yet is controlled by the server.
			return WK_NetworkInfo.isServer;
		}
	}
	bool triedToGetRB;
	Rigidbody _rb;
	protected Rigidbody rigidbody {
		get {
			// The flag makes GetComponent run once even when no Rigidbody exists, so a null result
			// is cached too.
			if (!triedToGetRB) {
				_rb = GetComponent<Rigidbody>();
				triedToGetRB = true;
			}
			return _rb;
		}
	}

	/// <summary>
	/// curInstanceCount is static and counts Init calls across all item types together.
	/// </summary>
	public static int maxInstanceCount, curInstanceCount = 0;

	#region Sound Effects
	[SerializeField]
	protected SoundEffect audio_getItemSound,
		audio_handholdItemLoop, audio_useItem, audio_flyingLoop, audio_hitNPC, audio_hitPlayer;
	/// <summary>
	/// source plays one-shots and sourceLoops plays the single looping clip; starting a new loop
	/// replaces the current one.
	/// </summary>
	AudioSource source, sourceLoops;
	float baseVolumeLoops;
	#endregion


	public override void OnStartClient() {
		base.OnStartClient();
		// Init is guarded by initFinished, so it does nothing here if CreateFollowInstance already
		// ran it.
		Init();
	}

	protected virtual void Awake() {
		// Requires at least two AudioSource components: the first for one-shots and the second for
		// loops, whose authored volume is kept as baseVolumeLoops.
		source = GetComponents<AudioSource>()[0];
		sourceLoops = GetComponents<AudioSource>()[1];
		baseVolumeLoops = sourceLoops.volume;
	}

	protected virtual void OnDestroy() {
		Racer_ItemCallHandler.RemoveItem(this);
	}

	bool initFinished;
	public bool IsInAction {
		get {
			return isInAction;
		}
	}

	public bool IsActive {
		get {
			return isActive;
		}
	}

	public void Init() {
		// Runs once per instance: it parks the object, records scale, hooks the animator's finish
		// callback, makes physics kinematic, disables solid colliders and registers with
		// Racer_ItemCallHandler.
		if (initFinished)
			return;
		initFinished = true;
		transform.parent = itemFolderTr;
		baseScale = transform.lossyScale;
		curInstanceCount++;

		startPosAnimator = GetComponent<IB_MoveToStartPos>();
		if (startPosAnimator != null) {
			startPosAnimator.callback += FinishedAnimation;
		}

		if (rigidbody != null) {
			rigidbody.isKinematic = true;
		}

		var c = GetComponent<Collider>();

		if (c != null)
			if (c.enabled)
				if (!c.isTrigger)
					activeColliders.Add(GetComponent<Collider>());

		foreach (var item in GetComponentsInChildren<Collider>()) {
			if (!item.isTrigger) {
				if (item.enabled) {
					activeColliders.Add(item);
				}
			}
		}

		// A pooled or hand-held item must not collide; colliders come back only when the launch
		// animation finishes.
		foreach (var item in activeColliders) {
			item.enabled = false;
		}

		Racer_ItemCallHandler.AddItem(this);
	}

	#region Spawn Instance
	/// <summary>
	/// The level has to have atelast one instance of all items
	/// Called on racer_manager on start to setup all instances
	/// </summary>
	public void SpawnAllInstances() {
		// Builds the whole pool chain starting from this instance as ID 0.
		SetupInstance(0);
	}

	/// <summary>
	/// All instances are setup with a unique id
	/// If they have an id greater/equal enough to the minimumInstances count, then they don't get the task to create another instance
	/// To get the next item to spawn use <see cref="CreateFollowInstance"/> to create one
	/// </summary>
	public void SetupInstance(int ID) {
		// Keeps the text before the first "(", such as the "(Clone)" suffix Unity adds, and
		// appends the ID, so "Banana(Clone)" becomes "Banana 2". A name without "(" makes IndexOf
		// return -1, and Remove then throws.
		name = name.Remove(name.IndexOf("(")) + " " + ID;
		SetToVoid();
		this.ID = ID;
		// With minimumInstances 3, IDs 0 and 1 create followers and ID 2 stops, giving three
		// instances; 0 or 1 gives only ID 0.
		if (ID + 1 >= minimumInstances)
			return;
		CreateFollowInstance(ID);
	}

	/// <summary>
	/// Create a follow instance to have a pool of instances
	/// </summary>
	void CreateFollowInstance(int ID) {
		// Each new instance is initialised before SetupInstance numbers it, and SetupInstance then
		// parks it. The chain grows recursively, one call deep per instance.
		var itemObject = ItemFactory.instance.InstantiateItemPrefab(itemType);
		nextItem = itemObject.GetComponent<LevelItemBase>();
		itemObject.transform.SetParent(null);
		nextItem.Init();
		itemObject.transform.SetParent(itemFolderTr);
		nextItem.SetupInstance(ID + 1);
	}
	#endregion

	#region Sound Effects
	public void PlayHitEffect(bool hitPlayer) {
		PlaySoundeffectAtPosition(hitPlayer ? audio_hitPlayer : audio_hitNPC, transform.position);
	}

	public void PlaySoundeffectAtPosition(SoundEffect effect, Vector3 pos) {
		if (effect == null)
			return;
		PlayOneshot(effect.GetRandomClip(), effect.volume, pos);
	}

	/// <summary>
	/// Callers pass owner.isLocalPlayer as playGlobal, so the local player hears the clip through
	/// SoundManager while others hear it from this item's source.
	/// </summary>
	public void PlaySoundeffect(SoundEffect effect, bool playGlobal, bool playAsLoop = false) {
		if (effect == null)
			return;
		if (!playAsLoop) {
			if (playGlobal)
				SoundManager.instance.PlayGlobalOneshot(effect);
			else {
				PlayOneshot(effect.GetRandomClip(), effect.volume);
			}
		} else {
			PlayNewLoop(effect.GetRandomClip(), effect.volume);
		}
	}
	public void PlayOneshot(AudioClip clip, float volume = 1) {
		PlayOneshot(clip, volume, Vector3.zero);
	}
	public void PlayOneshot(AudioClip clip, float volume, Vector3 pos) {
		if (clip == null)
			return;
		if (source == null) {
			//init failed with initerror
			return;
		}

		// Vector3.zero means "no position": the clip plays on this item's own source. A real
		// position exactly at the origin therefore also plays here.
		if (pos == Vector3.zero)
			source.PlayOneShot(clip, Profile.LoadedProfile.volumeSoundEffects * volume);
		else
			SoundManager.instance.PlayAudioAtPoint(source, pos, clip, Profile.LoadedProfile.volumeSoundEffects * volume);
	}
	public void PlayNewLoop(AudioClip clip, float volume = 1) {
		if (clip == null)
			return;
		sourceLoops.loop = true;
		sourceLoops.clip = clip;
		// For example, volume 0.5, profile volume 0.8 and authored loop volume 1 give 0.4.
		sourceLoops.volume = volume * Profile.LoadedProfile.volumeSoundEffects * baseVolumeLoops;
		sourceLoops.Play();
	}
	public void StopLoop() {
		sourceLoops.Stop();
	}
	#endregion

	public bool CanSpawnInstance() {
		// A cap of 0 or less is ignored by the first check.
		if (maximumSpawnPerRace > 0 && spawnCount >= maximumSpawnPerRace)
			return false;

		// This may grow the pool as a side effect when canSpawnNewInstancesWhenNeeded is set.
		if (GetNextFreeItem() == null) {
			return false;
		}
		return true;
	}

	#region Hand Held
	public void PutIntoHand(RacerPlayer player) {
		// Meant to be called on the chain's first instance on the server. The found instance is
		// marked active before transfer, so the next search skips it.
		if (WK_NetworkInfo.isServer) {
			//spawn (server instance is the actual original instance)
			var foundItem = GetNextFreeItem();
			if (foundItem == null) {
				Debug.LogError("No free Item for " + itemType.ToString() + " but someone still tries to put it into hand!");
				return;
			}
			spawnCount++;
			foundItem.isActive = true;
			foundItem.TransferIntoHand(player);
		} else {
			Debug.LogWarning("Nope, this should not happen.");

		}
	}

	void TransferIntoHand(RacerPlayer player) {
		// Authority is assigned only for a remote player; for the server's own player
		// ownerConnection stays null, so SetInactive has nothing to remove.
		if (!player.isOwner) {
			//transfer authority to player
			ownerConnection = player.connection;
			GetComponent<NetworkIdentity>().AssignClientAuthority(ownerConnection);
		}
		// Clients learn the holder through the RPC, while the server sets owner directly on the
		// next line.
		CallRpc_TransferIntoHand(player.netId);
		owner = player;
		ChildToHandAndScale();
	}

	[ClientRpc]
	void Rpc_TransferIntoHand(NetworkInstanceId netID) {
		owner = (RacerPlayer)WK_NetworkPlayer.GetPlayerByNetID(netID);
		ChildToHandAndScale();
	}

	void ChildToHandAndScale() {
		owner.Racer.itemBase = this;
		gameObject.SetActive(true);
		// Expects the hand transform to have a child with its own child, which becomes the item's
		// parent.
		transform.parent = owner.Racer.HandTransform.GetChild(0).GetChild(0);
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		transform.localScale = handHeldScale;
		OnItemPutIntoHand();
	}
	#endregion

	#region Use
	public void Use(Vector3 racerPos, Vector3 racerForward, Vector3 racerVelocity, bool forward) {
		// Only the controlling side starts the launch. Other peers get it from the Command, which
		// the server relays as an RPC to every client.
		if (isOwner) {
			this.forward = forward;
			if (WK_NetworkInfo.isNetworkGame)
				CallCmd_StartAnimation(racerPos, racerForward, racerVelocity, forward);
			StartAnimation(racerPos, racerForward, racerVelocity, forward);
		}
	}

	/// <summary>
	/// If we are only owner of item/ player has authority over item but other do not -> send command/rpc
	/// </summary>
	[Command]
	void Cmd_StartAnimation(Vector3 racerPos, Vector3 racerForward, Vector3 racerVelocity, bool forward) {
		// Runs on the server, which forwards the launch to all clients.
		CallRpc_StartAnimation(racerPos, racerForward, racerVelocity, forward);
	}

	[ClientRpc]
	void Rpc_StartAnimation(Vector3 racerPos, Vector3 racerForward, Vector3 racerVelocity, bool forward) {
		// The owner has already started locally, so its copy of the relayed RPC is ignored here.
		if (!allreadyAnimating)
			StartAnimation(racerPos, racerForward, racerVelocity, forward);
	}

	bool allreadyAnimating = false;
	void StartAnimation(Vector3 racerPos, Vector3 racerForward, Vector3 racerVelocity, bool forward) {
		// Stops a second start, whether from the RPC echo or a repeated Use, until
		// FinishedAnimation or SetInactive clears the flag.
		if (allreadyAnimating)
			return;
		allreadyAnimating = true;
		var animType = forward ? forwardsAnim : backwardsAnim;
		if (animType == RacerAnimationManager.AnimationType.special || animType == RacerAnimationManager.AnimationType.use) {
			transform.parent = owner.Racer.AnimationManager.seatCenter.transform;
		}
		this.forward = forward;
		this.racerVelocity = racerVelocity;
		// Stored so FinishedAnimation can pass the launch values to OnOwnerObjectActivated after
		// the animation completes.
		this.racerPosition = racerPos;
		this.racerForward = racerForward;
		OnItemUse();

		if (startPosAnimator != null) {
			// The animator receives the owner's connection lag along with the launch values and
			// later calls FinishedAnimation through the callback hooked in Init.
			startPosAnimator.Use(racerPos, racerForward, racerVelocity, forward, animType, owner.ConnectionLag);
		} else {
			Debug.LogError("No Start Position Animator defined!");

			//Restore parent and scale
			transform.parent = null;
			transform.position = racerPos;
			// Treats the forward vector as Euler angles in degrees.
			transform.rotation = Quaternion.Euler(racerForward);
			transform.localScale = baseScale;

			FinishedAnimation();
		}
	}

	protected bool forward;
	protected Vector3 racerVelocity, racerPosition, racerForward;

	/// <summary>
	/// Called by <see cref="IB_MoveToStartPos"/> itself
	/// </summary>
	void FinishedAnimation() {
		// Turns the item live: colliders on, physics released from rest with zero velocity, and
		// the in-action flag set so hits count. The owner-only hook fires before the hook that
		// runs on every peer.
		allreadyAnimating = false;
		foreach (var item in activeColliders) {
			item.enabled = true;
		}


		if (rigidbody != null) {
			rigidbody.isKinematic = false;
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
		}
		isInAction = true;
		if (isOwner) {
			OnOwnerObjectActivated(racerPosition, racerVelocity, racerForward, forward);
		}
		OnObjectActivated();
	}

	protected virtual void OnItemUse() {
		// Stops the hand-held loop before the use sound plays.
		StopLoop();
		PlaySoundeffect(audio_useItem, owner.isLocalPlayer);
		if (onItemUse != null) {
			onItemUse.Invoke();
		}
	}

	protected virtual void OnOwnerObjectActivated(Vector3 racerPos, Vector3 racerVelocity, Vector3 racerRotation, bool forward) {
		// Only velocity and direction reach subscribers; overrides also get position and rotation.
		if (objectActivated_owner != null)
			objectActivated_owner(racerVelocity, forward);
	}
	protected virtual void OnObjectActivated() {
		if (objectActivated != null)
			objectActivated();
	}
	#endregion

	#region Item Life Time
	protected virtual void OnItemPutIntoHand() {
		PlaySoundeffect(audio_getItemSound, owner.isLocalPlayer);
		// Starts the hand-held loop on sourceLoops; OnItemUse and OnObjectDeactivated stop it.
		PlaySoundeffect(audio_handholdItemLoop, owner.isLocalPlayer, true);
		if (objectPutIntoHand != null)
			objectPutIntoHand();
	}

	protected virtual void OnItemDespawn() {
		if (onItemDespawn != null)
			onItemDespawn();
	}

	protected virtual void OnObjectDeactivated() {
		StopLoop();
		if (objectDeactivated != null)
			objectDeactivated();
	}


	protected virtual void OnHitByOtherItem(LevelItemBase other) {
		if (onHitByOtherItem != null)
			onHitByOtherItem(other);
	}

	/// <summary>
	/// Is called by the AI only and by the server and owner client
	/// </summary>
	bool allreadyHitWithAuthority;

	public void GetHitByOtherItem(LevelItemBase other) {
		// Only live items can be hit. The flag ignores further hits on this item for 0.5 s, and
		// the hooks then fire on both items before Racer_ItemCallHandler is told.
		if (!isInAction) {
			return;
		}
		if (allreadyHitWithAuthority)
			return;
		allreadyHitWithAuthority = true;
		Debug.Log(itemType.ToString() + " was hit by " + other.itemType.ToString());
		StartCoroutine(DeactivateHitWithAuthorityCo());

		OnHitByOtherItem(other);
		other.OnHitByOtherItem(this);
		Racer_ItemCallHandler.instance.HitObjectWithAuthority(this, other);
	}

	IEnumerator DeactivateHitWithAuthorityCo() {
		yield return new WaitForSeconds(0.5f);
		// SetInactive also clears the flag, because its StopAllCoroutines would cancel this reset.
		allreadyHitWithAuthority = false;
	}
	#endregion

	#region Despawn
	/// <summary>
	/// Syncs the setting inactive over the wire
	/// This is neccesary to e.g. dispawn coins over wire
	/// </summary>
	public void SetToVoid() {
		// The server broadcasts the despawn by RPC in a network game or applies it directly
		// offline. The owning client asks the server by Command, and any other peer goes through
		// Racer_ItemCallHandler.
		if (WK_NetworkInfo.isServer) {
			if (WK_NetworkInfo.isNetworkGame)
				CallRpc_SetInactive();
			else
				SetInactive();
		} else if (isOwner) {
			CallCmd_SetInactive();
		} else {
			Racer_ItemCallHandler.instance.DespawnObjectWithAuthority(this);
		}
	}

	[Command]
	void Cmd_SetInactive() {
		// Runs on the server, so SetToVoid takes its server branch.
		SetToVoid();
	}

	public void SetToVoid(float lifeTime) {
		// The timer runs on this behaviour, so an earlier despawn cancels it through
		// StopAllCoroutines in SetInactive.
		StartCoroutine(SetToVoidLifetime(lifeTime));
	}

	IEnumerator SetToVoidLifetime(float lifeTime) {
		yield return new WaitForSeconds(lifeTime);
		SetToVoid();
	}

	LevelItemBase GetNextFreeItem() {
		// Walks the chain recursively and returns the first inactive instance. If the tail is
		// active, it returns null unless growth is allowed, in which case it appends an instance
		// with the next ID and returns that.
		if (isActive) {
			if (nextItem == null) {
				if (!canSpawnNewInstancesWhenNeeded)
					return null;
				minimumInstances++;
				CreateFollowInstance(ID);
			}
			return nextItem.GetNextFreeItem();
		}
		return this;
	}

	[ClientRpc]
	void Rpc_SetInactive() {
		SetInactive();
	}

	void SetInactive() {
		if (despawnParticleEffect != null) {
			// The effect is parented to the item's current parent and destroyed after
			// despawnParticleStayTime seconds.
			var particle = (GameObject)Instantiate(despawnParticleEffect, transform.position, Quaternion.identity);
			particle.transform.parent = transform.parent;
			Destroy(particle, despawnParticleStayTime);
		}

		OnItemDespawn();
		// Undoes the authority granted in TransferIntoHand; only the server holds ownerConnection.
		if (WK_NetworkInfo.isServer && ownerConnection != null) {
			GetComponent<NetworkIdentity>().RemoveClientAuthority(ownerConnection);
			ownerConnection = null;
		}
		allreadyAnimating = false;
		transform.localScale = baseScale;
		transform.parent = null;
		// Cancels a pending timed SetToVoid and the hit-flag reset before the object is disabled.
		StopAllCoroutines();
		transform.position = new Vector3(99, 99, 99);
		OnObjectDeactivated();
		foreach (var item in activeColliders) {
			item.enabled = false;
		}
		if (rigidbody != null) {
			rigidbody.isKinematic = true;
			rigidbody.velocity = Vector3.zero;
			rigidbody.angularVelocity = Vector3.zero;
		}

		gameObject.SetActive(false);
		// Clearing isActive returns the instance to the pool for GetNextFreeItem.
		isActive = false;
		isInAction = false;
		allreadyHitWithAuthority = false;
	}
	#endregion

	#region unet
	void UNetVersion()
	{
	}

	/// <summary>
	/// Server-side entry for the Command; it reads the arguments in the order
	/// CallCmd_StartAnimation writes them.
	/// </summary>
	protected static void InvokeCmdCmd_StartAnimation(NetworkBehaviour obj, NetworkReader reader) {
		if (!NetworkServer.active) {
			Debug.LogError("Command Cmd_StartAnimation called on client.");
			return;
		}
		((LevelItemBase)obj).Cmd_StartAnimation(reader.ReadVector3(), reader.ReadVector3(), reader.ReadVector3(), reader.ReadBoolean());
	}

	protected static void InvokeCmdCmd_SetInactive(NetworkBehaviour obj, NetworkReader reader) {
		if (!NetworkServer.active) {
			Debug.LogError("Command Cmd_SetInactive called on client.");
			return;
		}
		((LevelItemBase)obj).Cmd_SetInactive();
	}

	public void CallCmd_StartAnimation(Vector3 racerPos, Vector3 racerForward, Vector3 racerVelocity, bool forward) {
		if (!NetworkClient.active) {
			Debug.LogError("Command function Cmd_StartAnimation called on server.");
			return;
		}
		// On a host the server-side method is called directly instead of sending a message.
		if (base.isServer) {
			Cmd_StartAnimation(racerPos, racerForward, racerVelocity, forward);
			return;
		}
		// Writes a header, the registered command id, this object's netId, then the arguments in
		// the order the matching Invoke method reads them back.
		NetworkWriter writer = new NetworkWriter();
		writer.Write((short)0);
		writer.Write((short)5);
		writer.WritePackedUInt32((uint)kCmdCmd_StartAnimation);
		writer.Write(GetComponent<NetworkIdentity>().netId);
		writer.Write(racerPos);
		writer.Write(racerForward);
		writer.Write(racerVelocity);
		writer.Write(forward);
		base.SendCommandInternal(writer, 0, "Cmd_StartAnimation");
	}

	public void CallCmd_SetInactive() {
		if (!NetworkClient.active) {
			Debug.LogError("Command function Cmd_SetInactive called on server.");
			return;
		}
		// On a host the server-side method is called directly instead of sending a message.
		if (base.isServer) {
			Cmd_SetInactive();
			return;
		}
		NetworkWriter writer = new NetworkWriter();
		writer.Write((short)0);
		writer.Write((short)5);
		writer.WritePackedUInt32((uint)kCmdCmd_SetInactive);
		writer.Write(GetComponent<NetworkIdentity>().netId);
		base.SendCommandInternal(writer, 0, "Cmd_SetInactive");
	}

	/// <summary>
	/// Client-side entry for the RPC; the netId is read back and resolved to a player in
	/// Rpc_TransferIntoHand.
	/// </summary>
	protected static void InvokeRpcRpc_TransferIntoHand(NetworkBehaviour obj, NetworkReader reader) {
		if (!NetworkClient.active) {
			Debug.LogError("RPC Rpc_TransferIntoHand called on server.");
			return;
		}
		((LevelItemBase)obj).Rpc_TransferIntoHand(reader.ReadNetworkId());
	}

	protected static void InvokeRpcRpc_StartAnimation(NetworkBehaviour obj, NetworkReader reader) {
		if (!NetworkClient.active) {
			Debug.LogError("RPC Rpc_StartAnimation called on server.");
			return;
		}
		((LevelItemBase)obj).Rpc_StartAnimation(reader.ReadVector3(), reader.ReadVector3(), reader.ReadVector3(), reader.ReadBoolean());
	}

	protected static void InvokeRpcRpc_SetInactive(NetworkBehaviour obj, NetworkReader reader) {
		if (!NetworkClient.active) {
			Debug.LogError("RPC Rpc_SetInactive called on server.");
			return;
		}
		((LevelItemBase)obj).Rpc_SetInactive();
	}

	/// <summary>
	/// Only an active server may send this; the holder's netId follows the object's own netId in
	/// the message.
	/// </summary>
	public void CallRpc_TransferIntoHand(NetworkInstanceId netID) {
		if (!NetworkServer.active) {
			Debug.LogError("RPC Function Rpc_TransferIntoHand called on client.");
			return;
		}
		NetworkWriter writer = new NetworkWriter();
		writer.Write((short)0);
		writer.Write((short)2);
		writer.WritePackedUInt32((uint)kRpcRpc_TransferIntoHand);
		writer.Write(GetComponent<NetworkIdentity>().netId);
		writer.Write(netID);
		this.SendRPCInternal(writer, 0, "Rpc_TransferIntoHand");
	}

	public void CallRpc_StartAnimation(Vector3 racerPos, Vector3 racerForward, Vector3 racerVelocity, bool forward) {
		if (!NetworkServer.active) {
			Debug.LogError("RPC Function Rpc_StartAnimation called on client.");
			return;
		}
		NetworkWriter writer = new NetworkWriter();
		writer.Write((short)0);
		writer.Write((short)2);
		writer.WritePackedUInt32((uint)kRpcRpc_StartAnimation);
		writer.Write(GetComponent<NetworkIdentity>().netId);
		writer.Write(racerPos);
		writer.Write(racerForward);
		writer.Write(racerVelocity);
		writer.Write(forward);
		this.SendRPCInternal(writer, 0, "Rpc_StartAnimation");
	}

	public void CallRpc_SetInactive() {
		if (!NetworkServer.active) {
			Debug.LogError("RPC Function Rpc_SetInactive called on client.");
			return;
		}
		NetworkWriter writer = new NetworkWriter();
		writer.Write((short)0);
		writer.Write((short)2);
		writer.WritePackedUInt32((uint)kRpcRpc_SetInactive);
		writer.Write(GetComponent<NetworkIdentity>().netId);
		this.SendRPCInternal(writer, 0, "Rpc_SetInactive");
	}

	/// <summary>
	/// Writes nothing and reports no change, so this behaviour has no serialised state and relies
	/// only on its commands and RPCs.
	/// </summary>
	public override bool OnSerialize(NetworkWriter writer, bool forceAll) {
		bool result = default(bool); return result;
	}

	public override void OnDeserialize(NetworkReader reader, bool initialState) {

	}

	/// <summary>
	/// Each id keys the handler registered for it in the static constructor; sender and receiver
	/// must use the same value.
	/// </summary>
	static int kRpcRpc_TransferIntoHand = -1452148453;
	static int kCmdCmd_StartAnimation = 1728229689;
	static int kRpcRpc_StartAnimation = 469345955;
	static int kCmdCmd_SetInactive = -1096160682;
	static int kRpcRpc_SetInactive = -1012728532;

	/// <summary>
	/// Registers every Command and RPC handler of this type before any message for it can be
	/// dispatched.
	/// </summary>
	static LevelItemBase() {
		kCmdCmd_StartAnimation = 1728229689;
		NetworkBehaviour.RegisterCommandDelegate(typeof(LevelItemBase), kCmdCmd_StartAnimation, InvokeCmdCmd_StartAnimation);
		kCmdCmd_SetInactive = -1096160682;
		NetworkBehaviour.RegisterCommandDelegate(typeof(LevelItemBase), kCmdCmd_SetInactive, InvokeCmdCmd_SetInactive);
		kRpcRpc_TransferIntoHand = -1452148453;
		NetworkBehaviour.RegisterRpcDelegate(typeof(LevelItemBase), kRpcRpc_TransferIntoHand, InvokeRpcRpc_TransferIntoHand);
		kRpcRpc_StartAnimation = 469345955;
		NetworkBehaviour.RegisterRpcDelegate(typeof(LevelItemBase), kRpcRpc_StartAnimation, InvokeRpcRpc_StartAnimation);
		kRpcRpc_SetInactive = -1012728532;
		NetworkBehaviour.RegisterRpcDelegate(typeof(LevelItemBase), kRpcRpc_SetInactive, InvokeRpcRpc_SetInactive);
		NetworkCRC.RegisterBehaviour("LevelItemBase", 0);
	}
	#endregion
}
