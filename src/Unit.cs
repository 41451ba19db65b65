/*
 * A networked army unit that finds its target tower by Photon view id, asks Pathfinder for a
 * route, walks it waypoint by waypoint, and on arrival has the master client pour its count into
 * the tower one soldier at a time. Count, owner, target id, barrier flag, speed and fire state
 * reach other clients through OnPhotonSerializeView. Enemy towers touched on the way stop and
 * fight the unit, and smaller units of the same owner heading for the same target merge into it.
 * The unit registers with its owning Player in UnitCreate and unregisters when destroyed or when
 * its owner changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.TowarIO.Scripts.Gameplay;
using Telsafen.Kepler.Client.Paths;
using Photon;
using UnityEngine;
using UnityEngine.UI;

public class Unit: PunBehaviour, IUnitCount, IOwnedObject
{
	const float UnitMinSize = 0.9f, UnitMaxSize = 2.2f;
	const int ConstSize = 30;
	
	[SerializeField]
	private GameObject unitModel, unitShadow;
	[SerializeField]
	private int unitCount;
	[SerializeField]
	private string ownerId;
	[SerializeField]
	private MeshRenderer[] unitMesh;
	[SerializeField]
	private Material[] unitMaterial;
	[SerializeField]
	private Text unitCounterText;

	private Player owner;
	private Transform target;
	private int targetId;
	private bool enRouteToTarget;
	private int pathStep;
	private List<Vector3> path;
	private bool pathBarrierTrigger;
	private ParticleSystem maskedNumbersParticleEffect;
	private bool hasShownEffect;
	private bool isOnFire;
	private int createAttempts;
	
	private float unitSpeed = 1.5f;
	
	#region Serialization
	/// <summary>
	/// Photon calls this both to write and to read. Serialize by ref writes the field when sending
	/// and overwrites it when receiving, so every client needs this exact field order. The
	/// oldIsOnFire snapshot lets a receiver add the fire effect only on a false-to-true change.
	/// </summary>
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		bool oldIsOnFire = isOnFire;
		stream.Serialize(ref unitCount);
		stream.Serialize(ref ownerId);
		stream.Serialize(ref targetId);
		stream.Serialize(ref pathBarrierTrigger);
		stream.Serialize(ref unitSpeed);
		stream.Serialize(ref isOnFire);
		if (!oldIsOnFire && isOnFire)
		{
			addFireEffect();
		}
	}
	#endregion

	private void Start()
	{
		// Setup is deferred rather than done here. UnitCreate reschedules itself if the target
		// view can't be found yet.
		Invoke("UnitCreate", 0.25f);
	}

	private void UnitCreate()
	{
		//find target
		PhotonView targetView = PhotonView.Find(targetId);
		// Retries run 0.25 s apart. createAttempts counts 1 to 4 with a reschedule each time, and
		// the fifth failure (about 1.25 s after Start) removes the unit: a networked destroy on
		// the master client, a local one elsewhere.
		if (targetView == null || targetView.gameObject == null) {
			createAttempts++;
			if (createAttempts < 5) {
				Invoke("UnitCreate", 0.25f);
			} else {
				if (PhotonNetwork.isMasterClient) {
					PhotonNetwork.Destroy(gameObject);
				} else {
					Destroy(gameObject);
				}
			}
			
			return;
		}
		target = targetView.gameObject.transform;
		owner = Player.GetPlayer(ownerId);
		if (owner != null) {
			owner.AddUnitSource(this);
		}
		
		//build path
		if (path == null || path.Count == 0)
		{
			// The target coordinates go first, then the unit's own, all truncated to ints. Without
			// a resolved owner the path stays null, and Update never moves the unit.
			if (owner != null)
			{
				path = Pathfinder.FindPath((int)target.transform.position.x, (int)target.transform.position.z, (int)transform.position.x, (int)transform.position.z, owner);
			}
		}
		
		//apply material
		for (int i = 0; i < unitMesh.Length; i++) {
			// Every mesh gets an owner-specific material derived from the first entry of
			// unitMaterial.
			unitMesh [i].material = PlayerColorMapping.GetUnitMaterial (ownerId, unitMaterial [0]);
		}
		
		transform.localRotation = Quaternion.identity;
		refreshUnitCountText ();
		enRouteToTarget = true;
	}

	/// <summary>
	/// If the owner has HideCountBelowUnits set, only the local player sees the number, and a smoke
	/// mask is created once over the text. If the flag is off, the mask is destroyed. With no owner
	/// the text is left unchanged.
	/// </summary>
	private void refreshUnitCountText()
	{
		if (owner != null) {
			if (owner.HideCountBelowUnits) {
				if (owner.IsLocalPlayer) {
					unitCounterText.text = unitCount.ToString();
				} else {
					unitCounterText.text = "";
				}
				
				if (maskedNumbersParticleEffect == null) {
					var factory = FindObjectOfType<EffectFactory> ();
					maskedNumbersParticleEffect = factory.GetSmokeMaskParticlesInstance (unitCounterText.transform);
				}
			} else {
				unitCounterText.text = unitCount.ToString();
				if (maskedNumbersParticleEffect != null) {
					Destroy(maskedNumbersParticleEffect.gameObject);
				}
			}
		}
	}

	private void Update()
	{
		refreshUnitCountText();
		if (path == null || path.Count == 0) {
			return;
		}

		// Each frame moves at most deltaTime*unitSpeed, for example 0.02*1.5 = 0.03 units.
		// MoveTowards lands exactly on the waypoint once it is within a step, which is why the
		// equality test can then call Move.
		if (transform.position != path [pathStep] && enRouteToTarget) {
			transform.position = Vector3.MoveTowards(transform.position, path[pathStep], Time.deltaTime * unitSpeed);
			unitModel.transform.LookAt(path[pathStep]);
		} else if (transform.position == path [pathStep] && enRouteToTarget) {
			Move();
		} else {
			return;
		}
		// Arriving within 0.15 of the tower ends travel. Only the master client starts
		// DamageTower. While pathBarrierTrigger is set, this handoff and the fight effect below
		// are held back.
		if (Vector3.Distance (transform.position, target.position) <= 0.15f && enRouteToTarget && !pathBarrierTrigger) {
			enRouteToTarget = false;
			if (PhotonNetwork.isMasterClient) {
				StartCoroutine (DamageTower ());
			}
		}
		// Scroll fight effect on tower
		if (Vector3.Distance (transform.position, target.position) <= 1.25f && enRouteToTarget && !pathBarrierTrigger)
		{
			// hasShownEffect limits the FightParticleShow RPC to one call per unit.
			if (PhotonNetwork.isMasterClient && hasShownEffect == false)
			{
				target.GetComponent<Tower>().photonView.RPC("FightParticleShow", PhotonTargets.All, true);
				hasShownEffect = true;
			}
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if (other == null)
		{
			return;
		}
		
		// Every client shrinks the model inside a tower trigger. The combat checks that follow run
		// only on the master.
		if (other.tag == "Tower") {
			StartCoroutine(FadeObject(true));
		}
		if (PhotonNetwork.isMasterClient) {
			Tower eventTower = other.GetComponent<Tower> ();
			Unit otherUnit = other.GetComponent<Unit> ();
			if (owner != null) {
				// Only a non-target tower owned by neither the owner nor the friend blocks the
				// unit. It fights that tower through DamageTowerOnPath.
				if (other.tag == "Tower" && eventTower != null && !owner.Owns (eventTower) && !owner.FriendOwns(eventTower)) {
					if (target == null || other.transform.position != target.position) {
						pathBarrierTrigger = true;
						StartCoroutine (DamageTowerOnPath (eventTower));
						return;
					}
				}
				// The larger or equal unit absorbs the other. For example, 7 meeting 4 becomes 11,
				// and the 4 is destroyed across the network.
				if (otherUnit != null && other.tag == this.tag && owner.Owns(otherUnit) && otherUnit.target == target && otherUnit.unitCount <= unitCount) {
					unitCount += otherUnit.unitCount;
					PhotonNetwork.Destroy (other.gameObject);
				}
			}
		}
	}
	
	private void OnTriggerExit(Collider other)
	{
		if (other.tag == "Tower") {
			StartCoroutine(FadeObject(false));
		}
	}

	/// <summary>
	/// Both directions run five steps 0.1 s apart. Fading in shrinks each scale axis by 0.085 per
	/// step (1 becomes 0.575) and lowers counter alpha by 0.33. Fading out regrows only while the x
	/// scale is below 1 and raises alpha by 0.25.
	/// </summary>
	private IEnumerator FadeObject(bool fadeIn)
	{
		for (int i = 0; i < 5; i++) {
			if (fadeIn) {
				unitModel.transform.localScale = new Vector3 (unitModel.transform.localScale.x - 0.085f, unitModel.transform.localScale.y - 0.085f, unitModel.transform.localScale.z - 0.085f);
				unitShadow.transform.localScale = new Vector3(unitShadow.transform.localScale.x - 0.085f, unitShadow.transform.localScale.y - 0.085f, unitShadow.transform.localScale.z - 0.085f);
				if (unitCounterText.gameObject.GetComponent<CanvasGroup>().alpha >= 0f) { 
					unitCounterText.gameObject.GetComponent<CanvasGroup>().alpha -= 0.33f;
				}
			} else if (unitModel.transform.localScale.x < 1f) {
				unitModel.transform.localScale = new Vector3 (unitModel.transform.localScale.x + 0.085f, unitModel.transform.localScale.y + 0.085f, unitModel.transform.localScale.z + 0.085f);
				unitShadow.transform.localScale = new Vector3(unitShadow.transform.localScale.x + 0.085f, unitShadow.transform.localScale.y + 0.085f, unitShadow.transform.localScale.z + 0.085f);
				if (unitCounterText.gameObject.GetComponent<CanvasGroup>().alpha <= 1f) {
					unitCounterText.gameObject.GetComponent<CanvasGroup>().alpha += 0.25f;
				}
			}
			
			yield return new WaitForSeconds (0.1f);
		}
	}

	protected void Move()
	{
		// Clearing enRouteToTarget at the last waypoint stops both movement branches in Update.
		if (pathStep != path.Count - 1)
		{
			++pathStep;
		}
		else
		{
			enRouteToTarget = false;
		}
	}

	private IEnumerator DamageTower()
	{
		//disable collider
		gameObject.GetComponent<BoxCollider>().enabled = false;

		Tower tower = target != null ? target.GetComponent<Tower>() : null;
		if (target == null || tower == null || tower.photonView == null) {
			PhotonNetwork.Destroy(gameObject);
			yield break;
		}

		if (IsOnFire)
		{
			TowerFire.ApplyFire(tower, FireType.Fire);
		}
		
		// One soldier moves every 0.05 s, so 10 units take 0.5 s. An own or friend tower gains
		// one. Any other tower loses one and is captured at zero or below. The empty-OwnerId test
		// keeps an unowned tower from matching the empty ownerFriendId.
		for (int i=0; i<unitCount; i++) {
			if (tower.OwnerId != ownerId && (tower.OwnerId != ownerFriendId || string.IsNullOrEmpty(tower.OwnerId))) {
				tower.UnitCount -= 1;
				if (tower.UnitCount <= 0) {
					tower.TowerCapture(ownerId);
				}
			}
			else if (tower.OwnerId == ownerId || 
					 (tower.OwnerId == ownerFriendId && !string.IsNullOrEmpty(tower.OwnerId))) {
				tower.UnitCount += 1;
			}
			yield return new WaitForSeconds (0.05f);
		}
		PhotonNetwork.Destroy (gameObject);
	}

	private IEnumerator DamageTowerOnPath(Tower tower)
	{
		if (tower == null || tower.photonView == null) {
			PhotonNetwork.Destroy(gameObject);
			yield break;
		}

		tower.photonView.RPC("FightParticleShow", PhotonTargets.All, true);
		
		// OnTriggerEnter already filtered out own and friend towers, so reinforcement only happens
		// if ownership changes during the fight.
		for (int i = 0; i < unitCount; i++)
		{
			if (tower.OwnerId == ownerId)
			{
				tower.UnitCount += 1;
			}
			else
			{
				tower.UnitCount -= 1;
				if (tower.UnitCount <= 0)
				{
					tower.TowerCapture(ownerId);
					// After a capture the survivors keep walking. With 10 units against a tower of
					// 4, capture comes at i = 3 and unitCount becomes 10 - 4 = 6. Clearing the
					// flag re-enables arrival at the real target.
					unitCount -= i + 1;
					pathBarrierTrigger = false;
					yield break;
				}
			}
			yield return new WaitForSeconds(0.05f);
		}
		// Reached only if the whole count was spent without a capture.
		if (pathBarrierTrigger)
		{
			PhotonNetwork.Destroy(gameObject);
		}
	}
	private void addFireEffect()
	{
		var factory = FindObjectOfType<EffectFactory> ();
		factory.GetUnitFireInstance(transform);
	}
	private void OnDestroy() {
		removeFromOwner();
	}

	/// <summary>
	/// The owner is looked up again by id, so this works even before UnitCreate has cached owner.
	/// </summary>
	private void removeFromOwner() {
		if (!string.IsNullOrEmpty(ownerId)) {
			var owner = Player.GetPlayer(ownerId);
			if (owner != null) {
				owner.RemoveUnitSource(this);
			}			
		}
	}

	/// <summary>
	/// Returns empty when the owner is unresolved, which the checks in DamageTower guard against.
	/// </summary>
	private string ownerFriendId {
		get {
			if (owner != null) {
				return owner.FriendPhotonUserID;
			}
			return "";
		}
	}
	public string OwnerId {
		get {
			return ownerId;	
		}
		// The unit leaves its old owner here, but it joins a new owner only in UnitCreate.
		set {
			removeFromOwner();
			ownerId = value;
		}
	}

	public int UnitCount {
		get {
			return unitCount;
		}
		set {
			unitCount = value;
		}
	}

	public int TargetID {
		get {
			return targetId;
		}
		set {
			targetId = value;
		}
	}

	public bool IsOnFire {
		get {
			return isOnFire;
		}
		set {
			// The effect is added locally only on a false-to-true change. Other clients add it
			// from the serialized flag.
			if (!isOnFire)
			{
				if (value)
				{
					addFireEffect();
				}
			}
			
			isOnFire = value;
		}
	}

	public float UnitSpeed
	{
		get
		{
			return unitSpeed;
		}
		set
		{
			// Zero or negative speed is rejected here, but values received through serialization
			// are written straight into the field.
			if (value <= 0f)
			{
				throw new ArgumentException("UnitSpeed must be positive");
			}
			unitSpeed = value;
		}
	}
}
