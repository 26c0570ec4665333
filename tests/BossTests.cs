/*
 * Checks the boss after scene.EnterBossRoom starts the fight and plays damageClip first. Frames
 * are stepped and contacts are sent as messages. The checks follow its path, the fireball clones
 * found by name in Engine.Objects, the tail hitbox's active flag, the hp of the boss and the
 * player, and the fader's change to the main menu.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BossTests : SceneTest
{
    readonly Scenes.SampleScene scene;

    public BossTests() { scene = Scenes.BuildSampleScene(); }

    Transform Boss => scene.boss.transform;
    /// <summary>
    /// Instantiate names a copy "Fireball(Clone)", so this is null until the first fireball is
    /// spawned.
    /// </summary>
    GameObject Fireball => Engine.Objects.FirstOrDefault(o => o.name == "Fireball(Clone)");

    void Touch(GameObject toucher, string tag)
    {
        // The player gets the scene's own collider. Any other tag gets a new 1 by 1 collider.
        Collider2D other = tag == "Player" ? scene.playerCollider : Scenes.BuildCollider(tag, tag, new Vector3(0f, 0f, 0f), new Vector3(1f, 1f, 0f));
        toucher.SendMessage("OnTriggerEnter2D", other);
    }

    [Fact]
    public void WeavesAcrossItsRoomThenAttacks()
    {
        scene.EnterBossRoom();
        Assert.Equal(scene.boss.damageClip, Boss.GetComponent<AudioSource>().playedClips[0]);
        // Until 3.9 s, y follows 7 + 2 sin(2t) to 3 decimals. For example, at t = 0.5 that is 7 +
        // 2 sin 1 ≈ 8.683. Meanwhile x stays between 28 and 52 and ends away from its start at 40.
        while (Time.time < 3.9f)
        {
            Engine.RunFrame(Frame);
            Assert.Equal(7f + Mathf.Sin(Time.time * 2f) * 2f, Boss.position.y, 3);
            Assert.InRange(Boss.position.x, 28f, 52f);
        }
        Assert.NotEqual(40f, Boss.position.x);

        bool attacked = false;
        // Either attack counts: a fireball existing or the tail hitbox being on in any frame up to
        // 6.5 s.
        while (Time.time < 6.5f)
        {
            Engine.RunFrame(Frame);
            attacked |= Fireball != null || scene.boss.tailHitbox.activeSelf;
        }
        Assert.True(attacked);
    }

    [Fact]
    public void FireballFliesFromTheMouthAtThePlayerAtSpeedEight()
    {
        scene.EnterBossRoom();
        while (Fireball == null && Time.time < 5f) Engine.RunFrame(Frame);
        Assert.NotNull(Fireball);
        Vector3 mouth = scene.boss.mouthPoint.position;
        Assert.Equal(mouth, Fireball.transform.position);
        // Dropping z, the speed is 8 along the mouth-to-player direction. A player 3 right of and
        // 4 below the mouth gives (4.8, -6.4).
        Vector2 expected = (scene.player.transform.position - mouth).normalized * 8f;
        Vector2 velocity = Fireball.GetComponent<Rigidbody2D>().linearVelocity;
        Assert.Equal(expected.x, velocity.x, 3);
        Assert.Equal(expected.y, velocity.y, 3);
        Assert.False(scene.boss.tailHitbox.activeSelf);
    }

    [Fact]
    public void TailHitboxIsOnOnlyDuringTheStrike()
    {
        // Seed 3 replaces the constructor's seed 1, and with it the boss picks the tail strike, so
        // no fireball appears by 8 s.
        Random.InitState(3);
        scene.EnterBossRoom();
        float firstOn = -1f, lastOn = -1f;
        while (Time.time < 8f)
        {
            Engine.RunFrame(Frame);
            if (!scene.boss.tailHitbox.activeSelf) continue;
            if (firstOn < 0f) firstOn = Time.time;
            lastOn = Time.time;
        }
        Assert.Null(Fireball);
        // The swoop starts at the 4 s attack; 1.2 s of aligning, a 0.3 s pause and the drop come first.
        Assert.InRange(firstOn, 5.6f, 5.9f);
        // The hitbox stays on for 0.4 to 0.5 s between its first and last active frame.
        Assert.InRange(lastOn - firstOn, 0.4f, 0.5f);
    }

    [Fact]
    public void RocksKillItAndTheSceneFadesToTheMainMenu()
    {
        scene.EnterBossRoom();
        Run(0.1f);
        SpriteRenderer sprite = Boss.GetComponent<SpriteRenderer>();
        // One rock takes the boss from 9 hp to 8, and it flashes red for less than 0.2 s.
        Touch(scene.boss.gameObject, "Rock");
        Assert.Equal(8, scene.boss.hp);
        Assert.Equal(Color.red, sprite.color);
        Run(0.2f);
        Assert.Equal(Color.white, sprite.color);

        // Eight more rocks make nine in all, which kills it. Its sprite hides, fireballChild
        // shows, and it flies up at 10 with its collider off.
        for (int i = 0; i < 8; i++) Touch(scene.boss.gameObject, "Rock");
        Assert.False(sprite.enabled);
        Assert.True(scene.boss.fireballChild.activeSelf);
        Assert.Equal(new Vector2(0f, 10f), Boss.GetComponent<Rigidbody2D>().linearVelocity);
        Assert.False(Boss.GetComponent<Collider2D>().enabled);

        // 3.2 s after the killing blow the fade has not begun, and it finishes on MainMenu 1.2 s
        // later.
        Run(2.9f);
        AssertFadesTo(scene.fader, "MainMenu");
    }

    [Fact]
    public void TailHitboxFireballAndBossBodyEachHurtThePlayer()
    {
        scene.EnterBossRoom();
        // Each of the three sources costs one hp, taking the player from 5 to 2.
        Touch(scene.boss.tailHitbox, "Player");
        Touch(scene.boss.fireballPrefab, "Player");
        scene.boss.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(scene.playerCollider));
        Assert.Equal(2, scene.player.hp);
    }

    [Fact]
    public void DamageOnContactIgnoresWhatIsNotThePlayer()
    {
        scene.EnterBossRoom();
        // A Rock on the tail and an Untagged object on the fireball leave the player untouched.
        Touch(scene.boss.tailHitbox, "Rock");
        Touch(scene.boss.fireballPrefab, "Untagged");
        Assert.Equal(5, scene.player.hp);
    }
}
