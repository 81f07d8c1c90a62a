/*
 * Drives the first-person player on each unpaused frame. It tracks how long the player has stood
 * still, handles Grab and Interact input, and casts a ray from the main camera to pick a prompt
 * and an action from the hit collider's tag. Grab picks up or drops a recorder, sits on a chair or
 * wins at the tree, and holding Interact looks through a recorder by swapping which MouseLook
 * components are enabled. Sitting tweens the view and position and then calls the game manager for
 * night, and Stand later restores movement.
 */
using UnityEngine;
using Rewired;
using DG.Tweening;

public class Player : MonoBehaviour 
{
    /// <summary>
    /// Set in Awake so other scripts can reach the player; if several Players wake, the last one is
    /// kept.
    /// </summary>
    public static Player instance;

    public Transform recorderPlaceholder;

    public float radius;
    /// <summary>
    /// Horizontal distance ahead of the player where a dropped recorder lands.
    /// </summary>
    public float dropDistance;
    /// <summary>
    /// Duration in seconds of the pickup and drop tweens, so a larger value is slower.
    /// </summary>
    public float pickupSpeed;
    public float sitSpeed;
    public float sitHeight;

    public Color textcolor1;
    public Color textcolor2;

    Rewired.Player input;
    Transform holding;
    /// <summary>
    /// Cleared and set again every Update, so Interact only starts aiming while a free recorder is
    /// under the ray.
    /// </summary>
    Transform aimCandidate;
    /// <summary>
    /// Non-null while looking through a recorder; the player's own MouseLooks are disabled for that
    /// time.
    /// </summary>
    Transform aiming;
    /// <summary>
    /// Kept from the last Sit so that Stand can re-enable the chair's collider.
    /// </summary>
    Transform chairSatOn;

    MouseLook[] mouseLooks;
    FirstPersonDrifter drifter;

    /// <summary>
    /// Seconds during which the player moved less than 0.01 units per frame; it gates the tree
    /// prompt.
    /// </summary>
    float notMovedTime = 0f;
    Vector3 lastPosition;

    int timesSat = 0;
    /// <summary>
    /// Returns the sit tween duration, which halves from the third sit on because Sit increments
    /// timesSat first; sitSpeed 4 gives 4, 4, then 2.
    /// </summary>
    float GetSitSpeed()
    {
        if (timesSat > 2) {
            return sitSpeed / 2f;
        }
        return sitSpeed;
    }

    void Awake()
    {
        instance = this;
        input = ReInput.players.GetPlayer(0);
        // Sit reads elements 0 and 1 of this array, so the rig needs at least two MouseLook
        // children, taken in hierarchy order.
        mouseLooks = this.GetComponentsInChildren<MouseLook>();
        drifter = this.GetComponentInChildren<FirstPersonDrifter>();
    }

    void Update()
    {
        // While paused nothing runs, including the stand-still timer and the prompts.
        if (GameManager.instance.IsPaused()) {
            return;
        }

        if (Vector3.Distance(transform.position, lastPosition) < 0.01f) {
            notMovedTime += Time.deltaTime;
        } else {
            notMovedTime = 0f;
        }
        lastPosition = transform.position;

        // Grab with something in hand always drops it, and any aim in progress is ended too.
        if (input.GetButtonDown("Grab") && holding != null)
        {
            Drop();
            if (aiming != null) {
                StopAim();
            }
        }
        if (input.GetButtonDown("Interact") && aimCandidate != null && aiming == null) {
            Aim(aimCandidate);
        }
        // StopAim returns early when not aiming, so releasing Interact at any time is harmless.
        if (input.GetButtonUp("Interact")) {
            StopAim();
        }

        var hit = new RaycastHit();
        // Only the Default and tree layers within radius are hit; the held recorder is missed
        // because its collider is off.
        bool raySuccess = Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out hit, radius, LayerMask.GetMask(new []{"Default", "tree"}));
        Debug.DrawRay(Camera.main.transform.position, Camera.main.transform.forward * radius, Color.red, 0.1f);
        aimCandidate = null;

