/*
 * Moves the camera up to follow the player's climb and never moves it down. It keeps the vertical
 * offset measured in Start, minus one unit.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {

    public GameObject player;

    public static CameraController instance;

    Vector3 offset = Vector3.zero;

    // Use this for initialization
    void Start () {
        instance = this;
        offset = transform.position - player.transform.position;
    }

    // Update is called once per frame
    void LateUpdate()
    {
        if(GameManager.instance.isGameRunning) {
            // A falling player leaves the camera in place; x stays at 0 and z at -10.
            if(player.transform.position.y + offset.y - 1 > transform.position.y) {
                transform.position = new Vector3(0, player.transform.position.y + offset.y - 1, -10);
            }
        }
    }
}
