/*
 * Drives a boss that drifts toward random x targets while bobbing on a sine wave around its spawn
 * height. Every attackInterval seconds it either shoots a fireball at the player or runs a tail
 * swoop. isSwooping pauses the drift and the attack timer while TailSwoopAttack moves the boss
 * itself. Rock triggers remove hit points and flash the sprite. The last hit runs Death, which
 * drops the body under gravity with its collider off and, after deathDelay, asks the SceneFader
 * found in Awake to load the main menu scene.
 */
using UnityEngine;
using System.Collections;

public class BossBehaviour : MonoBehaviour
{
    [Header("Movement Settings")]
    public float moveSpeed = 4f;
    public float waveAmplitude = 2f;
    public float waveFrequency = 2f;
    public float attackInterval = 4f;

    [Header("Attack Settings")]
    public GameObject fireballPrefab;
    public Transform mouthPoint;
    public GameObject tailHitbox;
    public GameObject fireballChild;

    [Header("Health & Death")]
    public int hp = 9;
    public float flashDuration = 0.15f;
    public float minPitch = 0.9f;
    public float maxPitch = 1.1f;
    private SpriteRenderer mainSpriteRenderer;
    private bool isDead;

    [Header("Audio")]
    private AudioSource audioSource;
    public AudioClip shootClip;
    public AudioClip damageClip;

    [Header("Death Sequence")]
    public float deathDelay = 3f;
    /// <summary>
    /// Found once in Awake; without one, the death sequence only logs an error.
    /// </summary>
    private SceneFader sceneFader; 

    private Animator animator;
    private float timer;
    private Vector3 initialHomePos;
    private Rigidbody2D rb;
    private SpriteRenderer spriteRenderer;
    private Transform player;
    private Collider2D roomCollider;
    private float targetX;
    private bool isSwooping;

    void Awake()
    {
        animator = GetComponent<Animator>();
        initialHomePos = transform.position;
        rb = GetComponent<Rigidbody2D>();
        audioSource = GetComponent<AudioSource>();
        // Plays the damage clip on wake.
        PlayRandomizedSound(damageClip);
        mainSpriteRenderer = GetComponentInChildren<SpriteRenderer>();

        sceneFader = Object.FindFirstObjectByType<SceneFader>();

        // Get the Collider of the parent Structure
        if (transform.parent != null && transform.parent.parent != null)
        {
            // Without a grandparent or a collider on it, drift targets are picked around the
            // current position instead.
            roomCollider = transform.parent.parent.GetComponent<Collider2D>();
        }

        // The tail hitbox is live only during the strike window of TailSwoopAttack; it is used
        // here without a null check, so it must be assigned.
        tailHitbox.SetActive(false);
        if (fireballChild != null)
        {
            // fireballChild stays hidden until Death shows it.
            fireballChild.SetActive(false);
        }
    }

    void Start()
    {
        // The player is looked up once; fireballs and swoops read player.position from this
        // transform.
        if (PlayerController.Instance != null) player = PlayerController.Instance.transform;
        PickNewRandomTarget();
    }

