/*
 * Keeps the asteroid pool and the game state. Start fills the inactive list, StartGame resets the
 * score and starts the SpawnWave loop, and EndGame stops it. Asteroids report Earth or player hits
 * through EarthHit and PlayerHit, which can end the game. They also return themselves through
 * DespawnAstroid.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class AstroidSpawner : Singelton<AstroidSpawner> {
    public enum Mode
    {
        play,
        pause
    }

    public Mode currentMode = Mode.pause;
    public GameObject[] AstroidPrefabs = new GameObject[3];

    public GameObject player;
    public GameObject playerSpawn;

    public List<GameObject> astroids_inactiv = new List<GameObject>();
    public List<GameObject> astroids_active = new List<GameObject>();

    /// <summary>
    /// Seconds since the last StartGame. Update adds to it in every mode, and it sets the wave
    /// size.
    /// </summary>
    private float time = 0.0f;

    public int earthHP = 100;
    public int shipLives = 3;
    public Slider earthHPSlider;

    //Menu
    public GameObject menu;
    public GameObject ingameUI;

	// Use this for initialization
	void Start ()
    {
        // The <= bound creates 101 asteroids, with prefab indices 0 to 2.
        for(int i=0; i<=100;i++)
            astroids_inactiv.Add(Instantiate(AstroidPrefabs[Random.Range(0, 3)]));
    }

    public void StartGame()
    {
        menu.SetActive(false);
        ingameUI.SetActive(true);
        currentMode = Mode.play;
        player.transform.position = playerSpawn.transform.position;
        player.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        time = 0.0f;
        earthHP = 100;
        shipLives = 3;
        earthHPSlider.value = earthHP;
        StartCoroutine(SpawnWave());
    }

    public void EndGame()
    {
        menu.SetActive(true);
        ingameUI.SetActive(false);
        currentMode = Mode.pause;
        // Stops SpawnWave. Asteroids that are already active stay in play.
        StopAllCoroutines();
    }

	// Update is called once per frame
	void Update ()
    {
        time += Time.deltaTime;
    }

    IEnumerator SpawnWave()
    {
        while (true)
        {
            // The centre is picked before the wait, at radius 200 from the origin. Each asteroid
            // is then placed within radius 20 of it.
            float angle_center = Random.Range(0.0f, 1.0f) * Mathf.PI * 2;
            Vector3 pos_center;
            pos_center.x = Mathf.Cos(angle_center) * 200;
            pos_center.y = Mathf.Sin(angle_center) * 200;
            pos_center.z = 0;

            // Realtime wait, so the 10 s interval ignores Time.timeScale.
            yield return new WaitForSecondsRealtime(10);
            // With time at 25 s this spawns 3 asteroids (i = 0, 1, 2), or fewer if the pool runs
            // out.
            for (int i = 0; i <= time / 10.0f && astroids_inactiv.Count > 0; i++)
            {       
                float angle = Random.Range(0.0f, 1.0f) * Mathf.PI * 2;
                Vector3 pos;
                pos.x = Mathf.Cos(angle) * 20;
                pos.y = Mathf.Sin(angle) * 20;
                pos.z = 0;

                pos = pos_center + pos;

                //Setzt den ersten Asteroiden an die Pos.
                Singelton<AstroidSpawner>.instance.astroids_inactiv[0].transform.position = pos;
                // Activating triggers the asteroid's OnEnable, which uses the position set just
                // above.
                Singelton<AstroidSpawner>.instance.astroids_inactiv[0].SetActive(true);
                
                //Überträgt ihn auf auf die aktive Liste und löscht ihn von der inaktiven.
                Singelton<AstroidSpawner>.instance.astroids_active.Add(Singelton<AstroidSpawner>.instance.astroids_inactiv[0]);
                // Always takes index 0; the loop ends once the inactive list is empty.
                Singelton<AstroidSpawner>.instance.astroids_inactiv.RemoveAt(0);

            }
        }
    }

    public void DespawnAstroid(GameObject astroid)
    {
        Singelton<AstroidSpawner>.instance.astroids_active.Remove(astroid);
        Singelton<AstroidSpawner>.instance.astroids_inactiv.Add(astroid);
    }

    public void EarthHit()
    {
        // Starting from 100, nineteen hits bring HP down to 5, and the twentieth ends the game
        // without changing HP or the slider.
        if (earthHP > 5)
        {
            earthHP -= 5;
            earthHPSlider.value = earthHP;
        }
        else
        {
            EndGame();           
        }
    }

    public void PlayerHit()
    {
        // With 3 lives, the third hit ends the game.
        if (shipLives > 1)
        {
            shipLives--;           
        }
        else
        {
            EndGame();
        }
    }

    public void QuitGame ()
    {
        Application.Quit();
    }
}
