/*
 * Physics body for the flappy player. Gravity is off until SetStart(true), each tap sets an upward
 * speed, and the collision and trigger callbacks set the flags the controller polls.
 */
using UnityEngine;

public class FlappyPlayer : MonoBehaviour
{
    [SerializeField] private Animator animator;
    [SerializeField] private ParticleSystem particles;

    private Rigidbody2D body;
    private bool isColision;
    private float Xpos;

    public bool isCoin;

    private void Awake()
    {
        body = GetComponent<Rigidbody2D>();
    }

    public void Init(Vector3 position)
    {
        Xpos = position.x;
        transform.position = position;
        transform.rotation = Quaternion.identity;
        isColision = false;
        particles.Stop();
        isCoin = false;
        animator.enabled = true;
        SetStart(false);
    }

    public void SetStart(bool val)
    {
        // Zero gravity keeps the player hovering before the first tap.
        body.gravityScale = val == true ? 2.0f : 0.0f;
    }
    public void OnTouch()
    {
        body.velocity = new Vector2(0, 6);
    }

    public void OnUpdate()
    {
        // The tilt is vertical speed times 3, so a tap's speed of 6 gives 18 degrees.
        float angle = body.velocity.y * 30 / 10;

        // Lerp clamps its factor, so once Time.time reaches about 3.3 s the rotation takes the
        // target angle each frame.
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0f, 0f, angle), Time.time * 0.3f);

        if (transform.localPosition.x != Xpos)
        {
            // Pinned to the starting x, so bumps cannot shift the player sideways.
            transform.localPosition = new Vector3(Xpos, transform.localPosition.y);
        }
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.tag == "box")
        {
            if (isColision == false)
            {
                // Particles start only on the first box hit.
                particles.Play();
            }
            isColision = true;
            animator.enabled = false;
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(0f, 0f, -180), Time.time * 0.3f);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Any trigger counts as a coin and is hidden. After a crash, pickups are ignored.
        if (isColision == false)
        {
            isCoin = true;
            other.gameObject.SetActive(false);
        }
    }

    public bool IsCollision()
    {
        return isColision;
    }
}
