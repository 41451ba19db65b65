/*
 * Pans and zooms the local player's camera from touch input. One finger drags the camera over the
 * level at a fixed height of 16, and two fingers pinch to change the field of view. The active
 * scene's name picks a level index, which selects the start positions and pan bounds from the
 * inspector arrays. oldTouchPositions carries finger positions from one frame to the next, and a
 * value in slot 1 marks a pinch in progress. Input is ignored for views this client does not own,
 * while the map or board is shown, after game over and in the tutorial.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CameraController : Photon.PunBehaviour
{
    [SerializeField]
    public CameraStartPosition[] startCamera;
    [SerializeField]
    public MaxCameraPosition[] maxCamera;
    private int cameraLevelId;
    private Player thisPlayer;
    private Vector3 oldTouchVector;
    private float oldTouchDistance;
    public bool isGameOver;
    public bool isTutorial;
    private Ui ui;

    private Vector3 mouseHitPosition = Vector3.zero;
    private Vector3 mouseCurrentPosition = Vector3.zero;
    private Vector3 mouseCameraPosition = Vector3.zero;

    void Awake()
    {
        // A scene not listed here leaves cameraLevelId at 0, so it uses the tutorial's start
        // positions and bounds.
        switch (SceneManager.GetActiveScene().name)
        {
            case "TutorialScene":
                cameraLevelId = 0;
                break;
            case "BattleOne":
                cameraLevelId = 1;
                break;
            case "BattleTwo":
                cameraLevelId = 2;
                break;
            case "BattleThree":
                cameraLevelId = 3;
                break;
            case "BattleFour":
                cameraLevelId = 4;
                break;
            case "BattleFive":
                cameraLevelId = 5;
                break;
        }
        // constrainFOV reads TowerCount from this Player, which sits on the camera's grandparent.
        thisPlayer = transform.parent.parent.GetComponent<Player>();
        isGameOver = false;
    }

    void Update()
    {
        if (ui == null)
        {
            // The Ui reference is cached once it is found, and the search repeats on later frames
            // until then.
            ui = FindObjectOfType<Ui>();
        }

        if (!photonView.isMine || ui.showMap || ui.showBoard)
        {
            return;
        } 

        if (!isGameOver)
        {
            if (isTutorial){
                return;
            }
            // Clearing both slots when no finger is down makes the next gesture start from fresh
            // positions.
            if (Input.touchCount == 0)
            {
                oldTouchPositions[0] = null;
                oldTouchPositions[1] = null;
            }
            else if (Input.touchCount == 1)
            {
                var touch = Input.GetTouch (0);
                // A leftover second-finger value means a pinch just ended; clearing both slots
                // stops the stale pinch position from causing a jump in the pan.
                if (oldTouchPositions [1].HasValue)
                {
                    oldTouchPositions [0] = null;
                    oldTouchPositions [1] = null;
                }
                if (touch.phase == TouchPhase.Moved)
                {
                    // On the first Moved frame the stored position is seeded with the current one,
                    // so that frame pans by zero.
                    if (!oldTouchPositions [0].HasValue)
                    {
                        oldTouchPositions [0] = Input.GetTouch (0).position;
                    }
                    var touchPosition = (Vector3)touch.position;
                    // The delta is old minus new, so the view follows the finger, and it is scaled
                    // by fieldOfView / pixelHeight * 0.4. Example: a 100 px drag at FOV 30 on a
                    // 1080 px screen moves 100 * 30 / 1080 * 0.4 ≈ 1.11 units, and the same drag
                    // moves farther when zoomed out.
                    transform.position += transform.TransformDirection((oldTouchPositions[0].Value - touchPosition) * GetComponent<Camera>().fieldOfView / GetComponent<Camera>().pixelHeight * 0.4f);
                    transform.position = new Vector3(transform.position.x, 16, transform.position.z);
                    MaxCameraPosition();
                    oldTouchPositions [0] = touchPosition;
                }
            }
            else 
            {
                // The first frame with two fingers only records a baseline and does not zoom.
                if (!oldTouchPositions [1].HasValue)
                {
                    oldTouchPositions [0] = Input.GetTouch (0).position;
                    oldTouchPositions [1] = Input.GetTouch (1).position;

                    oldTouchVector = (Vector3)(oldTouchPositions [0] - oldTouchPositions [1]);
                    oldTouchDistance = oldTouchVector.magnitude;
                }
                else 
                {
                    Vector3[] newTouchPositions =
                    {
                        Input.GetTouch (0).position,
                        Input.GetTouch (1).position
                    };
                    Vector3 newTouchVector = newTouchPositions [0] - newTouchPositions [1];
                    float newTouchDistance = newTouchVector.magnitude;

                    // FOV is scaled by the ratio of old to new finger distance. Example: fingers
                    // spreading from 200 px to 250 px multiply the FOV by 0.8, which zooms in.
                    GetComponent<Camera>().fieldOfView *= (oldTouchDistance / newTouchDistance);
                    constrainFOV();
                
                    oldTouchPositions [0] = newTouchPositions [0];
                    oldTouchPositions [1] = newTouchPositions [1];
                    oldTouchVector = newTouchVector;
                    oldTouchDistance = newTouchDistance;
                }
            }
        }
    }

    void constrainFOV()
    {
        // The widest allowed FOV grows with the player's tower count. With 5 towers the cap is 26
        // + 5 = 31, and the narrowest FOV is 18.
        if (GetComponent<Camera>().fieldOfView > 26 + thisPlayer.TowerCount && thisPlayer.TowerCount <= 14)
        {
            GetComponent<Camera>().fieldOfView = 26 + thisPlayer.TowerCount;
        }
        else if (GetComponent<Camera>().fieldOfView > 26 + thisPlayer.TowerCount && thisPlayer.TowerCount > 14)
        {
            GetComponent<Camera>().fieldOfView = 40;
        }
        else if (GetComponent<Camera>().fieldOfView < 18)
        {
            GetComponent<Camera>().fieldOfView = 18;
        }
    }

    public void CameraStartPosition(int playerId)
    {
        Debug.Log("[CameraController] CameraStartPosition(" + playerId + ")");
        // playerId is 1-based, so player 1 takes element 0 of the current level's start positions.
        transform.localPosition = startCamera[cameraLevelId].cameraStartPosition[playerId - 1];

        Debug.Log("cameraLevelId: " + cameraLevelId);
    }

    protected void LeftMouseDrag()
    {
        // Both screen points get the camera's height as their depth, so ScreenToWorldPoint
        // projects them at the same distance. The difference is negated so the camera moves
        // opposite to the drag.
        mouseCurrentPosition.z = mouseHitPosition.z = mouseCameraPosition.y;

        Vector3 direction = Camera.main.ScreenToWorldPoint(mouseCurrentPosition) - Camera.main.ScreenToWorldPoint(mouseHitPosition);
        direction = direction * -1.0f;

        Vector3 position = mouseCameraPosition + direction;
        // At 60 fps the Lerp factor is about 80 / 60 ≈ 1.33, and Lerp clamps that to 1, so the
        // camera effectively snaps to the target.
        transform.position = Vector3.Lerp(transform.position, new Vector3(position.x, 16, position.z), Time.deltaTime * 80);
        MaxCameraPosition();
    }

    /// <summary>
    /// maxCameraPosition is read as [max x, min x, max z, min z] in local space. Each bound that is
    /// exceeded snaps that axis back and also resets y to 16.
    /// </summary>
    private void MaxCameraPosition()
    {
        if (transform.localPosition.x > maxCamera[cameraLevelId].maxCameraPosition[0])
        {
            transform.localPosition = new Vector3(maxCamera[cameraLevelId].maxCameraPosition[0], 16, transform.localPosition.z);
        }

        if (transform.localPosition.x < maxCamera[cameraLevelId].maxCameraPosition[1])
        {
            transform.localPosition = new Vector3(maxCamera[cameraLevelId].maxCameraPosition[1], 16, transform.localPosition.z);
        }

        if (transform.localPosition.z > maxCamera[cameraLevelId].maxCameraPosition[2])
        {
            transform.localPosition = new Vector3(transform.localPosition.x, 16, maxCamera[cameraLevelId].maxCameraPosition[2]);
        }

        if (transform.localPosition.z < maxCamera[cameraLevelId].maxCameraPosition[3])
        {
            transform.localPosition = new Vector3(transform.localPosition.x, 16, maxCamera[cameraLevelId].maxCameraPosition[3]);
        }
    }
    
    /// <summary>
    /// Slot 0 holds the first finger and slot 1 the second; null means no earlier sample exists for
    /// that finger.
    /// </summary>
    readonly Vector3?[] oldTouchPositions = {
        null,
        null
    };
}
