/*
 * Runs one capturable tower in a networked match. It keeps an owner id, a level from MIN_LEVEL to
 * MAX_LEVEL and a unit count, and keeps them in step across clients through OnPhotonSerializeView
 * and RPCs. Start turns placeholder owner ids into real players, and after that Update grows or
 * decays units once per second toward a cap that depends on the level. The master client does the
 * deciding work (spawning tower models and unit sockets, moving units, levelling up) and
 * broadcasts counter, particle and deselect RPCs, while capture, particle and pop-up methods are
 * called from outside. Each instance registers itself in GameplayStorage.Towers so GetAll can
 * return a snapshot.
 */
using Assets.TowarIO.Scripts.Gameplay;
using Telsafen.Kepler.Client.Storage;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;
using UnityEngine.Events;

public class Tower : Photon.PunBehaviour, IUnitCount, IOwnedObject
{
    public const int MIN_LEVEL = 0;
    public const int MAX_LEVEL = 4;

    /// <summary>
    /// Raised by CreateUnit with each spawned Unit, so other components such as TowerFire can
    /// change units as they leave the tower.
    /// </summary>
    [SerializeField] private UnitEvent spawnedUnitEvent = new UnitEvent();

    [SerializeField] private TextMesh unitIndicator;

    [SerializeField] private GameObject[] unitController;

    [SerializeField] private GameObject particleAttack;
    [SerializeField] private GameObject particleHealth;
    [SerializeField] private GameObject particleBuild;
    [SerializeField] private GameObject particleTaunt;

    public TowerModel towerModel;
    public ParticleSystem fightParticle;
    public ParticleSystem fightLightParticle;
    public bool fightParticleTrigger;

    [SerializeField] private LevelTower[] levelTowerObject;
    /// <summary>
    /// Indexed by towerLevel to place particles, the upgrade indicator and the pop-up, so it needs
    /// an entry for every level from 0 to MAX_LEVEL, five in all.
    /// </summary>
    [SerializeField] private float[] particleHeight;

    [SerializeField] private GameObject towerUpModel;
    [SerializeField] private GameObject popUpPrefab;
    [SerializeField] private GameObject selectEffect;

    /// <summary>
    /// Besides real Photon user ids, Start treats "0" as neutral and "1" to "4" as placeholders
    /// that findOwner replaces with the matching player's Photon user id. Null or empty means no
    /// owner.
    /// </summary>
    [SerializeField] private string ownerId = "";

    [FormerlySerializedAs("levelTower")]
    [SerializeField] private int towerLevel;
    /// <summary>
    /// Code inside this class writes this field directly and so skips the clamping in UnitCount.
    /// </summary>
    [SerializeField] private int unitCount;

    /// <summary>
    /// Counts captures of this tower for each Photon user id, only on the capturing player's own
    /// client, to unlock an achievement on the fifth.
    /// </summary>
    private Dictionary<string, int> timesCapturedByPlayer = new Dictionary<string, int>();

    /// <summary>
    /// Returns a new array copied from the registry that Awake fills, so callers can iterate it
    /// while towers are added.
    /// </summary>
    public static Tower[] GetAll()
    {
        return GameplayStorage.Towers.ToArray();
    }

    public UnitEvent SpawnedUnitEvent { get { return spawnedUnitEvent; } }

    /// <summary>
    /// Serialize writes or reads each field depending on the stream direction, so the five calls
    /// must stay in the same order on sender and receiver. The old owner and level are saved first
    /// so that a receiving client can react to changes.
    /// </summary>
    private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        string oldOwnerId = ownerId;
        int oldTowerLevel = towerLevel;

        stream.Serialize(ref ownerId);
        stream.Serialize(ref towerLevel);
        stream.Serialize(ref unitCount);
        stream.Serialize(ref fightParticleTrigger);
        stream.Serialize(ref canGenerateUnits);

