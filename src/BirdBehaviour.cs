/*
 * Patrols a bird back and forth at its home height, picking random x targets inside the room
 * collider found on its grandparent, and dives at the player when the player is below it and in
 * range. OnEnable puts it back at its first spawn position with attacks locked, and FirstAttack
 * unlocks them after firstWait seconds. Update then starts SwoopAttack, which holds isCharging to
 * pause patrol and keeps canAttack false until its cool-down ends. Collision callbacks end a dive
 * by clearing haventHit, and rock triggers cost hit points. Death turns the body into a falling
 * dynamic object, which ApplyGroundedState later brings to rest on the ground.
 */
using UnityEngine;

public class BirdBehaviour : MonoBehaviour
{
    [Header("Settings")]
    public float moveSpeed = 3f;
    public float chargeSpeed = 10f;
    public float detectRange = 100f;
    public float minAttackDelay = 1f;
    public float maxAttackDelay = 3f;
    /// <summary>
    /// Seconds after each enable before the first dive is allowed; timer counts up toward it.
    /// </summary>
    private float firstWait = 3;
    private float timer;
    private bool attacked = false;

    /// <summary>
    /// Captured once in Awake, so every re-enable returns the bird to where it first spawned, not
    /// to where it wandered.
    /// </summary>
    private Vector3 initialHomePos;
    public float flashDuration = 0.15f;

    private bool isDead = false;

    private Rigidbody2D rb;
    private SpriteRenderer spriteRenderer;
    private Vector3 startPos;
    private float targetX;
    private bool isCharging = false;
    private Transform player;
    /// <summary>
    /// Three rock hits kill the bird, and OnEnable does not restore this value.
    /// </summary>
    private int hp = 3;
    /// <summary>
    /// Stays true while a dive runs; a Player or Ground collision clears it to end the dive early,
    /// and the end of the cool-down sets it back.
    /// </summary>
    private bool haventHit = true;
    private bool canAttack = true;
    private Collider2D roomCollider;

    public Animator animator;

    // Audio Variables
    private AudioSource audioSource;
    public AudioClip attackClip;
    public AudioClip damageClip;
    public float minPitch = 0.8f;
    public float maxPitch = 1.2f;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        initialHomePos = transform.position;
        animator = GetComponentInChildren<Animator>();
        spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        rb = GetComponent<Rigidbody2D>();
        // Kinematic so the script moves it directly; full kinematic contacts let it still receive
        // collision callbacks from static and kinematic bodies such as the ground.
        rb.bodyType = RigidbodyType2D.Kinematic;
        rb.useFullKinematicContacts = true;

