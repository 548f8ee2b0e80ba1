using UnityEngine;

public class Waypoint101Node : MonoBehaviour
{

    public bool useVelocity;
    public bool useRotationSmoothness;
    public bool usePositionSmoothness;

    /// <summary>
    /// Only read when useVelocity is set; each segment's length is divided by it.
    /// </summary>
    public float Velocity = 1;

    public GameObject camera;
    public GameObject followerTrigger;


    public float rotationSmoothFactor = 1;
    public float positionSmoothFactor = 1;

    public GameObject rotationTarget;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Disables the main camera, if any, and enables this node's camera, which must carry a
    /// Camera. followerTrigger starts another follower.
    /// </summary>
    public void nodeTriggerEnter()
    {
        if (camera != null)
        {
            if (Camera.main) Camera.main.enabled = false;
            camera.GetComponent<Camera>().enabled = true;
            
             
        }

        if (followerTrigger != null)
        {
            followerTrigger.GetComponent<Waypoint101Follower>().enabled = true;
        }
    }
}
