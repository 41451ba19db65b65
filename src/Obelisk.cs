/*
 * Networked obelisk that, on the master client, destroys any enemy unit that collides with it or
 * enters its trigger. The Tower setter records the tower's view id, and OnPhotonSerializeView
 * sends that id so other clients can resolve the tower and owner through init. A kill sends an RPC
 * to all clients, which plays a delayed light beam and a scorch decal; the master waits the same
 * attackDelay before zeroing the unit's count and destroying it over the network.
 */
using System.Collections;
using UnityEngine;

public class Obelisk : Photon.PunBehaviour
{
    [SerializeField] private GameObject attackEffectPrefab;
    [SerializeField] private float attackDelay = 0.5f;
    [SerializeField] private Decal scorchDecalPrefab;
    [Tooltip("Point on the obelisk from which attacks emerge")]
    [SerializeField] private Transform attackOrigin;
    [SerializeField] private AudioSource audioSource;

#region Private Fields
    
    private Tower tower;
    private Player owner;

    private int towerViewId = -1;

#endregion Private Fields
    
    // ------- MonoBehaviour methods -------

    void Start()
    {
        init();
    }

    private void init()
    {
        // Resolution is skipped when the tower is already known or when no view id has arrived yet
        // (the id is still -1).
        if (tower == null && towerViewId >= 0)
        {
            PhotonView towerView = PhotonView.Find(towerViewId);
            if (towerView != null)
            {
                tower = towerView.GetComponent<Tower>();
                owner = Player.GetPlayer(tower.OwnerId);
            }
        }
    }

    private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        Debug.Log("OnPhotonSerializeView");
        // Serialize with ref writes the value on the sending side and reads it on receiving sides,
        // so this one call both sends and receives towerViewId.
        stream.Serialize(ref towerViewId);
        if (tower == null && towerViewId >= 0)
        {
            init();
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        // Restricting this to the master means each unit's destruction starts from one client
        // only.
        if (!PhotonNetwork.isMasterClient)
        {
            // We only process this on the master client
            return;
        }
        
        if (tower == null)
        {
            Debug.Log(towerViewId);
            init();    
        }

        Unit unit = collision.gameObject.GetComponent<Unit>();
        // Units belonging to the obelisk's owner or the owner's friends are left alone.
        if (unit != null && !owner.Owns(unit) && !owner.FriendOwns(unit))
        {
            StartCoroutine(destroyUnit(unit));
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (!PhotonNetwork.isMasterClient)
        {
            // We only process this on the master client
            return;
        }

        if (tower == null)
        {
            init();
        }

        Unit unit = other.GetComponent<Unit>();
        if (unit != null && !owner.Owns(unit) && !owner.FriendOwns(unit))
        {
            StartCoroutine(destroyUnit(unit));
        }
    }

    private IEnumerator destroyUnit(Unit unit)
    {
        // The unit is passed by view id because that id names the same object on every client.
        photonView.RPC(
            "SpawnAttackEffect",
            PhotonTargets.All,
            unit.photonView.viewID);
        
        yield return new WaitForSeconds(attackDelay);
        
        // The unit may already have been destroyed during the wait; Unity's null check skips it in
        // that case.
        if (unit != null)
        {
            unit.UnitCount = 0;
            PhotonNetwork.Destroy(unit.gameObject);
        }   
    }
    
    [PunRPC]
    private void SpawnAttackEffect(int unitViewID)
    {
        StartCoroutine(spawnAttackEffect(unitViewID));
    }

    private IEnumerator spawnAttackEffect(int unitViewID)
    {
        // If the unit no longer exists on this client, no effect is shown.
        PhotonView unitView = PhotonView.Find(unitViewID);
        if (unitView == null)
        {
            yield break;
        }
        
        var unit = unitView.GetComponent<Unit>();
        if (unit == null)
        {
            yield break;
        }

        // Clients wait attackDelay as well, so the beam appears at about the time the master
        // destroys the unit.
        yield return new WaitForSeconds(attackDelay);
        
        audioSource.Play();

        // Attack effect of light beam
        var attackEffect = Instantiate(attackEffectPrefab, attackOrigin.position, new Quaternion());
        attackEffect.transform.LookAt(unit.transform);   // Aim the light beam at the captured unit

        // Scorched ground effect
        Vector3 unitPosition = unit.transform.position;
        // If the unit is gone after the wait, the position captured before the wait is used for
        // the decal.
        yield return new WaitForSeconds(0.1f);   // Wait till the unit has plunged through the floor
        if (unit != null)
        {
            unitPosition = unit.transform.position;
        }
        // Integer Random.Range gives a yaw from 0 to 359. With x at 90, the decal lies flat with a
        // varied orientation.
        var rotation = new Vector3(90, Random.Range(0, 360), 0);
        Instantiate(scorchDecalPrefab, unitPosition, Quaternion.Euler(rotation));
    }
    
#region Public Properties
    
    public Tower Tower
    {
        get { return tower; }
        set
        {
            tower = value;
            if (tower != null)
            {
                // Storing the view id here is what OnPhotonSerializeView sends to other clients.
                towerViewId = tower.photonView.viewID;
                owner = Player.GetPlayer(tower.OwnerId);
            }
            
        } 
    }
    
    #endregion
}
