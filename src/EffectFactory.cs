/*
 * Creates particle effects and returns their ParticleSystem. Tower fire and napalm are
 * network-spawned through Photon from resources named by string, at a fixed height above the
 * parent's position. Unit fire and smoke masks are local copies of inspector prefabs placed under
 * the given parent.
 */
using UnityEngine;

public class EffectFactory : MonoBehaviour
{
    [SerializeField]
    protected GameObject unitFirePrefab;

    [SerializeField]
    protected GameObject smokeMaskParticlesPrefab;

    private void Start()
    {
    }

    public ParticleSystem GetTowerFireInstance(Transform parent)
    {
        // Photon creates this object for the other clients in the room as well. The parent
        // supplies only a position, 1.5 units up, so the effect is not attached to it.
        GameObject instanceObject = PhotonNetwork.Instantiate("TowerFire", parent.transform.position + new Vector3(0, 1.5f, 0), Quaternion.identity, 0);
        return instanceObject.GetComponent<ParticleSystem>();
    }

    public ParticleSystem GetTowerNapalmInstance(Transform parent)
    {
        GameObject instanceObject = PhotonNetwork.Instantiate("TowerNapalm", parent.transform.position + new Vector3(0, 1.0f, 0), Quaternion.identity, 0);
        return instanceObject.GetComponent<ParticleSystem>();
    }

    public ParticleSystem GetUnitFireInstance(Transform parent = null)
    {
        // A null parent leaves the copy at the scene root.
        GameObject instanceObject = Instantiate(unitFirePrefab, parent);
        return instanceObject.GetComponent<ParticleSystem>();
    }

    public ParticleSystem GetSmokeMaskParticlesInstance(Transform parent = null)
    {
        GameObject instanceObject = Instantiate(smokeMaskParticlesPrefab, parent);
        return instanceObject.GetComponent<ParticleSystem>();
    }
}
