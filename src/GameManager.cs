/*
 * Runs a vertical climbing round. startGame creates the selected gun prefab, resets score and
 * spawn height, and lays out pickups. While the round runs, Update adds another batch of 30
 * pickups whenever the player comes within 12 units of the highest one, and it raises the score to
 * the player's whole-number height. gameOver shows an interstitial through ADS, destroys the
 * player and the spawned objects, saves best and gold to PlayerPrefs, and resets the camera.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour {

    public bool isGameRunning;

    public static GameManager instance;

    public GameObject moneyPrefab;
    public GameObject bulletPrefab;
    public GameObject speedPrefab;

    public GameObject player;

    float spawnPosY;

    List<GameObject> spawneds;

    int score;
    int best;

    public int golds;

    public GameObject activeGunPrefab;

    void Awake()
    {
        instance = this;
        spawneds = new List<GameObject>();
    }

	// Use this for initialization
	void Start () {
        best = PlayerPrefs.GetInt("best", 0);
        UIHandler.instance.setBest(best);
        golds = PlayerPrefs.GetInt("gold", 0);
        UIHandler.instance.setGold(golds);
    }
	
	// Update is called once per frame
	void Update () {
		if(!isGameRunning) {
            return;
        }

        // Example: spawnPosY 40 with the player at 29 gives a gap of 11, which is below 12, so 30
        // more pickups raise spawnPosY by 30 to 150 units.
        if(spawnPosY - player.transform.position.y < 12) {
            spawnGolds();
        }

        // The cast drops the fraction, so a height of 7.9 scores 7; the score only rises, so
        // falling back never lowers it.
        if( (int)player.transform.position.y > score) {
            score = (int)player.transform.position.y;
            UIHandler.instance.setScore(score);
        }
    }

    void startGame()
    {
        // Uses the prefab setSkin last chose, so a skin change takes effect at the next start; the
        // camera is pointed at this new instance.
        player = Instantiate(activeGunPrefab);
        player.transform.position = new Vector3(0, -0.5f, 0);
        CameraController.instance.player = player;
        score = 0;
        UIHandler.instance.setScore(score);
        spawnPosY = 0;
        UIHandler.instance.startGame();
        spawnGolds();
        // Set last, so Update and the camera wait until the player and the first pickups exist.
        isGameRunning = true;
    }

    void spawnGolds()
    {
        for (int i = 0; i < 30; i++)
        {
            GameObject spawned;
            // Index 15 gets a speed pickup; Random.Range's integer upper bound is exclusive, so
            // other indices get money for 0 to 95 (96 in 100) and a bullet otherwise.
            if(i == 15 || i == 30) {
                spawned = Instantiate(speedPrefab);
            } else if(Random.Range(0, 100) < 96) {
                spawned = Instantiate(moneyPrefab);
            } else {
                spawned = Instantiate(bulletPrefab);
            }
            spawnPosY += Random.Range(1f, 5f);
            // x lies between -2 and 2; y sits 3 units above the running spawn height, so the first
            // pickup is at least 4 units up.
            spawned.transform.position = new Vector3(Random.Range(-2f,2f), 3f + spawnPosY, 0);
            spawneds.Add(spawned);
        }
    }

    public void clickedStart()
    {
        startGame();
    }

    public void clickedRestart()
    {
        UIHandler.instance.restartGame();
    }

    public void gameOver()
    {
        
        ADS.instance.showAd();
        Destroy(player);
        foreach(GameObject spawned in spawneds) {
            Destroy(spawned);
        }
        if(score > best) {
            best = score;
            PlayerPrefs.SetInt("best", best);
        }
        Camera.main.transform.position = new Vector3(0, 0, -10);
        UIHandler.instance.endGame();
        UIHandler.instance.setBest(best);
        isGameRunning = false;
        // increaseGold only updates memory and the UI, so gold collected during a round is written
        // to storage here or by purchaseSkin.
        PlayerPrefs.SetInt("gold", golds);
    }

    public void purchaseSkin(int price)
    {
        golds -= price;
        PlayerPrefs.SetInt("gold", golds);
        UIHandler.instance.setGold(golds);
    }

    public void setSkin(int id)
    {
        activeGunPrefab = SkinManager.instance.skins[id].prefab;
    } 

    public void increaseGold()
    {
        golds++;
        UIHandler.instance.setGold(golds);
    }
}
