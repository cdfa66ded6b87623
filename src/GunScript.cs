/*
 * Drives a 2D physics body upward by shots. Each click while the game runs spends one of 12
 * bullets, pushes the body along its local right axis, adds random spin, plays a particle burst
 * and briefly changes the camera background color before tweening it back to dark gray. Update
 * wraps the body horizontally and ends the game once it falls too far below the camera.
 * FixedUpdate caps its speed. Trigger pickups add gold, refill bullets or push upward. start()
 * re-arms the body after the game-over reset has made it kinematic.
 */
using UnityEngine;
using DG.Tweening;

public class GunScript : MonoBehaviour
{
    Rigidbody2D rb;

    public static GunScript instance;
    public Vector3 initialPos;

    int bullets;
    public GameObject particle;
    ParticleSystem ps;
    // Start is called before the first frame update
    void Start()
    {
        instance = this;
        rb = GetComponent<Rigidbody2D>();
        initialPos = transform.position;

        ps = particle.GetComponent<ParticleSystem>();
        rb.AddForce(transform.right * 1400f);

        start();
    }

    // Update is called once per frame
    void Update()
    {
        if (!GameManager.instance.isGameRunning) return;

        // At zero bullets, clicks do nothing until a "bullet" pickup or start() refills the count.
        if (Input.GetMouseButtonDown(0) && bullets>0)
        {
            // Clearing spin first means each shot's torque replaces the previous rotation instead
            // of stacking on it.
            rb.angularVelocity = 0;
            rb.AddForce(transform.right * 900f);

            // Random.Range with ints returns 0..99, so each direction of spin has a 50% chance.
            if (Random.Range(0, 100) < 50)
            {
                rb.AddTorque(Random.Range(0.8f, 1f) * 40f);
            }
            else
            {
                rb.AddTorque(Random.Range(0.8f, 1f) * -40f);
            }

            bullets--;
            UIHandler.instance.setBullet(bullets);
            ps.Play();
            Camera.main.DOColor(new Color(129f/255f, 79f/255f, 0), 0.1f).OnComplete(() =>
            {
                Camera.main.DOColor(new Color(0.12f, 0.12f, 0.12f), 0.1f);
            });
        }
        // Crossing 2.6 places the body at 2.5 on the opposite side, inside the other bound, so it
        // does not wrap straight back on the next frame.
        if(transform.position.x <-2.6f)
         transform.position = new Vector3(2.5f, transform.position.y, transform.position.z);
        if (transform.position.x > 2.6f)
         transform.position =new Vector3(-2.5f, transform.position.y, transform.position.z);

        // Example: with the camera at y 10 and the body at 3.9, the gap is 6.1 > 6, so the game
        // ends.
        if (Camera.main.transform.position.y - transform.position.y > 6f)
        {
            // Kinematic with zero velocity keeps the body parked at its start pose until start()
            // makes it dynamic again.
            rb.bodyType = RigidbodyType2D.Kinematic;
            rb.velocity = Vector2.zero;
            rb.angularVelocity = 0f;
            rb.transform.position = initialPos;
            transform.eulerAngles =new Vector3(0,0,90);

            GameManager.instance.gameOver();
        }
    }

    private void FixedUpdate()
    {
        if (!GameManager.instance.isGameRunning) return;

        // Horizontal speed is clamped to [-2, 2] and upward speed to 20; falling speed is not
        // capped.
        if (rb.velocity.x > 2f)
        {
            rb.velocity = new Vector2(2f, rb.velocity.y);
        }
        if (rb.velocity.x < -2f)
        {
            rb.velocity = new Vector2(-2f, rb.velocity.y);
        }
        if (rb.velocity.y > 20f)
        {
            rb.velocity = new Vector2(rb.velocity.x, 20f);
        }
    }

    public void start()
    {
        bullets = 12;
        UIHandler.instance.setBullet(bullets);
        rb.bodyType = RigidbodyType2D.Dynamic;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "money")
        {
            GameManager.instance.increaseGold();
        }
        if (other.gameObject.tag == "bullet")
        {
            bullets = 12;
            UIHandler.instance.setBullet(bullets);
        }
        if (other.gameObject.tag == "speed")
        {
            rb.AddForce(Vector3.up * 300f);
        }
        // Every trigger touched is deactivated, including ones with none of the three tags.
        other.gameObject.SetActive(false);
    }

}
