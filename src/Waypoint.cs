/*
 * Marks a point on the squirrel's path, optionally tied to a tree. Because it runs in edit mode,
 * Update keeps it on another object's position while editing, and Awake can lift it to half a unit
 * above the terrain below.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Waypoint : MonoBehaviour
{
    public bool snaptoFloor;
    public Transform tree;

    public Transform copyPositionFrom;

    private void Awake()
    {
        if (snaptoFloor)
        {
            SetFloor();
        }
    }

    private void Update()
    {
        if (!Application.isPlaying && copyPositionFrom != null)
        {
            transform.position = copyPositionFrom.position;
        }
    }

    void SetFloor()
    {
        RaycastHit hit = new RaycastHit();
        bool raySuccess = Physics.Raycast(transform.position + Vector3.up * 10, Vector3.down, out hit, 100, LayerMask.GetMask("terrain"));

        if (raySuccess)
        {
            transform.position = transform.position.withY(hit.point.y + 0.5f);
        }
    }
}
