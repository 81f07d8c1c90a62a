/*
 * Holds the path's waypoints, gathered from its children at Awake, and draws the path in the
 * editor. Each gizmo pass rebuilds the list, draws each segment as a camera-facing band shaded
 * from red to green, and recomputes pathLength.
 */
using UnityEngine;

public class Waypoints : MonoBehaviour
{
    public Waypoint[] points;
    public float pathLength;

    private void Awake()
    {
        points = GetComponentsInChildren<Waypoint>();
    }

    private void OnDrawGizmos()
    {
        var points = GetComponentsInChildren<Waypoint>();

        pathLength = 0;
        // The length counts every segment up to and including the one leaving the first waypoint
        // whose parent is tagged MagicTree; e.g. for A, B, C (under MagicTree), D, E it adds AB,
        // BC and CD but not DE.
        bool ignore = false;
        for (int i = 0; i < points.Length - 1; i++)
        {
            Gizmos.color = Color.Lerp(Color.red, Color.green, (float)i / points.Length);
            DrawLine(points[i].transform.position, points[i + 1].transform.position, 10, 0.1f);
            if (!ignore)
            {
                if (points[i].transform.parent.tag == "MagicTree")
                {
                    ignore = true;
                }
                pathLength += (points[i].transform.position - points[i + 1].transform.position).magnitude;
            }
        }
    }

    public static void DrawLine(Vector3 p1, Vector3 p2, float width, float scale)
    {
        int count = Mathf.CeilToInt(width); // how many lines are needed.
        // A single line needs no spread, and this also keeps the division by count - 1 below off
        // zero.
        if (count == 1)
            Gizmos.DrawLine(p1, p2);
        else
        {
            Camera c = Camera.current;
            if (c == null)
            {
                Debug.LogError("Camera.current is null");
                return;
            }
            Vector3 v1 = (p2 - p1).normalized; // line direction
            Vector3 v2 = (c.transform.position - p1).normalized; // direction to camera
            // Perpendicular to both the line and the view direction, so the band faces the camera;
            // it narrows as the line points toward the camera.
            Vector3 n = Vector3.Cross(v1, v2); // normal vector
            for (int i = 0; i < count; i++)
            {
                // Offsets run evenly from -0.5 to +0.5 of width * scale; width 10 and scale 0.1
                // give ten lines spread across one unit.
                Vector3 o = n * width * scale * ((float)i / (count - 1) - 0.5f);
                Gizmos.DrawLine(p1 + o, p2 + o);
            }
        }
    }

    /// <summary>
    /// Editor menu action that tags the nested Model objects of each direct child whose name
    /// contains Squirrel; both lookups are used unchecked, so each such child needs a Model child
    /// that has its own Model child.
    /// </summary>
    [ContextMenu("ASSIGN SQUIRREL TREE TAG")]
    public void AssignRightTag()
    {
        foreach (Transform child in transform)
        {
            if (child.name.Contains("Squirrel"))
            {
                Transform model = child.Find("Model");
                Transform modelModel = model.Find("Model");
                model.tag = "SquirrelTree";
                modelModel.tag = "SquirrelTree";
            }
        }
    }
}
