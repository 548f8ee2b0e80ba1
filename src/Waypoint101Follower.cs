/*
 * Drives its GameObject along a Waypoint101 path. Each frame it advances a timer, normalizes it by
 * the path's duration and eases toward the pose that the path gives for that time. It can add
 * shake and look at a path or node target. It completes at the end of the path and then switches
 * to nextWaypoints if one is set. Callbacks report movement, time, newly entered segments,
 * completion and switches.
 */
using System;
using UnityEngine;

public class Waypoint101Follower : MonoBehaviour
{

    /// <summary>
    /// While this is null, Update does nothing.
    /// </summary>
    public Waypoint101 waypoints;

    public Action<Waypoint101Follower> OnComplete;
    public Action<Waypoint101Follower, int, Waypoint101Node> OnPoint;
    public Action<Waypoint101Follower, int, Waypoint101Node> OnMove;
    public Action<Waypoint101Follower, float, Waypoint101Node> OnTime;
    public Action<Waypoint101Follower, Waypoint101> OnSwitch;
    float time;
    bool started;
    bool completed;

    private float lastShakeAt;
    /// <summary>
    /// Starting at −1 makes segment 0 count as newly entered on the first frame.
    /// </summary>
    private int previousPoint = -1;

    private Vector3 targetShake = new Vector3();
    private Vector3 currentShake = new Vector3();



    void Start()
    {

    }


    void Active()
    {

    }



    /// <summary>
    /// Resets progress and snaps to the new path's start, so the new path runs from the beginning.
    /// </summary>
    public void switchWaypoints(Waypoint101 nextWaypoints)
    {
        waypoints = nextWaypoints;
        time = 0;
        started = false;
        completed = false;
        previousPoint = -1;
        neutralizeState();
        if (OnSwitch != null)
            OnSwitch(this, nextWaypoints);
    }

    public void neutralizeState()
    {

        // The pose is taken from the first waypoint. If the path has a rotationTarget, looking at
        // it replaces the waypoint's rotation.
        transform.position = waypoints.waypoints[0].transform.position;


        if (waypoints.rotationTarget != null)
        {
            transform.LookAt(waypoints.rotationTarget.transform);
        }
        else
        {
            transform.rotation = waypoints.waypoints[0].transform.rotation;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (waypoints == null)
        {
            return;
        }


        // On the first active frame, the object snaps to the path start before any easing.
        if (!started)
        {
            started = true;
            neutralizeState();
        }
        // A completed follower stays still until switchWaypoints resets it.
        if (completed) return;


        time += Time.deltaTime;



        // With duration 4 and time 5, this gives 1.25, which is then held at 1.
        float normalizedTime = time / waypoints.duration;


        if (normalizedTime > 1)
        {
            normalizedTime = 1;

            // With reachEnd false, completion happens on the first frame past the duration. If no
            // next path is set, this frame still runs to the end once.
            if (!waypoints.reachEnd)
            {
                completed = true;
                if (OnComplete != null)
                    OnComplete(this);

                if (waypoints.nextWaypoints != null)
                {
                    switchWaypoints(waypoints.nextWaypoints.GetComponent<Waypoint101>());
                    return;

                }
            }
            else
            {

            }
        }


        Waypoint101.NormalizedInfo info = waypoints.getTimeInfo(normalizedTime);

        // A node on the waypoint that starts the current segment can override the path's smoothing
        // and look-at target.
        Waypoint101Node node = waypoints.waypoints[info.indexBefore].GetComponent<Waypoint101Node>();

        // The factor times deltaTime is used as a Lerp fraction. A factor of 1 at 60 fps closes
        // about 1/60 of the gap per frame, so the follower trails the path point.
        float currentRotationSmoothFactor = (node == null ? waypoints.rotationSmoothFactor : node.useRotationSmoothness ? node.rotationSmoothFactor : waypoints.rotationSmoothFactor) * Time.deltaTime;
        float currentPositionSmoothFactor = (node == null ? waypoints.positionSmoothFactor : node.usePositionSmoothness ? node.positionSmoothFactor : waypoints.positionSmoothFactor) * Time.deltaTime;


        if (gameObject.name == "ZoomCamera")
        {
        }

        Vector3 targetPosition = waypoints.getPosition(info);
        Quaternion targetRotation = waypoints.getRotation(info);



        if (waypoints.shakeFrequency > 0)
        {
            if (Time.time > lastShakeAt + waypoints.shakeFrequency)
            {
                // Every shakeFrequency seconds, a new target offset is chosen: a random unit
                // vector scaled per axis by shake and added as Euler degrees.
                targetShake = Vector3.Scale(UnityEngine.Random.onUnitSphere, waypoints.shake);
                lastShakeAt = Time.time;
            }
            currentShake = Vector3.Lerp(currentShake, targetShake, waypoints.shakeRoughness * Time.deltaTime);

            targetRotation = Quaternion.Euler(targetRotation.eulerAngles + currentShake);

        }


        // A look-at target replaces both the path rotation and the shake. A node's own target,
        // checked next, takes priority over the path's.
        if (waypoints.rotationTarget)
        {
            targetRotation = Quaternion.LookRotation(waypoints.rotationTarget.transform.position - transform.position);
        }


        if (node != null)
        {

            if (node.rotationTarget)
            {
                targetRotation = Quaternion.LookRotation(node.rotationTarget.transform.position - transform.position);
            }
        }



        if (!started)
        {
            started = true;
            transform.position = targetPosition;
            transform.rotation = targetRotation;
        }
        else
        {

            transform.position = Vector3.Lerp(transform.position, targetPosition, currentPositionSmoothFactor);
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, currentRotationSmoothFactor);

            // With reachEnd true, completion waits until the eased position is within endPrecision
            // of the final point, and then snaps to it exactly.
            if (normalizedTime == 1 && waypoints.reachEnd)
            {
                float distance = Vector3.Distance(transform.position, targetPosition);
                if (distance < waypoints.endPrecision)
                {
                    transform.position = targetPosition;
                    transform.rotation = targetRotation;

                    completed = true;
                    if (OnComplete != null)
                        OnComplete(this);

                    if (waypoints.nextWaypoints != null)
                    {
                        switchWaypoints(waypoints.nextWaypoints.GetComponent<Waypoint101>());
                        return;

                    }
                }
            }
        }

        if (OnMove != null)
            OnMove(this, info.indexBefore, node);

        if (OnTime != null)
            OnTime(this, normalizedTime, node);

        // This runs only when the segment index changes. If a frame skips several segments, only
        // the one landed on fires OnPoint and triggers its node.
        if (info.indexBefore != previousPoint)
        {

            if (OnPoint != null)
                OnPoint(this, info.indexBefore, node);


            if (node != null)
            {
                node.nodeTriggerEnter();

            }

            previousPoint = info.indexBefore;

        }


    }

    private float mapNumber(float s, float b1, float b2)
    {
        float a1 = 0;
        float a2 = 1;
        // Maps s from the range 0 to 1 linearly onto b1 to b2.
        return b1 + (s - a1) * (b2 - b1) / (a2 - a1);

    }
}
