/*
 * Controls the player ship. FixedUpdate applies thrust and turning only in play mode, and Update
 * handles Escape and firing. The spawner singleton supplies the mode and receives EndGame.
 */
using UnityEngine;

public class Movement : MonoBehaviour {

    public Rigidbody2D shipRigidbody;

    public GameObject laser;
    public GameObject laser_spawn;
    public float laser_cooldown = 0.5f;
    private float time_until_next = 0.5f;

    void Start ()
    {
        shipRigidbody = GetComponent<Rigidbody2D>();
    }

	void FixedUpdate()
    {
        if(Singelton<AstroidSpawner>.instance.currentMode == AstroidSpawner.Mode.play)
        {
            // W wins over S, and A wins over D, when both are held.
            if(Input.GetKey(KeyCode.W))
            {
                this.shipRigidbody.AddRelativeForce(Vector3.up * 10);
            }
            else if(Input.GetKey(KeyCode.S))
            {
                this.shipRigidbody.AddRelativeForce(Vector3.up *10 * -1);
            }

            if(Input.GetKey(KeyCode.A))
            {
                shipRigidbody.AddTorque(20f);
            }
            else if(Input.GetKey(KeyCode.D))
            {
                shipRigidbody.AddTorque(-20f);
            }
        }
    }

    void Update()
    {
        // Escape is checked in every mode.
        if(Input.GetKeyUp(KeyCode.Escape))
        {
            Singelton<AstroidSpawner>.instance.EndGame();
        }


        // A press fires at once. On the same frame the held-key branch below also runs and starts
        // the countdown.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            Instantiate(laser, laser_spawn.transform.position, transform.rotation);
        }
        if (Input.GetKey(KeyCode.Space))
        {
            // While Space is held, another laser fires each time the countdown reaches zero, about
            // every 0.2 s. Only the first hold starts from 0.5.
            if (time_until_next <= 0)
            {
                Instantiate(laser, laser_spawn.transform.position, transform.rotation);
                time_until_next = 0.2f;
            }
            else
            {
                time_until_next -= Time.deltaTime;
            }
        }
        else if (Input.GetKeyUp(KeyCode.Space))
        {
            // Releasing resets the countdown, so the next press fires immediately and then waits
            // 0.2 s.
            time_until_next = 0.2f;
        }

    }

}