    void Update()
    {
        Debug.Log(hp);
        if (isDead) return;

        if (!isSwooping)
        {
            WavyMovement();
            HandleAttackTimer();
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Rock") && !isDead)
        {
            TakeDamage();
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider.CompareTag("Player") && !isDead)
        {
            PlayerController pc = collision.gameObject.GetComponent<PlayerController>();
            if (pc != null)
            {
                pc.TakeDamage();
            }
        }
    }

    public void TakeDamage()
    {
        // With the default hp of 9, nine hits kill the boss; the red flash runs only on hits it
        // survives.
        hp--;
        PlayRandomizedSound(damageClip);

        if (hp <= 0)
        {
            Death();
        }
        else
        {
            StopCoroutine("FlashRed");
            StartCoroutine("FlashRed");
        }
    }
    IEnumerator FlashRed()
    {
        if (mainSpriteRenderer != null)
        {
            mainSpriteRenderer.color = Color.red;
            yield return new WaitForSeconds(flashDuration);
            mainSpriteRenderer.color = Color.white;
        }
    }
    void Death()
    {
        if (isDead) return;
        isDead = true;

        // Stops any running swoop or flash; the tail hitbox is switched off below because a
        // stopped swoop never reaches its own shutdown.
        StopAllCoroutines();

        if (mainSpriteRenderer != null)
        {
            mainSpriteRenderer.color = Color.white;

            mainSpriteRenderer.enabled = false;
        }

        if (animator != null)
        {
            animator.enabled = false;
        }

        if (fireballChild != null)
        {
            fireballChild.SetActive(true);
        }

        rb.bodyType = RigidbodyType2D.Dynamic;
        rb.gravityScale = 2f; 

        rb.linearVelocity = Vector2.zero;
        // Zeroing the velocity first means the upward impulse of 10 starts the same arc every
        // time; with the collider disabled below, the body falls through everything.
        rb.AddForce(Vector2.up * 10f, ForceMode2D.Impulse);

        if (tailHitbox != null)
        {
            tailHitbox.SetActive(false);
        }

        // Disable the collider so player can pass through the body/head
        GetComponent<Collider2D>().enabled = false;

        // Started after StopAllCoroutines, so this sequence is not cancelled by it.
        StartCoroutine(DeathSequence());
    }

    IEnumerator DeathSequence() 
    {
        yield return new WaitForSeconds(deathDelay);


        if (sceneFader != null)
        {
            sceneFader.FadeToScene("MainMenu");
        }
        else
        {
            Debug.LogError("SceneFader not found in scene! Check if it's placed on an object.");
        }

        this.enabled = false;
    }

    void WavyMovement()
    {
        float currentX = Mathf.MoveTowards(transform.position.x, targetX, moveSpeed * Time.deltaTime);
        // Y comes from absolute Time.time, not from the current position. With waveFrequency 2 and
        // waveAmplitude 2, the boss bobs 2 units above and below home about every 3.14 seconds,
        // and after a swoop it snaps straight back onto that curve.
        float wavyY = Mathf.Sin(Time.time * waveFrequency) * waveAmplitude;
        float y = initialHomePos.y + wavyY;

        transform.position = new Vector3(currentX, y, 0);

        // Being within 0.5 units of the target counts as arrived.
        if (Mathf.Abs(transform.position.x - targetX) < 0.5f)
        {
            PickNewRandomTarget();
        }

        FlipSprite(targetX);
    }

    void PickNewRandomTarget()
    {
        if (roomCollider != null)
        {
            targetX = Random.Range(roomCollider.bounds.min.x, roomCollider.bounds.max.x);
        }
        else
        {
            // Targets here are relative to the current position, so the boss can wander up to 5
            // units further with each target.
            targetX = transform.position.x + Random.Range(-5f, 5f);
        }
    }

    void HandleAttackTimer()
    {
        timer += Time.deltaTime;
        // The timer resets when an attack starts and does not advance while swooping, so the next
        // attack comes attackInterval seconds of drifting after the last one began.
        if (timer >= attackInterval)
        {
            timer = 0;
            // Random.value above 0.5 picks the swoop, so the two attacks have roughly even odds.
            if (Random.value > 0.5f) StartCoroutine(TailSwoopAttack());
            else FireballAttack();
        }
    }

    void FireballAttack()
    {
        // The animation and sound play even when no prefab is set.
        animator.SetTrigger("fire");
        PlayRandomizedSound(shootClip);
        if (fireballPrefab == null) return;

        GameObject fb = Instantiate(fireballPrefab, mouthPoint.position, Quaternion.identity);
        Vector2 dir = (player.position - mouthPoint.position).normalized;
        // The fireball flies at 8 units per second toward where the player is at launch; the
        // prefab needs a Rigidbody2D.
        fb.GetComponent<Rigidbody2D>().linearVelocity = dir * 8f;
    }

    IEnumerator TailSwoopAttack()
    {
        isSwooping = true;

        float duration = 1.2f;
        float elapsed = 0f;
        // For 1.2 s the boss chases a point at the player's x, 2 units below home; lerping by
        // deltaTime times 5 closes a share of the remaining gap each frame, so it eases in rather
        // than moving at a fixed speed.
        while (elapsed < duration)
        {
            Vector3 alignedPos = new Vector3(player.position.x, initialHomePos.y - 2f, 0);
            transform.position = Vector3.Lerp(transform.position, alignedPos, Time.deltaTime * 5f);
            elapsed += Time.deltaTime;
            yield return null;
        }

        Vector3 lockInPos = transform.position;
        // A 0.3 s pause at the locked x gives the player time to move away before the drop.
        yield return new WaitForSeconds(0.3f);

        float swoopHeight = 2f;
        Vector3 dropPos = new Vector3(lockInPos.x, player.position.y + swoopHeight, 0);

        float dropDuration = 0.15f;
        float dropElapsed = 0f;
        // The drop takes 0.15 s toward 2 units above the player's current y; the last frame lerps
        // at a fraction below 1, so the boss stops near dropPos rather than exactly on it.
        while (dropElapsed < dropDuration)
        {
            transform.position = Vector3.Lerp(lockInPos, dropPos, dropElapsed / dropDuration);
            dropElapsed += Time.deltaTime;
            yield return null;
        }
        // The hitbox stays active for 0.5 s, then the boss returns to drifting.
        tailHitbox.SetActive(true);
        PlayRandomizedSound(shootClip);
        animator.SetBool("attack", true);

        yield return new WaitForSeconds(0.5f);
        tailHitbox.SetActive(false);
        animator.SetBool("attack", false);
        isSwooping = false;
    }

    void FlipSprite(float xTarget)
    {
        float absScaleX = Mathf.Abs(transform.localScale.x);
        // An equal x gives a positive scale, the same as a target to the left.
        transform.localScale = new Vector3(xTarget > transform.position.x ? -absScaleX : absScaleX, transform.localScale.y, transform.localScale.z);
    }

    void PlayRandomizedSound(AudioClip clip)
    {
        // Check if clips are missing or the source is null before playing
        if (clip == null || audioSource == null) return;

        audioSource.pitch = Random.Range(minPitch, maxPitch);
        audioSource.PlayOneShot(clip);
    }
}
