/*
 * Sinks and tilts the airship as its child engines are destroyed. Start records each direct child
 * named "Engine" and its sideways offset. FixedUpdate counts the lost engines and rebuilds a
 * target pose from the starting pose. Update eases the ship toward that target.
 */
using System.Collections.Generic;
using UnityEngine;

public class Airship : MonoBehaviour
{

    private Vector3 targetPosition;

    private Quaternion targetRotation;


    private List<GameObject> Engines = new List<GameObject>();

    private List<float> EngineBearings = new List<float>();

    private GameObject engine;


    Vector3 initialPosition = new Vector3();

    Quaternion initialRotation = new Quaternion();


    private float lastTargetY;
    private float lastTargetRotationZ;
    private float lastTargetRotationX ;

    // Use this for initialization
    void Start()
    {
        initialPosition = transform.position;
        initialRotation = transform.localRotation;

        targetPosition = initialPosition;
        targetRotation = initialRotation;

        // Enumerating a Transform visits only its direct children.
        foreach (Transform child in gameObject.transform)
        {

            if (child.gameObject.name == "Engine")
            {

                Engines.Add(child.gameObject);

                // The x value in the ship's local space tells whether the engine sits left or
                // right of centre.
                Vector3 relativeLocation = transform.InverseTransformPoint(child.gameObject.transform.position);

                EngineBearings.Add(relativeLocation.x);


            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The fraction is 0.2 × deltaTime, about 0.0033 per frame at 60 fps. The ship therefore
        // closes a small share of the remaining gap each frame and settles slowly.
        transform.position = Vector3.Lerp(transform.position, targetPosition, Time.deltaTime * 0.2f);
        transform.localRotation = Quaternion.Lerp(transform.localRotation, targetRotation, Time.deltaTime * 0.2f);
    }

    void FixedUpdate()
    {
        float targetY = 0;
        float targetRotationZ = 0;
        float targetRotationX = 0;


        for (int i = 0; i < Engines.Count; i++)
        {


            engine = Engines[i];

            // Unity's overloaded == reports a destroyed GameObject as null, so a destroyed engine
            // counts as lost.
            if (engine == null)
            {
                targetY -= 200;
                // Losing an engine at local x 8 rolls the ship by −2 degrees, and one at x −8 by
                // +2. If both are lost, the rolls cancel, and the ship sinks 400 and pitches −10
                // degrees.
                targetRotationZ -= EngineBearings[i] / 4;
                targetRotationX -= 5;
            }

        }

        // The last values start at 0, so nothing is rebuilt while all engines are intact. The
        // target then already equals the initial pose.
        if( targetY!=lastTargetY ||   targetRotationZ != lastTargetRotationZ ||  targetRotationX != lastTargetRotationX)
        {
            targetPosition = initialPosition + new Vector3(0, targetY, 0);
            targetRotation = Quaternion.Euler(initialRotation.eulerAngles + new Vector3(targetRotationX, 0, targetRotationZ));
            lastTargetY = targetY;
            lastTargetRotationZ = targetRotationZ;
            lastTargetRotationX = targetRotationX;
        }

    }
}
