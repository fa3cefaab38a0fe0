using UnityEngine;

public class CameraController : MonoBehaviour {

    public GameObject ship;
    private Movement ship_movement;

    private Vector3 shippos;

    private Camera cam;

	// Use this for initialization
	void Start ()
    {
        ship_movement = ship.GetComponent<Movement>();
        cam = GetComponent<Camera>();
	}
	
	// Update is called once per frame
	void Update ()
    {
        shippos = ship.transform.position;
        shippos.z = -10;
        this.transform.position = shippos;

        // Zoom follows ship speed: speed 0 gives size 10, speed 5 gives 45, speed 10 gives 80.
        // Faster speeds go past 80 because the mapping is not clamped.
        cam.orthographicSize = MapToRange(ship_movement.shipRigidbody.velocity.magnitude, 0, 10, 10, 80);

    }

    //Wandelt einen Wert (original) in den jeweiligen anderen Wertebereich um
    private float MapToRange(float original, float from1, float to1, float from2, float to2)
    {
        // Linear mapping. from1 and to1 must differ, or this divides by zero.
        float mult = (original - from1) / (to1 - from1);
        float res = mult * (to2 - from2) + from2;
        return res;
    }
}
