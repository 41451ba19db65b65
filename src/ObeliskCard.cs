/*
 * Card that, after an optional warmup, network-spawns an Obelisk on its single target tower. It
 * keeps the Obelisk for duration seconds, then destroys it and the card object. The visual path
 * instead spawns a local, flat activation effect at the tower and destroys the card after four
 * seconds.
 */
using System.Collections;
using Assets.TowarIO.Scripts.Cards.Gameplay;
using UnityEngine;

public class ObeliskCard : CardBehaviourBase
{
    [SerializeField]
    [Range(0,2f)]
    protected float warmupDuration = 1;
    [Tooltip("How long the Obelisk effect remains active")]
    [SerializeField]
    protected float duration = 15;
    [SerializeField]
    protected GameObject activationEffect;
    
    
    // ------- CardBehaviourBase methods -------

    protected override void activate()
    {
        StartCoroutine(applyObelisk());
    }

    private IEnumerator applyObelisk()
    {

        if (warmupDuration > 0)
        {
            yield return new WaitForSeconds(warmupDuration);
        }

        // Reading only index 0 matches TargetTowersRequired being 1.
        var tower = targetTowers[0];
        Vector3 position = tower.transform.position;
        Quaternion rotation = tower.transform.rotation;

        // The Obelisk is created through Photon by resource name so every client gets it.
        // Assigning Tower right after gives the obelisk the view id it serializes to other
        // clients.
        GameObject effect = PhotonNetwork.Instantiate("Obelisk", position, rotation, 0);
        effect.GetComponent<Obelisk>().Tower = tower;

        yield return new WaitForSeconds(duration);
        
        PhotonNetwork.Destroy(effect);

        //destroy card instance once effect is over
        Destroy(gameObject);
    }

    protected override void activateVisualEffect()
    {
        StartCoroutine(animate());
    }

    private IEnumerator animate()
    {
        var tower = targetTowers[0];

        //create effect instance in world
        Vector3 rotationEuler = tower.transform.rotation.eulerAngles;
        // Setting x to 90 lays the effect flat while keeping the tower's yaw.
        rotationEuler.x = 90;
        Instantiate(activationEffect, tower.transform.position, Quaternion.Euler(rotationEuler));

        yield return new WaitForSeconds(4.0f);

        Destroy(gameObject);
    }

    
    public override int TargetTowersRequired
    {
        get
        {
            return 1;
        }
    }
}
