/*
 * Builds a path from the descendant transforms and maps a normalized time from 0 to 1 onto it.
 * Awake computes a weight for each segment, normalizes the weights to sum to 1, and stores
 * cumulative end points. getTimeInfo turns a time into a segment and a fraction within it, which
 * getPosition and getRotation interpolate. The public settings are read by Waypoint101Follower.
 */
using UnityEngine;
using System.Linq;

public class Waypoint101 : MonoBehaviour
{

    [HideInInspector]
    public Transform[] waypoints;

    [HideInInspector]
    public float[] distances;

    [HideInInspector]
    public float[] normalizedDistances;

    [HideInInspector]
    public float[] splitDistances;

    [HideInInspector]
    public float[] offsetDistances;

    [HideInInspector]
    public float totalDistance;

    public GameObject rotationTarget;
    public GameObject nextWaypoints;

    public float duration = 15;
    public float rotationSmoothFactor = 1;
    public float positionSmoothFactor = 1;

    public bool reachEnd = true;
    public float endPrecision = 1;

    public float shakeFrequency;
    public Vector3 shake = new Vector3();
    public float shakeRoughness = 1;



    public struct NormalizedInfo
    {
        public int indexBefore;
        public int indexAfter;

        public float position;
    }

    void Awake()
    {
        // This returns this object's own transform first and then all descendants depth-first, so
        // Skip(1) drops the path root and nested children also become waypoints.
        waypoints = GetComponentsInChildren<Transform>();
        waypoints = waypoints.Skip(1).ToArray();
        // n waypoints give n−1 segments, so a usable path needs at least two.
        distances = new float[waypoints.Length - 1];
        normalizedDistances = new float[waypoints.Length - 1];

        splitDistances = new float[waypoints.Length - 1];
        offsetDistances = new float[waypoints.Length - 1];

        for (int i = 0; i < waypoints.Length - 1; i++)
        {
            Vector3 from = waypoints[i].position;
            Vector3 to = waypoints[i + 1].position;

            float distance = Vector3.Distance(from, to);


            // A node on waypoint i governs the segment from i to i+1.
            Waypoint101Node node = waypoints[i].GetComponent<Waypoint101Node>();

            if (node != null)
            {
                if (node.useVelocity)
                {
                    // With velocity, the weight becomes travel time: a segment 10 long at Velocity
                    // 2 weighs 5.
                    distance = distance / node.Velocity;
                }
            }

            distances[i] = distance;

            totalDistance += distance;
        }


        float offset = 0;

        // For distances 2, 6 and 2 (total 10), the normalized weights are 0.2, 0.6 and 0.2. The
        // cumulative ends are 0.2, 0.8 and 1.0, and the segment starts are 0, 0.2 and 0.8.
        for (int i = 0; i < distances.Length; i++)
        {
            normalizedDistances[i] = distances[i] / totalDistance;
            splitDistances[i] = normalizedDistances[i] + offset;
            offsetDistances[i] = (offset);

            offset = splitDistances[i];
        }
    }

    /// <summary>
    /// Returns the first segment whose cumulative end is at or past the given time. If none
    /// matches, it returns the default struct: both indices 0 and position 0.
    /// </summary>
    public NormalizedInfo getTimeInfo(float time)
    {
        NormalizedInfo info = new NormalizedInfo();


        for (int i = 0; i < splitDistances.Length; i++)
        {


            // Rounding to 5 decimals lets time 1 match a last cumulative end that floating-point
            // sums left at 0.9999999.
            if (System.Math.Round(splitDistances[i], 5) >= System.Math.Round(time, 5))
            {
                info.indexBefore = i;
                info.indexAfter = i + 1;
                // With the weights above and time 0.5, segment 1 matches, and the position is 1 −
                // (0.8 − 0.5)/0.6 = 0.5.
                info.position = 1 - (splitDistances[i] - time) / (normalizedDistances[i]);

                return info;
            }
        }

        return info;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public Vector3 getPosition(NormalizedInfo info)
    {
        // Vector3.Lerp clamps the fraction to the range 0 to 1.
        Vector3 position = Vector3.Lerp(waypoints[info.indexBefore].position,
                                         waypoints[info.indexAfter].position,
                                         info.position);

        return position;
    }

    public Quaternion getRotation(NormalizedInfo info)
    {
        Quaternion rotation = Quaternion.Lerp(
            waypoints[info.indexBefore].rotation,
        waypoints[info.indexAfter].rotation,
        info.position);

        return rotation;
    }
}