        // Hidden every frame and shown again below only while a free recorder is in view, so the
        // preview follows the gaze.
        PreviewUI.instance.Hide();
        if (raySuccess)
        {
            if (hit.collider.tag == "Recorder")
            {
                // While a recorder is held, no other recorder can be picked up, previewed or aimed
                // through.
                if (holding == null)
                {
                    if (input.GetButtonDown("Grab")) {
                        Pickup(hit.transform);
                    } else {
                        PreviewUI.instance.Show(hit.transform.GetComponentInChildren<Recorder>().connectedTexture);
                    }

                    UIManager.instance.ShowBottomMessage("$recorder", textcolor1);
                    aimCandidate = hit.transform;
                }
            }
            else if (hit.collider.tag == "Chair")
            {
                if (holding == null) {
                    if (input.GetButtonDown("Grab")) {
                        Sit(hit.transform);
                    }
                    UIManager.instance.ShowBottomMessage("$chair", textcolor1);
                }
            }
            else if (hit.collider.tag == "MagicTree")
            {
                // Both the prompt and the win need the player to have stood still for more than a
                // second.
                if (notMovedTime > 1f) {
                    UIManager.instance.ShowBottomMessage("$shake", textcolor1);

                    if (input.GetButtonDown("Grab")) {
                        GameManager.instance.Win();
                    }
                }
            }
            else if (hit.collider.tag == "SquirrelTree")
            {
                UIManager.instance.ShowBottomMessage("$tree", textcolor1);
            }
            else if (hit.collider.tag == "tv")
            {
                UIManager.instance.ShowBottomMessage("$tv", textcolor1);
            }
            else if (GameManager.instance.isNight)
            {
                UIManager.instance.ShowBottomMessage("$leave", textcolor2);
            }
            else
            {
                UIManager.instance.ShowBottomMessage(string.Empty, textcolor1);
            }
        } 
        else if (GameManager.instance.isNight)
        {
            UIManager.instance.ShowBottomMessage("$leave", textcolor2);
        }
        else
        {
            UIManager.instance.ShowBottomMessage(string.Empty, textcolor1);
        }
    }

    void Sit(Transform chair)
    {
        timesSat++;
        chairSatOn = chair;
        foreach (var mouse in mouseLooks) {
            mouse.enabled = false;
        }
        drifter.enabled = false;
        // Turned off so the ray stops hitting the chair while the player is seated.
        chair.GetComponent<Collider>().enabled = false;

        // The first MouseLook transform is tweened to 45 degrees about Y and the second to zero,
        // while look input is disabled.
        var mouseX = mouseLooks[0].transform;
        var mouseY = mouseLooks[1].transform;
        
        DOTween.To(() => mouseX.localRotation, x => mouseX.localRotation = x, new Vector3(0f, 45f, 0f), this.GetSitSpeed());
        DOTween.To(() => mouseY.localRotation, x => mouseY.localRotation = x, new Vector3(0f, 0f, 0f), this.GetSitSpeed());

        // All three tweens share one duration, so night starts as the position tween completes.
        DOTween.To(() => this.transform.position, x => this.transform.position = x, chair.position.withY (this.sitHeight), this.GetSitSpeed()).OnComplete(() => {
            GameManager.instance.GotoNight();
        });
    }

    /// <summary>
    /// Re-enables look with both axes limited to plus or minus 35 degrees; only MouseX components
    /// get enableClamp set.
    /// </summary>
    public void UnlockMouseLookAtNight()
    {
        UnlockMouseLook();

        foreach (var mouse in mouseLooks) {
            mouse.Reset();
            mouse.maximumX = 35f;
            mouse.minimumX = -35f;
            mouse.maximumY = 35f;
            mouse.minimumY = -35f;
            if (mouse.axes == MouseLook.RotationAxes.MouseX) {
                mouse.enableClamp = true;
            }
        }
    }

    /// <summary>
    /// Restores the wide limits and turns the MouseX clamp off, so horizontal turning is free
    /// again.
    /// </summary>
    public void UnlockMouseLookAtDay()
    {
        UnlockMouseLook();

        foreach (var mouse in mouseLooks) {
            mouse.maximumX = 360f;
            mouse.minimumX = -360f;
            mouse.maximumY = 85f;
            mouse.minimumY = -85f;
            if (mouse.axes == MouseLook.RotationAxes.MouseX) {
                mouse.enableClamp = false;
            }
        }
    }

    public void LockMouseLook()
    {
        foreach (var mouse in mouseLooks) {
            mouse.enabled = false;
        }
    }

    public void UnlockMouseLook()
    {
        foreach (var mouse in mouseLooks) {
            mouse.enabled = true;
        }
    }

    public void Stand()
    {
        drifter.enabled = true;
        // The chair was disabled by Sit; it can be sat on again.
        chairSatOn.GetComponent<Collider>().enabled = true;
        // This also re-enables every MouseLook that Sit disabled.
        UnlockMouseLookAtDay();
    }

    void Pickup(Transform pickup)
    {
        Debug.Log("picking up");
        holding = pickup;
        holding.GetComponent<Recorder>().Pickup();
        // The recorder keeps its world pose when parented, then the tweens slide its local pose
        // onto the placeholder's.
        holding.SetParent(recorderPlaceholder.parent, true);
        holding.GetComponent<Collider>().enabled = false;
        DOTween.To(() => holding.localRotation, x => holding.localRotation = x, recorderPlaceholder.localEulerAngles, pickupSpeed);
        DOTween.To(() => holding.localPosition, x => holding.localPosition = x, recorderPlaceholder.localPosition, pickupSpeed);
    }

    void Aim(Transform candidate)
    {
        aiming = candidate;
        aiming.GetComponent<Recorder>().EnableMouseLook();
        LockMouseLook();
        UIManager.instance.ShowHideAimOverlay(true);
    }

    void StopAim()
    {
        if (aiming == null) {
            return;
        }
        aiming.GetComponent<Recorder>().DisableMouseLook();
        aiming = null;
        UnlockMouseLook();
        UIManager.instance.ShowHideAimOverlay(false);
    }

    void Drop()
    {
        Debug.Log("drop");
        holding.SetParent(null, true);
        holding.GetComponent<Recorder>().Drop();

        // Copied into a local because holding is cleared below before the tweens end, and the
        // callbacks act on this copy.
        var holdingHolder = holding;
        // The target is dropDistance ahead along the flattened facing, then moved onto the
        // terrain.
        var point = GetFlooredPosition(this.transform.position + this.transform.forward.withY(0f).normalized * dropDistance);
        DOTween.To(() => holdingHolder.rotation, x => holdingHolder.rotation = x, Quaternion.LookRotation(this.transform.forward.withY(0f).normalized).eulerAngles, pickupSpeed);
        DOTween.To(() => holdingHolder.position, x => holdingHolder.position = x, point, pickupSpeed).OnComplete(() => {
            // The collider returns only once the recorder has landed, so it can't be targeted
            // while still moving.
            holdingHolder.GetComponent<Collider>().enabled = true;
            Debug.Log("finished drop");
        });
        

        holding = null;
    }

    Vector3 GetFlooredPosition(Vector3 position) {
        RaycastHit hit;
        // The ray starts 10 units above the point and runs 100 units down against terrain only, so
        // ground up to 90 units below is found.
        bool result = Physics.Raycast(position + Vector3.up * 10f, Vector3.down, out hit, 100f, LayerMask.GetMask(new [] { "terrain" }));
        if (result) {
            return position.withY(hit.point.y);
        } else {
            Debug.LogError("Couldn't find terrain");
        }
        // With no terrain below, the position is returned unchanged.
        return position;
    }
}
