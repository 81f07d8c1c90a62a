/*
 * Moves a squirrel along a timed route built from the game manager's path waypoints, so its
 * position is derived from a progress value rather than from accumulated movement. Reset builds a
 * chain of run and idle states from the waypoints and sums their durations into totalTime. Update
 * divides by that total, so Reset must run first. Each frame Update advances progress by the game
 * manager's squirrel time scale and clamps it to 0..1. UpdatePosition then finds the state
 * covering that moment, interpolates between the previous state's end point and its own, snaps the
 * point onto terrain or a tree surface, and poses the animator.
 */
using System.Collections.Generic;
using UnityEngine;

public class Squirrel : MonoBehaviour
{
    /// <summary>
    /// Travel speed in units per second; each run state's duration is its distance divided by this.
    /// </summary>
    public float speed = 0;
    public Animator animator;
    /// <summary>
    /// Fraction of the route completed; Update clamps it to 0..1 even though the inspector slider
    /// stops at 0.99.
    /// </summary>
    [Range(0, 0.99f)]
    public float progress = 0;
    /// <summary>
    /// Route segments in travel order, rebuilt by BuildStatesFromWaypoints on every Reset.
    /// </summary>
    public List<AgentState> states;
    /// <summary>
    /// Sum of all state durations in seconds, set by Reset.
    /// </summary>
    public float totalTime = 0;
    /// <summary>
    /// Name of the state UpdatePosition last drew from, kept for inspection.
    /// </summary>
    public string DebugOutState;

    public float jumpAnimSpeed = 3.5f;
    public float idleAnimSpeed = 0.5f;
    /// <summary>
    /// Pause in seconds at the foot of a tree.
    /// </summary>
    public float idleByTreeTime = 2.5f;
    public float idleByWaypointTime = 1.5f;

    private bool running = false;

    /// <summary>
    /// Height above the ground at which a route starting at a tree places the squirrel.
    /// </summary>
    public float squirrelTreeHeight = 30f;

    private bool runningontreealready = false;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // A negative squirrel time runs the route backwards; e.g. with a 20-second route, a time
        // scale of 2 and a 0.05-second frame, progress rises by 2 * 0.05 / 20 = 0.005.
        progress += GameManager.instance.squirrelTime * Time.deltaTime / totalTime;

        if (progress < 0)
        {
            // Reaching either end of the route pauses the game before progress is clamped back
            // into range.
            GameManager.instance.ForcePause();
            progress = 0;
        }

        if (progress > 1)
        {
            GameManager.instance.ForcePause();
            progress = 1;
        }