        // Get the Collider of the parent Structure
        roomCollider = transform.parent.parent.GetComponent<Collider2D>();
    }

    void OnEnable()
    {
        // A bird that died and is enabled again skips the reset and stays lying where it landed.
        if (isDead)
        {
            ApplyGroundedState();
            return;
        }

        if (PlayerController.Instance != null)
        {
            player = PlayerController.Instance.transform;
        }

        transform.position = initialHomePos;
        transform.rotation = Quaternion.identity;

        startPos = initialHomePos;
        isCharging = false;
        // Attacks stay locked until FirstAttack has counted firstWait seconds again.
        canAttack = false;
        attacked = false;
        timer = 0;
        haventHit = true;

        if (rb != null)
        {
            rb.bodyType = RigidbodyType2D.Kinematic;
            rb.linearVelocity = Vector2.zero;
        }

        animator.SetBool("attack", false);
        animator.SetBool("dead", false);
        animator.SetBool("grounded", false);

        PickNewRandomTarget();
    }

    void Update()
    {
        if (!attacked)
        {
            FirstAttack();
        }

        // While a dive runs, the coroutine owns the position, so patrol and new attack checks are
        // skipped.
        if (isCharging) return;

        MoveToRandomTarget();

        // Uses the player transform taken in OnEnable; the y test below means only a player lower
        // than the bird can trigger a dive.
        float distToPlayer = Vector2.Distance(transform.position, player.position);

        // The bird waits for the attack coroutine to finish before attacking again.
        if (canAttack && distToPlayer < detectRange && player.position.y < transform.position.y)
        {
            StartCoroutine(SwoopAttack());
        }
    }

    void MoveToRandomTarget()
    {
        // Patrol keeps y at the home height and changes only x.
        Vector3 targetPoint = new Vector3(targetX, startPos.y, 0);
        transform.position = Vector3.MoveTowards(transform.position, targetPoint, moveSpeed * Time.deltaTime);

        FlipSprite(targetX);

        // Being within 0.1 units counts as arrived; for example, x 3.95 heading to 4.0 picks a new
        // target.
        if (Mathf.Abs(transform.position.x - targetX) < 0.1f)
        {
            PickNewRandomTarget();
        }
    }

    void FlipSprite(float targetX)
    {
        // Facing follows the sign of the x scale: a target to the right gives a negative scale,
        // one to the left a positive scale, and an equal x leaves it unchanged.
        if (targetX > transform.position.x)
        {
            transform.localScale = new Vector3(-Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
        }
        else if (targetX < transform.position.x)
        {
            transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
        }
    }

    void PickNewRandomTarget()
    {
        if (roomCollider != null)
        {
            // With room bounds from -6 to 6, any x in that range can be picked; otherwise the
            // target stays within 4 units of startPos.x, for example 6 to 14 for a home at x 10.
            targetX = Random.Range(roomCollider.bounds.min.x, roomCollider.bounds.max.x);
        }
        else
        {
            targetX = startPos.x + Random.Range(-4f, 4f);
        }
    }

    System.Collections.IEnumerator SwoopAttack()
    {
        // Two 0.2 s waits give a 0.4 s wind-up with the attack animation and sound before the bird
        // commits.
        animator.SetBool("attack", true);
        isCharging = true;
        canAttack = false; // Lock out further attack attempts
        PlaySound(attackClip);
        yield return new WaitForSeconds(0.2f);

        yield return new WaitForSeconds(0.2f);

        // The player's position is read once after the wind-up, so the dive goes to where the
        // player was then, not to where they move afterwards.
        Vector3 targetPos = player.position;

        Vector3 direction = (targetPos - transform.position).normalized;
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        // Turns the sprite along the dive: a straight-down dive gives an atan2 of -90, so adding
        // 90 leaves the rotation at 0.
        transform.rotation = Quaternion.Euler(0, 0, angle + 90);

        while (Vector3.Distance(transform.position, targetPos) > 0.2f && haventHit)
        {
            Vector3 boundedTarget = Vector3.MoveTowards(transform.position, targetPos, chargeSpeed * Time.deltaTime);
            // Clamping to the room bounds, where there is a room collider, keeps the dive inside the
            // room; if the target lies outside it, the loop ends only on a hit or the ground.
            if (roomCollider != null)
            {
                boundedTarget.x = Mathf.Clamp(boundedTarget.x, roomCollider.bounds.min.x, roomCollider.bounds.max.x);
                boundedTarget.y = Mathf.Clamp(boundedTarget.y, roomCollider.bounds.min.y, roomCollider.bounds.max.y);
            }
            transform.position = boundedTarget;
            yield return null;
        }


        // Climbs straight back up to home height at the x where the dive ended, easing the
        // rotation back to upright on the way.
        Vector3 returnHeightPos = new Vector3(transform.position.x, startPos.y, 0);
        while (Vector3.Distance(transform.position, returnHeightPos) > 0.1f)
        {
            animator.SetBool("attack", false);
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.identity, Time.deltaTime * moveSpeed * 10f);
            transform.position = Vector3.MoveTowards(transform.position, returnHeightPos, moveSpeed * Time.deltaTime);
            yield return null;
        }

        // Patrol resumes here, but canAttack stays false through a random cool-down between
        // minAttackDelay and maxAttackDelay seconds.
        isCharging = false;

        float waitTime = Random.Range(minAttackDelay, maxAttackDelay);
        yield return new WaitForSeconds(waitTime);
        haventHit = true;
        canAttack = true; // Unlock attack state after the full cycle reset
    }
    /// <summary>
    /// The Player and Ground tags end the dive here; after death the Ground trigger check below
    /// lands the bird instead.
    /// </summary>
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider.tag == "Player" && !isDead)
        {
            collision.gameObject.GetComponent<PlayerController>().TakeDamage();
            haventHit = false;
        }
        if (collision.collider.tag == "Ground" && !isDead)
        {
            haventHit = false;
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "Rock" && !isDead)
        {
            TakeDamage();
        }

        // This still runs after Death has disabled the script, because Unity delivers trigger
        // events to disabled behaviours; the dead bird's trigger collider touching Ground lands
        // it.
        if (isDead && collision.CompareTag("Ground"))
        {
            ApplyGroundedState();
        }
    }

    private void FirstAttack()
    {
        timer += Time.deltaTime;
        // With firstWait at 3, the first dive is allowed on the first frame after 3 seconds;
        // attacked then stops this counter for the rest of the enable.
        if (timer > firstWait)
        {
            attacked = true;
            canAttack = true; // Flag to trigger the first attack
        }
    }

    private void TakeDamage()
    {
        // With hp at 3, the third rock hit reaches 0 and calls Death.
        hp--;
        PlaySound(damageClip);

        if (spriteRenderer != null)
        {
            // Restarts the flash by name, so StopCoroutine finds the running one and repeated hits
            // within flashDuration still end on white.
            StopCoroutine("FlashRed");
            StartCoroutine("FlashRed");
        }

        if (hp <= 0)
        {
            Death();
        }
    }

    /// <summary>
    /// A dead bird becomes dynamic with gravity and is knocked toward the room centre (its home
    /// without a room collider), e.g. (5, 5) when the centre lies to the right. Its collider
    /// becomes a trigger so it falls through the player, and the script disables itself.
    /// </summary>
    void Death()
    {
        if (isDead) return;

        isDead = true;
        animator.SetBool("dead", true);
        // Also cancels any dive or flash in progress, which is why the colour is reset to white by
        // hand.
        StopAllCoroutines();
        if (spriteRenderer != null) spriteRenderer.color = Color.white;

        rb.bodyType = RigidbodyType2D.Dynamic;
        rb.gravityScale = 2f;

        Collider2D bodyCol = GetComponent<Collider2D>();
        if (bodyCol != null) bodyCol.isTrigger = true;

        float centreX = roomCollider != null ? roomCollider.bounds.center.x : startPos.x;
        float directionX = (centreX > transform.position.x) ? 1f : -1f;
        Vector2 deathForce = new Vector2(directionX * 5f, 5f);

        rb.AddForce(deathForce, ForceMode2D.Impulse);
        this.enabled = false;
    }

    System.Collections.IEnumerator FlashRed()
    {
        spriteRenderer.color = Color.red;
        yield return new WaitForSeconds(flashDuration);
        spriteRenderer.color = Color.white;
    }

    void ApplyGroundedState()
    {
        // Dynamic with zero gravity and zeroed velocities keeps the body resting still where it
        // touched the ground.
        rb.bodyType = RigidbodyType2D.Dynamic;
        rb.linearVelocity = Vector2.zero;
        rb.gravityScale = 0f;
        rb.angularVelocity = 0f;
        transform.rotation = Quaternion.identity;

        animator.SetBool("dead", false);
        animator.SetBool("grounded", true);

        // Disabling stops Update; a later enable comes back through the isDead branch of OnEnable
        // to this same state.
        this.enabled = false;
    }

    void PlaySound(AudioClip clip)
    {
        if (clip == null || audioSource == null) return;

        // Each clip gets a random pitch between minPitch and maxPitch on the shared audio source.
        audioSource.pitch = Random.Range(minPitch, maxPitch);
        audioSource.PlayOneShot(clip);
    }
}
