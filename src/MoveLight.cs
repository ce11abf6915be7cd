/*
 * Turns two named directional lights about the vertical axis as the main camera's parent pans
 * sideways. Start finds the lights and records the pivot's x; each frame the change in x since the
 * previous frame drives a rotation, scaled separately for each light.
 */
using UnityEngine;
    
public class MoveLight : MonoBehaviour
{
    // Use this for initialization

    private Transform dirLight1Transform;
    private Transform dirLight2Transform;
    private Transform pivot;
    private Transform cam;

    public float movementScale1 = 15f;
    public float movementScale2 = 5f;
    private float cameraMaxOutZoom = 200.0f;
    private float zoomScale;
    private float previousPivotX;
    private float cameraStartY;

    void Start ()
    {
        // GameObject.Find needs scene objects with exactly these names, and the main camera must
        // have a parent.
        dirLight1Transform = GameObject.Find("Directional light 1").GetComponent<Transform>();
        dirLight2Transform = GameObject.Find("Directional light 2").GetComponent<Transform>();

        cam = Camera.main.transform;
        pivot = cam.parent.transform;
        previousPivotX = pivot.position.x;
        cameraStartY = cam.position.y;

    }

    // Update is called once per frame
    void Update ()
    {
        // move light according to the movement of the map camera
        float dx = previousPivotX - pivot.position.x;
        // dx is the pan since the last frame; e.g. a pivot move of +0.1 gives dx = -0.1, and at a
        // delta time of 0.02 light 1 turns 0.02 × -0.1 × 15 = -0.03 degrees.
        if (dx != 0)
        {
            dirLight1Transform.Rotate(Vector3.up * Time.deltaTime * dx * movementScale1);
            dirLight2Transform.Rotate(Vector3.up * Time.deltaTime * dx * movementScale2);
        }
        // Resetting the reference each frame makes the rotation follow movement per frame rather
        // than the total distance moved.
        previousPivotX = pivot.position.x;
    }
    
}