        UpdatePosition();
    }

    void UpdatePosition()
    {
        float targetTime = progress * totalTime; // In seconds
        float currentTotalTime = 0;
        AgentState currentState = null;
        // Walks the cumulative durations to find the state whose window contains targetTime; e.g.
        // durations 0, 2 and 2.5 with targetTime 3 skip the first two (sum 2) and select the
        // third.
        for (int i = 0; i < states.Count; i++)
        {
            if (targetTime < currentTotalTime + states[i].time)
            {
                currentState = states[i];
                break;
            }
            currentTotalTime += states[i].time;
        }

        // The first state always has zero duration, so it can never be selected, and at the very
        // end no window matches; so only states with a start point are drawn.
        if (currentState != null && currentState.previous != null)
        {
            DebugOutState = currentState.name;
            // Fraction of the current state elapsed; in the example above, (3 - 2) / 2.5 = 0.4.
            float time = Mathf.InverseLerp(currentTotalTime, currentTotalTime + currentState.time, targetTime);
            if (currentState.tree != null)
            {
                // On a tree, the straight line between end points is projected onto the trunk
                // surface; a second sample slightly ahead tells whether the squirrel is moving at
                // all.
                var newPos = GetTreePosition(GetPosition(currentState.previous.endPosition, currentState.endPosition, time), currentState.tree);
                var nextNewPos = GetTreePosition(GetPosition(currentState.previous.endPosition, currentState.endPosition, time + 0.01f), currentState.tree);

                transform.position = newPos;
                if (Vector3.Distance(newPos, nextNewPos) > 0)
                {
                    // Facing follows the whole segment, so during a climb the squirrel points
                    // along the climb.
                    transform.rotation = Quaternion.LookRotation(currentState.endPosition - currentState.previous.endPosition);
                    Debug.DrawLine(newPos, nextNewPos, Color.green, 1);
                }
            }
            else
            {
                // On the ground both samples are dropped onto terrain, so the facing follows
                // slopes.
                var newPos = GetFloorPosition(GetPosition(currentState.previous.endPosition, currentState.endPosition, time));
                var nextNewPos = GetFloorPosition(GetPosition(currentState.previous.endPosition, currentState.endPosition, time + 0.01f));

                transform.position = newPos;
                if (Vector3.Distance(newPos, nextNewPos) > 0)
                {
                    transform.rotation = Quaternion.LookRotation(nextNewPos - newPos);
                }
                else
                {
                    // Idle states start and end at the same point, so the two samples coincide;
                    // without an earlier segment, the rotation is left as it was.
                    if (currentState.previous.previous != null)
                    {
                        // if not moving, use previous direction
                        newPos = GetFloorPosition(GetPosition(currentState.previous.previous.endPosition, currentState.previous.endPosition, 0.9f));
                        nextNewPos = GetFloorPosition(GetPosition(currentState.previous.previous.endPosition, currentState.previous.endPosition, 0.91f));
                        transform.rotation = Quaternion.LookRotation(nextNewPos - newPos);
                    }
                }
            }

            // Animation time is measured from the start of this state.
            SetAnimation(currentState.animation, targetTime - currentTotalTime, currentState.animationSpeed);
        }
        else
        {
            animator.StopPlayback();
        }
    }

    /// <summary>
    /// Casts down from 10 units above the point for up to 100 units on the terrain layer, so
    /// terrain from 10 above to 90 below is found; on a miss it logs an error and returns the point
    /// unchanged.
    /// </summary>
    Vector3 GetFloorPosition(Vector3 nonFlooredPosition)
    {
        RaycastHit hit = new RaycastHit();
        bool raySuccess = Physics.Raycast(nonFlooredPosition + Vector3.up * 10, Vector3.down, out hit, 100, LayerMask.GetMask("terrain"));

        if (raySuccess)
        {
            return hit.point;
        }
        else
        {
            Debug.LogError("Couldn't find terrain");
            return nonFlooredPosition;
        }
    }

    Vector3 GetTreePosition(Vector3 nonFlooredPosition, Transform tree)
    {
        RaycastHit hit = new RaycastHit();
        // The ray starts beyond the point at twice its offset from the tree's position and casts
        // back along that offset against the tree layer, so the first trunk surface hit is
        // returned; a miss returns the point unchanged without logging.
        Vector3 direction = nonFlooredPosition - tree.position.withY(nonFlooredPosition.y);
        bool raySuccess = Physics.Raycast(nonFlooredPosition + direction * 2, -direction, out hit, 100, LayerMask.GetMask("tree"));

        if (raySuccess)
        {
            return hit.point;
        }
        else
        {
            return nonFlooredPosition;
        }
    }

	/// <summary>
	/// Hides the squirrel; Reset shows it again.
	/// </summary>
	public void Stop()
	{
        gameObject.SetActive(false);
        running = false;
    }

    /// <summary>
    /// Rewinds to the first waypoint and rebuilds the route; totalTime is summed only after the
    /// states exist.
    /// </summary>
    public void Reset()
    {
        progress = 0;
        gameObject.SetActive(true);
        transform.position = GameManager.instance.path.points[0].transform.position;
        BuildStatesFromWaypoints();
        animator.StopPlayback();
        totalTime = 0;
        for (int i = 0; i < states.Count; i++)
        {
            totalTime += states[i].time;
        }
        Debug.Log("Path was calculated, total time: " + totalTime);
    }

    /// <summary>
    /// Turns each waypoint into two or three states, each ending at a point and lasting a time,
    /// then links them both ways; a state always starts at the previous state's end point.
    /// </summary>
    void BuildStatesFromWaypoints()
    {
        states = new List<AgentState>();
        var waypoints = GameManager.instance.path.points;
        for (int i = 0; i < waypoints.Length; i++)
        {
            var currentPoint = waypoints[i];

            // A route starting at a tree begins at the treetop, jumps down beside the trunk and
            // waits there; the next waypoint chooses which side of the trunk.
            if (currentPoint.tree != null && i == 0)
            {
                var nextPoint = waypoints[i + 1];
                var treeHeightPosition = GetFloorPosition(currentPoint.tree.position) + Vector3.up * squirrelTreeHeight;
                Vector3 jumpOffDirection = Vector3.up * 1.5f;

                AgentState idle = new AgentState();
                idle.name = "[" + i + "] Place at Top";
                idle.endPosition = treeHeightPosition;
                idle.SetIdle();
                idle.animationSpeed = idleAnimSpeed;
                // Zero duration: it only supplies the starting point for the jump down.
                idle.time = 0;
                idle.tree = currentPoint.tree;
                states.Add(idle);

                // For getting the right rotation
                var squirrelRunToTreeDirection = (GetFloorPosition(nextPoint.transform.position) - GetFloorPosition(currentPoint.tree.position)).withY(0).normalized;

                var previous = idle;
                AgentState runToBottom = new AgentState();
                runToBottom.name = "[" + i + "] Run To Bottom";
                // Lands 1.5 units above the ground and 1.2 units out from the trunk, toward the
                // next waypoint.
                runToBottom.endPosition = GetFloorPosition(currentPoint.tree.position) + jumpOffDirection + (squirrelRunToTreeDirection * 1.2f);

                runToBottom.SetJump();
                runToBottom.animationSpeed = jumpAnimSpeed;
                var travelDistanceRun = Vector3.Distance(runToBottom.endPosition, previous.endPosition);
                // Duration is distance over speed; e.g. a 12-unit drop at speed 4 lasts 3 seconds.
                runToBottom.time = travelDistanceRun / speed;
                runToBottom.tree = currentPoint.tree;
                states.Add(runToBottom);

                previous = runToBottom;
                // No tree is set here, so this wait is drawn as a ground state.
                AgentState idleTree = new AgentState();
                idleTree.name = "[" + i + "] Idle Squirreltree";
                idleTree.endPosition = previous.endPosition;
                idleTree.SetIdle();
                idleTree.animationSpeed = idleAnimSpeed;
                idleTree.time = idleByTreeTime;
                states.Add(idleTree);
            }
            else if(currentPoint.tree != null)
            {
                var treeHeightPosition = GetFloorPosition(currentPoint.tree.position) + Vector3.up * 30f;
                var previousPoint = waypoints[i - 1];

                // For getting the right rotation
                var squirrelRunToTreeDirection = (GetFloorPosition(previousPoint.transform.position) - GetFloorPosition(currentPoint.tree.position)).withY(0).normalized;

                AgentState runBeforMagicTree = new AgentState();
                runBeforMagicTree.name = "[" + i + "] Run to Magic Tree";
                // Stops 1.2 units out from the trunk, on the side facing the previous waypoint.
                runBeforMagicTree.endPosition = GetFloorPosition(currentPoint.tree.position) + (squirrelRunToTreeDirection * 1.2f);
                runBeforMagicTree.SetJump();
                runBeforMagicTree.animationSpeed = jumpAnimSpeed;
                // Measured from the previous waypoint itself, not from the previous state's end
                // point.
                var travelDistanceRunTree = Vector3.Distance(runBeforMagicTree.endPosition, previousPoint.transform.position);
                runBeforMagicTree.time = travelDistanceRunTree / speed;
                states.Add(runBeforMagicTree);

                AgentState idleBeforMagicTree = new AgentState();
                idleBeforMagicTree.name = "[" + i + "] Idle at Magic Tree";
                idleBeforMagicTree.endPosition = runBeforMagicTree.endPosition;
                idleBeforMagicTree.SetIdle();
                idleBeforMagicTree.animationSpeed = idleAnimSpeed;
                idleBeforMagicTree.time = idleByTreeTime;
                states.Add(idleBeforMagicTree);

                var previous = idleBeforMagicTree;

                AgentState runUpTree = new AgentState();
                runUpTree.name = "[" + i + "] Run Up Magic Tree";
                // The climb ends 30 units above the ground at the tree.
                runUpTree.endPosition = treeHeightPosition;
                runUpTree.SetJump();
                runUpTree.animationSpeed = jumpAnimSpeed;
                // Setting tree makes UpdatePosition keep this climb on the trunk surface.
                runUpTree.tree = currentPoint.tree;
                var travelDistance = Vector3.Distance(runUpTree.endPosition, previous.endPosition);
                runUpTree.time = travelDistance / speed;

                states.Add(runUpTree);
            }
            else
            {
                // A plain first point has no waypoint before it, so its run starts where it is.
                var previousPoint = i > 0 ? waypoints[i - 1] : currentPoint;

                // A run to the waypoint followed by a pause there; a first plain waypoint
                // therefore gives a zero-length run.
                AgentState run = new AgentState();
                run.name = "[" + i + "] Run ";
                run.endPosition = currentPoint.transform.position;
                run.SetJump();
                run.animationSpeed = jumpAnimSpeed;
                var travelDistance = Vector3.Distance(run.endPosition, previousPoint.transform.position);
                run.time = travelDistance / speed;
                states.Add(run);

                var previous = run;
                AgentState idle = new AgentState();
                idle.name = "[" + i + "] Idle";
                idle.endPosition = previous.endPosition;
                idle.SetIdle();
                idle.animationSpeed = idleAnimSpeed;
                idle.time = idleByWaypointTime;
                states.Add(idle);
            }
        }

        // UpdatePosition reads previous for each segment's start point and for the heading of idle
        // states.
        for (int i = 0; i < states.Count; i++)
        {
            if (i > 0)
            {
                states[i].previous = states[i - 1];
            }
            if (i < states.Count - 1)
            {
                states[i].next = states[i + 1];
            }
        }
    }

    /// <summary>
    /// Sets the clip at a normalized time of elapsed seconds times animation speed, so the pose is
    /// recomputed from route time each frame; e.g. 0.4 seconds into a jump at speed 3.5 gives 1.4.
    /// </summary>
    void SetAnimation(string animation, float time, float animationSpeed)
    {
        animator.Play(animation, 0, time * animationSpeed);
        animator.StopPlayback();
    }

    Vector3 GetPosition(Vector3 positionA, Vector3 positionB, float time)
    {
        return Vector3.Lerp(positionA, positionB, time);
    }

    /// <summary>
    /// One route segment: it moves from the previous state's end point to its own endPosition over
    /// time seconds while playing animation; a set tree keeps it on that tree's surface.
    /// </summary>
    [System.Serializable]
    public class AgentState
    {
        public string name;
        public Vector3 endPosition;
        public string animation;
        public float animationSpeed;
        public float time;
        public AgentState previous;
        public AgentState next;
        public Transform tree;

        public void SetIdle()
        {
            animation = "idle";
        }

        public void SetJump()
        {
            animation = "jump";
        }
    }
}
