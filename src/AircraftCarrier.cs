/*
 * Spawns aircraft from this carrier on a timer until a tagged-object cap is reached. Each spawn is
 * a random prefab from Objectman, placed at the first point of a child Waypoint101 path, scaled by
 * 1.5 and given its own Waypoint101Follower. Its FlightSystem and AIController stay off while the
 * follower flies the path, and are turned back on when the follower completes.
 */
using UnityEngine;
public class AircraftCarrier : MonoBehaviour
{
    public bool Enabled = true;


    public GameObject[] Objectman;

    private float lastSpawnAt;

    public float timeSpawn = 6;

    private int indexSpawn;

    public int totalSpawns = 3;
    public string Tag = "Enemy";

    public string Type = "Enemy";

    public bool once = false;

    private Waypoint101 waypoints;

    void Start()
    {
        waypoints = GetComponentInChildren<Waypoint101>();
        // The int overload of Random.Range excludes its upper bound, so the index is always within
        // 0 to Length-1. The prefab for the next spawn is chosen here in advance.
        indexSpawn = UnityEngine.Random.Range(0, Objectman.Length);
        lastSpawnAt = Time.time;
    }

    void Update()
    {
        if (!Enabled)
        {
            return;
        }

        // With lastSpawnAt 10 and timeSpawn 6, the first spawn can happen after 16. lastSpawnAt is
        // reset only when a spawn actually happens, so while the cap is reached the spawn fires as
        // soon as the count drops.
        if (Time.time > lastSpawnAt + timeSpawn)
        {
            // Counts every active object in the scene with this tag, not only this carrier's
            // spawns.
            GameObject[] spawns = GameObject.FindGameObjectsWithTag(Tag);

            if (spawns.Length < totalSpawns)
            {
                Transform start = waypoints.waypoints[0];
                lastSpawnAt = Time.time;

                GameObject airman = Instantiate(Objectman[indexSpawn]);
                airman.tag = Tag;
                indexSpawn = UnityEngine.Random.Range(0, Objectman.Length);

                Transform root = transform.root;

                if (root != null)
                {
                    airman.transform.parent = root;
                }

                airman.transform.position = start.position;
                airman.transform.rotation = start.rotation;


                // Flight and AI are turned off so they do not fight the follower for the
                // transform.
                airman.GetComponent<FlightSystem>().enabled = false;
                airman.GetComponent<AIController>().enabled = false;
                airman.transform.localScale *= 1.5f;


                Waypoint101Follower _follower = airman.AddComponent<Waypoint101Follower>();
                _follower.enabled = true;
                _follower.waypoints = waypoints;

                // These values are written to the shared path, so every follower on it is
                // affected. With reachEnd false, the follower completes once 4 seconds pass,
                // without waiting to reach the last point.
                waypoints.duration = 4;
                waypoints.reachEnd = false;
                _follower.OnComplete = delegate (Waypoint101Follower follower)
                {
                    follower.enabled = false;

                    follower.GetComponent<FlightSystem>().enabled = true;
                    follower.GetComponent<AIController>().enabled = true;
                };

                if (once)
                {
                    Enabled = false;
                }
            }

        }
    }
}