        // Update owner
        if (oldOwnerId != ownerId)
        {
            // Moves this tower from the previous owner's unit sources to the new owner's; either
            // lookup may find no Player for a neutral or unknown id.
            Player prevOwner = Player.GetPlayer(oldOwnerId);
            if (prevOwner != null) prevOwner.RemoveUnitSource(this);

            Player player = Player.GetPlayer(ownerId);
            if (player != null) player.AddUnitSource(this);
        }

        // Track Fully Upgraded Achievement
        if (oldTowerLevel < MAX_LEVEL && towerLevel == MAX_LEVEL)
        {
            // Runs only on the step into MAX_LEVEL, so a tower that is already at max when the
            // next update arrives is not counted twice.
            updateFullyUpgradedTowersAchievement();
        }
        if (towerLevel == MAX_LEVEL)
        {
            // Max-level towers cannot be upgraded, so the indicator is hidden on every update that
            // finds them there.
            showUpgradeIndicator(false);
        }
    }

    private void updateFullyUpgradedTowersAchievement()
    {
        // Counts only towers the local player owns, so each client raises its own player's
        // achievement.
        if (Player.GetLocalPlayer().Owns(this) && towerLevel == MAX_LEVEL)
        {
            var service = ServiceLocator.Get<IAchievementService>();
            if (service != null)
            {
                service.IncrementTowersFullyUpgraded(1);
            }
        }
    }


    private void Awake()
    {
        // Unity runs Awake before Start, so the tower is already listed by the time Start code
        // calls GetAll.
        GameplayStorage.Towers.Add(this);
    }

    // Use this for initialization
    void Start()
    {
        audioSource = gameObject.GetComponent<AudioSource>();

        // For AI opponents, the player ids are "1", "2", "3", or "4". We need to lookup their
        // corresponding position in the scene before we can interpret the rest of the message.
        if (ownerId == "0")
        {
            // An id of "0" marks a neutral tower: makeNeutral clears the id and lets Update start
            // ticking at once.
            makeNeutral();
        }
        else if (ownerId == "1" || ownerId == "2" || ownerId == "3" || ownerId == "4")
        {
            // The lookup runs as a coroutine because the players may not exist yet. For any id
            // other than "0" to "4", foundOwner stays false, and Update never ticks units for this
            // tower.
            findOwnerRoutine = StartCoroutine(findOwner());
        }
    }

    private void makeNeutral()
    {
        // Marks ownership as resolved with no owner; the null id makes HasOwner false.
        foundOwner = true;
        ownerId = null;
    }

    /// <summary>
    /// Polls Player.GetPlayer with the numeric id once per frame, adding up Time.deltaTime, and
    /// makes the tower neutral once more than 10 seconds have passed. int.Parse is reached only
    /// through Start's check that the id is "1" to "4". On success the placeholder becomes the
    /// player's Photon user id before the tower joins the owner's unit sources, refreshes the
    /// counter and rebuilds its model in the owner's skin.
    /// </summary>
    private IEnumerator findOwner()
    {
        Player owner = null;
        int playerId = int.Parse(ownerId);
        float timeElapsed = 0;
        float timeout = 10;

        while (owner == null)
        {
            owner = Player.GetPlayer(playerId);
            if (owner == null)
            {
                yield return null;
                timeElapsed += Time.deltaTime;
                if (timeElapsed > timeout)
                {
                    makeNeutral();
                    yield break;
                }
            }
        }

        foundOwner = true;
        ownerId = owner.PhotonUserID;

        if (string.IsNullOrEmpty(ownerId))
        {
            // This only logs: the tower is still attached to the owner below. Scenes whose name
            // contains Tutorial skip the log.
            if (!SceneManager.GetActiveScene().name.Contains("Tutorial"))
            {
                Debug.LogError("Player " + owner.playerName + " has no photon ID!");
            }
        }

        owner.AddUnitSource(this);
        owner.RefreshTowerCounter(0);
        // No model may have been spawned or registered yet. SwitchTowerModel acts only on the
        // master client.
        if (towerModel != null)
        {
            SwitchTowerModel();
            towerModel.RefreshColor();
        }
    }

    private void removeFromOwner()
    {
        if (!string.IsNullOrEmpty(ownerId)) {
            Player owner = Player.GetPlayer(ownerId);
            if (owner != null) owner.RemoveUnitSource(this);
        }
    }

    /// <summary>
    /// Detaches the tower from the old owner before storing the new id, and stops any pending
    /// findOwner so it cannot overwrite an id set from outside. It does not add the tower to the
    /// new owner's unit sources; callers such as TowerCapture do that themselves.
    /// </summary>
    public string OwnerId {
        get { return ownerId; }
        set {
            removeFromOwner();
            ownerId = value;

            if (findOwnerRoutine != null) StopCoroutine(findOwnerRoutine);

            if (!string.IsNullOrEmpty(ownerId))
            {
                Player player = Player.GetPlayer(ownerId);
                if (player != null) player.RefreshTowerCounter(0);
            }
        }
    }

    public int TowerLevel {
        get { return towerLevel; }
        set {
            // Values outside MIN_LEVEL to MAX_LEVEL throw, and the model is rebuilt only when the
            // level actually changes.
            if (value < MIN_LEVEL || value > MAX_LEVEL)
                throw new ArgumentOutOfRangeException("value");

            if (value != towerLevel) {
                towerLevel = value;
                SwitchTowerModel();
            }
        }
    }

    /// <summary>Defines the number of units the tower has.</summary>
    public int UnitCount {
        get { return unitCount; }
        set {
            // Negative values are clamped to 0, so subtracting damage never goes below zero: 3
            // minus 5 stores 0. Every store above 500 asks for the achievement again.
            unitCount = Mathf.Max(value, 0);
            if (unitCount > 500)
            {
                IAchievementService service = ServiceLocator.Get<IAchievementService>();
                if (service != null)
                {
                    service.UnlockStuffedTowerAchievement();
                }
            }
        }
    }

    public bool HasOwner {
        // Both the null left by makeNeutral and an empty string count as no owner.
        get { return !string.IsNullOrEmpty(ownerId); }
    }

    /// <summary>
    /// Switches the selection effect for whoever sets it, but plays a sound only when the tower
    /// belongs to the local player, matched by Photon user id.
    /// </summary>
    public bool IsSelected {
        get { return isSelected; }
        set {
            isSelected = value;

            selectEffect.SetActive(isSelected);
            Player localPlayer = Player.GetLocalPlayer();

            if (ownerId == localPlayer.PhotonUserID)
            {
                if (isSelected)
                {
                    audioSource.PlayOneShot(FindObjectOfType<Gameplay>().audioClips[2]);
                }
                else
                {
                    audioSource.PlayOneShot(FindObjectOfType<Gameplay>().audioClips[2]);
                }
            }
        }
    }

    private bool isSelected = false;
    private AudioSource audioSource;
    private Coroutine findOwnerRoutine;
    private bool foundOwner;

    public int MaxUnits { get { return maxUnits; } set {maxUnits = value; } }

    public bool CanGenerateUnits { get { return canGenerateUnits; } set {canGenerateUnits = value; } }

    /// <summary>
    /// True when the tower is below MAX_LEVEL and has reached its cap. maxUnits starts at 0 and is
    /// updated for the current level on each tick of IncreaseOrDecreaseUnitCount, so the answer
    /// follows the cap from the last tick.
    /// </summary>
    public bool CanBeUpgraded { get { return towerLevel < MAX_LEVEL && unitCount >= maxUnits; } }

    /// <summary>
    /// Synced through OnPhotonSerializeView. While false, towers stop gaining units, but owned
    /// towers above their cap still decay; TowerFire clears it while a tower burns.
    /// </summary>
    private bool canGenerateUnits = true;
    
    private string debugName
    {
        get { return "[" + GetType().Name + "] "; }
    }

    /// <summary>
    /// Created once when the owner hides tower counts, and destroyed when the counts show again.
    /// </summary>
    private ParticleSystem maskedNumbersParticleEffect;
    private int maxUnits = 0;
    /// <summary>
    /// Seconds since the last unit tick.
    /// </summary>
    private float timer;

    // Update is called once per frame
    void Update()
    {
        // The label refreshes every frame, even before the owner is resolved.
        refreshUnitCountText();

        // Unit ticks wait until Start or findOwner has resolved ownership.
        if (!foundOwner) return;
        timer += Time.deltaTime;
        if (timer >= 1)
        {
            IncreaseOrDecreaseUnitCount();
            // Setting the timer back to zero, rather than subtracting 1, drops the overshoot. With
            // 0.3 s frames the tick lands at 1.2 s and the spare 0.2 s is lost, so ticks run a
            // little slower than once a second.
            timer = 0.0f;
        }
    }

    [PunRPC]
    public void FightParticleShow(bool isShow)
    {
        // Both emissions follow isShow, but only showing activates and replays the main system.
        // Hiding just stops emission, so particles already alive live out their lifetime.
        var emission = fightParticle.emission;
        emission.enabled = isShow;

        var lightEmission = fightLightParticle.emission;
        lightEmission.enabled = isShow;

        if (isShow)
        {
            fightParticle.gameObject.SetActive(true);
            fightParticle.Play();
        }
    }

    /// <summary>
    /// When the owner hides counts below towers, only that owner's client shows the number and
    /// other clients see an empty label, with a smoke mask effect created once under the label.
    /// Otherwise everyone sees the count and any mask is destroyed. When no Player is found for the
    /// owner id, the count is always shown.
    /// </summary>
    private void refreshUnitCountText() {
        Player player = Player.GetPlayer(ownerId);
        if (player != null && player.HideCountBelowTowers) {

            if (player.IsLocalPlayer) {
                unitIndicator.text = unitCount.ToString();
            }
            else {
                unitIndicator.text = "";
            }

            if (maskedNumbersParticleEffect == null) {
                var effectFactory = FindObjectOfType<EffectFactory>();
                maskedNumbersParticleEffect = effectFactory.GetSmokeMaskParticlesInstance(unitIndicator.transform);
            }
        }

        else {
            unitIndicator.text = unitCount.ToString();
            if (maskedNumbersParticleEffect != null) {
                UnityEngine.Object.Destroy(maskedNumbersParticleEffect.gameObject);
            }
        }
    }

    /// <summary>
    /// ParticleClear hides all four effects first, so only one shows at a time. The colour is the
    /// player's with alpha 0.7, and the effect sits at particleHeight[towerLevel]. The prefab needs
    /// a child named First whose ParticleSystem takes the colour.
    /// </summary>
    public void ParticleTowerAttack(string playerUserId)
    {
        Color color = PlayerColorMapping.GetColor(playerUserId);
        color.a = 0.7f;
        ParticleClear();

        particleHealth.transform.position = new Vector3(transform.position.x, particleHeight[towerLevel], transform.position.z);
        particleAttack.transform.position = new Vector3(transform.position.x, particleHeight[towerLevel], transform.position.z);
        var firstParticleMain = particleAttack.transform.Find("First").GetComponent<ParticleSystem>().main;
        firstParticleMain.startColor = color;

        particleAttack.SetActive(true);
    }

    /// <summary>
    /// Works like ParticleTowerAttack but tints and shows the health effect.
    /// </summary>
    public void ParticleTowerHealth(string playerUserId)
    {
        Color color = PlayerColorMapping.GetColor(playerUserId);
        color.a = 0.7f;
        ParticleClear();

        particleHealth.transform.position = new Vector3(transform.position.x, particleHeight[towerLevel], transform.position.z);
        particleAttack.transform.position = new Vector3(transform.position.x, particleHeight[towerLevel], transform.position.z);
        var firstParticleMain = particleHealth.transform.Find("First").GetComponent<ParticleSystem>().main;
        firstParticleMain.startColor = color;

        particleHealth.SetActive(true);
    }

    /// <summary>
    /// Works like ParticleTowerAttack but tints and shows the taunt effect.
    /// </summary>
    public void ParticleTowerTaunt(string playerUserId)
    {
        Color color = PlayerColorMapping.GetColor(playerUserId);
        color.a = 0.7f;
        ParticleClear();

        particleTaunt.transform.position = new Vector3(transform.position.x, particleHeight[towerLevel], transform.position.z);
        particleTaunt.transform.position = new Vector3(transform.position.x, particleHeight[towerLevel], transform.position.z);
        var firstParticleMain = particleTaunt.transform.Find("First").GetComponent<ParticleSystem>().main;
        firstParticleMain.startColor = color;

        particleTaunt.SetActive(true);
    }

    public void ParticleClear()
    {
        particleHealth.SetActive(false);
        particleAttack.SetActive(false);
        particleBuild.SetActive(false);
        particleTaunt.SetActive(false);
    }

    /// <summary>
    /// Only the master client spawns models, since PhotonNetwork.InstantiateSceneObject replicates
    /// them to everyone; on other clients the call does nothing. The old model is destroyed over
    /// the network first. The new prefab name is a skin prefix plus level + 1: skin 1 at level 2
    /// gives Ztower3. With no owning Player, or a skin id outside 0 to 5, the plain tower prefix is
    /// used.
    /// </summary>
    [PunRPC]
    public void SwitchTowerModel()
    {
        if (PhotonNetwork.isMasterClient)
        {
            if (towerModel != null)
            {
                PhotonNetwork.Destroy(towerModel.gameObject);
            }

            string modelName = "tower" + (towerLevel + 1);
            Player player = Player.GetPlayer(this.ownerId);
            if (player != null)
            {
                switch (player.skinSelectedId)
                {
                    case 0:
                        modelName = "tower" + (towerLevel + 1);
                        break;
                    case 1:
                        modelName = "Ztower" + (towerLevel + 1);
                        break;

                    case 2:
                        modelName = "Ctower" + (towerLevel + 1);
                        break;

                    case 3:
                        modelName = "Htower" + (towerLevel + 1);
                        break;

                    case 4:
                        modelName = "Vtower" + (towerLevel + 1);
                        break;
                    case 5:
                        modelName = "Ptower" + (towerLevel + 1);
                        break;
                }
            }

            GameObject model = PhotonNetwork.InstantiateSceneObject(modelName, transform.position, transform.rotation, 0, null);
            towerModel = model.GetComponent<TowerModel>();
            // Setting the parent view id makes the new TowerModel attach itself under this tower
            // and register as towerModel. TowerModel's serialization carries the id to other
            // clients.
            towerModel.ParentPhotonViewID = photonView.viewID;
        }
    }

    /// <summary>
    /// Runs only on the master client, and only with at least 2 units, a fraction of 1 or more and
    /// a positive speed. It sends unitCount / fraction by integer division and keeps the rest: 25
    /// units with fraction 2 sends 12 and keeps 13, while fraction 1 sends them all.
    /// </summary>
    [PunRPC]
    private void MoveUnitsToTower(string photonUserId, int towerSelectId, int fraction, float speedMultiplier = 1)
    {
        if (!PhotonNetwork.isMasterClient) return;

        if (speedMultiplier <= 0 || unitCount < 2) return;

        if (fraction < 1) return;

        int unitDamageFromTower = unitCount / fraction;

        CreateUnit(photonUserId, towerSelectId, unitDamageFromTower, speedMultiplier);

        unitCount -= unitDamageFromTower;

        // After sending units the tower may be below its cap, so the upgrade indicator is hidden.
        if (!CanBeUpgraded)
        {
            towerUpModel.SetActive(false);
        }
    }

    /// <summary>
    /// Picks the unit socket prefab from the sender's skin and spawns it as a scene object at the
    /// tower. It gives the unit its count, owner and target tower id, and scales its speed by
    /// speedMultiplier. Nothing is spawned when no Player is found.
    /// </summary>
    private void CreateUnit(string playerId, int towerSelectId, int unitDamageFromTower, float speedMultiplier = 1)
    {
        if (speedMultiplier <= 0 || !PhotonNetwork.isMasterClient) return;

        Player player = Player.GetPlayer(playerId);
        if (player != null)
        {
            string unitSocketType = "";

            switch (player.skinSelectedId)
            {
                case 0:
                    unitSocketType = "UnitSocket";
                    break;

                case 1:
                    unitSocketType = "ZUnitSocket";
                    break;

                case 2:
                    unitSocketType = "XUnitSocket";
                    break;

                case 3:
                    unitSocketType = "HUnitSocket";
                    break;

                case 4:
                    unitSocketType = "VUnitSocket";
                    break;

                case 5:
                    unitSocketType = "PUnitSocket";
                    break;
                
            }

            var unitSocket = PhotonNetwork.InstantiateSceneObject(unitSocketType, transform.position, transform.rotation, 0, null);
            var unit = unitSocket.GetComponent<Unit>();

            unit.UnitCount = unitDamageFromTower;
            unit.OwnerId = playerId;
            unit.TargetID = towerSelectId;
            unit.UnitSpeed *= speedMultiplier;

            // Listeners get the unit after its fields are set, so they can change it further.
            spawnedUnitEvent.Invoke(unit);
        }
    }

    /// <summary>
    /// TowerCapture sends this to all clients, and calls that did not come from the master client
    /// are ignored. gainedTower picks which sound plays, and only the affected player's own client
    /// updates achievements.
    /// </summary>
    [PunRPC]
    private void EditTowerCounter(bool gainedTower, string playerUserId, PhotonMessageInfo info)
    {
        if (!info.sender.IsMasterClient) return;

        Player player = Player.GetPlayer(playerUserId);

        if (player != null)
        {
            player.RefreshTowerCounter(0.25f);

            if (gainedTower)
            {
                player.PlaySound(1);

                // If the player is human, update the achievements
                if (player.IsLocalPlayer)
                {
                    var service = ServiceLocator.Get<IAchievementService>();
                    if (service != null)
                    {
                        service.IncrementTowersCaptured(1);
                    }
                    // Counts are kept per tower and per Photon user id, so the achievement unlocks
                    // on exactly the fifth capture of this tower by that player. TryGetValue
                    // leaves 0 for a first capture.
                    int timesCapturedByThisPlayer = 0;
                    this.timesCapturedByPlayer.TryGetValue(playerUserId, out timesCapturedByThisPlayer);
                    timesCapturedByThisPlayer += 1;
                    this.timesCapturedByPlayer[playerUserId] = timesCapturedByThisPlayer;
                    if (timesCapturedByThisPlayer == 5 && service != null)
                    {
                        service.UnlockTugOfWarAchievement();
                    }
                }
            }
            else
            {
                player.PlaySound(4);
            }
        }
    }

    /// <summary>
    /// First deselects the tower on every client, then stops if the capturer already owns it. At
    /// level 0 the tower changes hands with its units reset to 0, and both players' counters are
    /// told. At higher levels the owner stays and the tower just loses a level. At the end an RPC
    /// rebuilds the model on the master client.
    /// </summary>
    public void TowerCapture(string capturerId)
    {
        photonView.RPC("TowerSelectOff", PhotonTargets.All);
        selectEffect.SetActive(false);
        isSelected = false;
        towerUpModel.SetActive(false);

        if (ownerId == capturerId)
        {
            return;
        }

        Player player = Player.GetLocalPlayer();

        if (towerLevel == 0)
        {
            unitCount = 0;
            string lastOwnerId = ownerId;
            OwnerId = capturerId;

            if (!String.IsNullOrEmpty(lastOwnerId))
            {
                Player lastOwner = Player.GetPlayer(lastOwnerId);
                if (lastOwner != null) lastOwner.RemoveUnitSource(this);

                // false marks a loss for the previous owner; a neutral tower has no previous owner
                // to tell.
                photonView.RPC("EditTowerCounter", PhotonTargets.All, false, lastOwnerId);
            }

            Player newOwner = Player.GetPlayer(capturerId);
            if (newOwner != null) {
                newOwner.AddUnitSource(this);
                photonView.RPC("EditTowerCounter", PhotonTargets.All, true, newOwner.PhotonUserID);
            }

            towerLevel = 0;
        }
        else
        {
            // Dropping a level refills units to (newLevel + 1) * 10 / 2: level 3 down to 2 gives 3
            // * 10 / 2 = 15 units, and level 1 down to 0 gives 5. The field is written directly,
            // skipping TowerLevel, so the model switch happens through the RPC below.
            towerLevel--;
            unitCount = (towerLevel + 1) * 10 / 2;

            // Analytics are sent only from the owning player's client.
            if (player.Owns(this))
            {
                AnalyticsEvent.Custom("towerLevelDown", new Dictionary<string, object>
                {
                    {"owner_position", ownerId},
                    {"tower_id", photonView.viewID},
                    {"new_tower_level", towerLevel},
                    { "level", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name}
                });

            }
        }

        // Keeps the hidden upgrade indicator at the height of the new level.
        towerUpModel.transform.position = new Vector3(transform.position.x, particleHeight[towerLevel], transform.position.z);
        photonView.RPC("SwitchTowerModel", PhotonTargets.MasterClient);
    }

    /// <summary>
    /// Hides the upgrade indicator, resets its rotation and, if the owner is found, asks the owner
    /// to drop this tower from its selection.
    /// </summary>
    [PunRPC]
    public void TowerSelectOff()
    {
        towerUpModel.SetActive(false);
        towerUpModel.transform.localRotation = Quaternion.identity;

        if (HasOwner) {
            Player player = Player.GetPlayer(ownerId);
            if (player != null) player.DeselectTower(this);
        }
    }

    /// <summary>
    /// Each tick sets maxUnits to the cap for the current level from GameplayStorage. An owned
    /// tower below its cap gains one unit if generation is allowed. Above its cap it loses one unit
    /// per tick, so 23 units over a cap of 20 become 22, 21, 20. At or above the cap, the upgrade
    /// indicator shows only on the local owner's client and only below MAX_LEVEL. Neutral towers
    /// grow to the cap but never decay.
    /// </summary>
    protected void IncreaseOrDecreaseUnitCount()
    {
        switch (towerLevel)
        {
            case 0:
                maxUnits = GameplayStorage.LevelOne;
                break;

            case 1:
                maxUnits = GameplayStorage.LevelTwo;
                break;

            case 2:
                maxUnits = GameplayStorage.LevelThree;
                break;

            case 3:
                maxUnits = GameplayStorage.LevelFour;
                break;

            case 4:
                maxUnits = GameplayStorage.LevelFive;
                break;
        }

        if (HasOwner)
        {
            Player player = Player.GetPlayer(ownerId);
            // If no Player matches the owner id, the count stays the same on this tick.
            if (player != null)
            {
                if (unitCount < maxUnits && canGenerateUnits)
                {
                    unitCount++;
                    showUpgradeIndicator(false);
                }
                else if (unitCount >= maxUnits)
                {
                    if (unitCount > maxUnits)
                    {
                        unitCount--;
                    }
                    if (player.IsLocalPlayer && this.towerLevel < MAX_LEVEL)
                    {
                        showUpgradeIndicator(true);
                    }
                    else
                    {
                        showUpgradeIndicator(false);

                    }
                }
            }
        }
        else if (unitCount < maxUnits && canGenerateUnits)
        {
            unitCount++;
        }

    }

    private void showUpgradeIndicator(bool show) {
        towerUpModel.SetActive(show);
        // The indicator is moved on every call, since its height depends on the current level.
        towerUpModel.transform.position = new Vector3(transform.position.x, particleHeight[towerLevel], transform.position.z);
    }

    /// <summary>
    /// Runs only on the master client. It raises the level by one, rebuilds the model and charges 5
    /// units per new level, floored at 0: going from level 1 to 2 costs 10, so 14 units leave 4.
    /// The particle RPC is broadcast even when the tower was already at MAX_LEVEL.
    /// </summary>
    [PunRPC]
    private void TowerLevelUp()
    {
        if (!PhotonNetwork.isMasterClient) return;

        if (towerLevel < MAX_LEVEL)
        {
            towerLevel++;

            SwitchTowerModel();

            switch (towerLevel)
            {
                case 1:
                    unitCount -= 5;
                    break;

                case 2:
                    unitCount -= 10;
                    break;

                case 3:
                    unitCount -= 15;
                    break;

                case 4:
                    unitCount -= 20;
                    break;
            }

            if (unitCount < 0) unitCount = 0;
        }

        photonView.RPC("LevelUpParticle", PhotonTargets.All);
    }

    [PunRPC]
    private void LevelUpParticle()
    {
        Color color = PlayerColorMapping.GetColor(ownerId);
        color.a = 0.7f;
        // Turning the effect off before turning it on again restarts it if it is still playing. It
        // is tinted with the owner's colour, and the tower is then deselected.
        particleBuild.SetActive(false);
        particleBuild.transform.position = new Vector3(transform.position.x, particleHeight[towerLevel], transform.position.z);
        var firstParticleMain = particleBuild.transform.Find("First").GetComponent<ParticleSystem>().main;
        firstParticleMain.startColor = color;

        particleBuild.SetActive(true);

        TowerSelectOff();
    }

    /// <summary>
    /// Shows nothing over the local player's own tower, and only one pop-up exists at a time, held
    /// in GameplayStorage.PopUp. The pop-up stores this tower, the local player as source and the
    /// owner as target, with null wherever a player is missing.
    /// </summary>
    public void PopUpShow()
    {
        Player player = Player.GetPlayer(ownerId);

        if (player != null && player.IsLocalPlayer)
        {
            return;
        }

        if (GameplayStorage.PopUp == null)
        {
            PopUp popUp = Instantiate(popUpPrefab, new Vector3(transform.position.x, particleHeight[towerLevel], transform.position.z), Quaternion.identity).GetComponent<PopUp>();
            GameplayStorage.PopUp = popUp;
            popUp.transform.Rotate(50, 45, 0);
            popUp.PopUpTower = this;
            Player localPlayer = Player.GetLocalPlayer();
            if (localPlayer == null)
            {
                popUp.SourceUserId = null;
            }
            else
            {
                popUp.SourceUserId = localPlayer.PhotonUserID;
            }

            if (player == null)
            {
                popUp.TargetUserId = null;
            }
            else
            {
                popUp.TargetUserId = player.PhotonUserID;
            }
        }
    }

    /// <summary>
    /// Clears the shared slot at once so a new pop-up can open, while the old one plays its Hide
    /// animation and is destroyed half a second later.
    /// </summary>
    public void PopUpHide()
    {
        if (GameplayStorage.PopUp != null)
        {
            GameplayStorage.PopUp.gameObject.GetComponent<Animator>().SetTrigger("Hide");
            Destroy(GameplayStorage.PopUp.gameObject, 0.5f);
            GameplayStorage.PopUp = null;
        }
    }

    public override void OnMasterClientSwitched(PhotonPlayer newMasterClient) {
        base.OnMasterClientSwitched(newMasterClient);
        // After a player has changed MasterClients, we need to update the prefab's
        //  appearance locally. There are two races happening, the first is that the Player
        //  object corresponding to the current master client's ownerId may not be instantiated
        //  yet. The second is that towerModel may be set later by a different callback.
        StartCoroutine(refreshColor(0.25f));
        // The later pass catches a model or player that arrives after the first one.
        StartCoroutine(refreshColor(1f));
    }

    private IEnumerator refreshColor(float delay) {
        // The optional delay gives the model and the player time to appear before the colour and
        // label are refreshed.
        if (delay > 0) yield return new WaitForSeconds(delay);
        if (towerModel != null) {
            towerModel.RefreshColor();
        }
        refreshUnitCountText();
    }
}
