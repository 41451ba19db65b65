/*
 * Declares the serializable UnitEvent that Tower raises, and the networked tower model that
 * attaches itself to its Tower. The master sets ParentPhotonViewID after spawning, and other
 * clients receive it through OnPhotonSerializeView. Either path parents the model under the
 * Tower's transform, paints its meshes and runs initialize once. initialize registers the model as
 * the Tower's towerModel, colours it by owner and turns the flag against the parent's yaw.
 */
using UnityEngine;

[System.Serializable]
public class UnitEvent : UnityEngine.Events.UnityEvent<Unit> { }

public class TowerModel : Photon.PunBehaviour {

    [SerializeField] private int parentPhotonViewID = -1;
    [SerializeField] private MeshRenderer[] meshTower;
    [SerializeField] private Color colorTower;
    [SerializeField] private bool isStartTower;
    [SerializeField] private GameObject flagTower;

    private Tower tower;
    private bool isInitialized;

    private string debugName {
        get { return "[" + GetType().Name + "] "; }
    }

    public int ParentPhotonViewID {
        get { return parentPhotonViewID; }
        set {
            parentPhotonViewID = value;
            setParentOnClient(value);
        }
    }

    /// <summary>
    /// Handles a model that already sits under a Tower with a valid view id by taking the id from
    /// the parent.
    /// </summary>
    private void Start() {
        if (transform.parent != null) {
            var tower = transform.parent.GetComponent<Tower>();
            if (tower != null && tower.photonView != null && tower.photonView.viewID >= 0)
                ParentPhotonViewID = tower.photonView.viewID;
        }
    }

    /// <summary>
    /// The same Serialize call writes on the owner and reads on other clients, and only a changed
    /// id causes re-parenting.
    /// </summary>
    private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {

        int oldViewID = parentPhotonViewID;

        stream.Serialize(ref parentPhotonViewID);

        // Update Tower reference
        if (parentPhotonViewID != oldViewID) {
            setParentOnClient(parentPhotonViewID);
        }
    }

    private void initialize() {
        // The guard makes later parent changes skip registration, naming and flag rotation.
        if (isInitialized) return;
        isInitialized = true;

        gameObject.name = "towerModel";

        if (transform.parent == null) {
            Debug.LogWarning("Tried to initialize TowerModel with no parent");
            return;
        }

        tower = transform.parent.GetComponent<Tower>();
        if (tower == null) {
            Debug.LogWarning("Tried to initialize TowerModel with a parent that isn't a Tower");
        }
        else {
            tower.towerModel = this;
            RefreshColor();
        }

        if (flagTower != null) {
            float rotationAngle = 0;

            // These tests read the raw y component of the parent's rotation quaternion, which is
            // sin(yaw / 2) for a pure yaw. A yaw of 90° gives about 0.707 and maps to -90, -90°
            // maps to 90, and 180° gives 1 and maps to -180, so the flag cancels the parent's
            // turn. Any other yaw leaves the angle at 0.
            if (transform.parent.rotation.y == 0) {
                rotationAngle = 0;
            }
            else if (transform.parent.rotation.y > 0.65f && transform.parent.rotation.y < 0.75) {

                rotationAngle = -90;
            }
            else if (transform.parent.rotation.y < -0.65f && transform.parent.rotation.y > -0.75) {

                rotationAngle = 90;
            }
            else if (transform.parent.rotation.y == 1) {

                rotationAngle = -180;
            }

            flagTower.transform.localRotation = Quaternion.AngleAxis(rotationAngle, Vector3.up);
        }
    }

    public void RefreshColor() {
        if (tower != null) {
            colorTower = PlayerColorMapping.GetColor(tower.OwnerId);

            for (int i = 0; i < meshTower.Length; i++) {
                // Reading material gives each renderer its own material instance, so tinting one
                // tower leaves the others unchanged.
                meshTower[i].material.color = colorTower;
            }
        }
    }

    // On Clients
    private void setParentOnClient(int parentId) {
        // Returns quietly when the view cannot be found. The meshes are painted with the stored
        // colour at once, and RefreshColor runs again after 0.25 s, by which time the owner data
        // may have arrived.
        PhotonView view = PhotonView.Find(parentId);
        if (view == null) return;
        transform.parent = view.transform;

        for (int i = 0; i < meshTower.Length; i++) {
            meshTower[i].material.color = colorTower;
        }

        initialize();
        Invoke("RefreshColor", 0.25f);
        
       
    }

}
