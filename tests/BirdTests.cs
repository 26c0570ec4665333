/*
 * Checks the bird enemy in the sample scene that Scenes.BuildSampleScene builds. Each test steps
 * 0.05 s frames through Engine.RunFrame and delivers contacts itself by sending OnTriggerEnter2D
 * or OnCollisionEnter2D messages. The checks read the bird's transform, its Animator's "attack"
 * and "grounded" bools, its sprite colour and Rigidbody2D fields, and the player's hp. Turning the
 * behaviour's enabled flag off and back on resets a living bird to (0, 8, 0) and restarts its wait
 * before diving.
 */
using UnityEngine;
using Xunit;

public class BirdTests : SceneTest
{
    readonly Scenes.SampleScene scene;

    public BirdTests() { scene = Scenes.BuildSampleScene(); }

    Transform Bird => scene.bird.transform;
    /// <summary>
    /// Reads false until "attack" is first set, because GetBool treats a missing parameter as
    /// false.
    /// </summary>
    bool Diving => scene.bird.GetComponent<Animator>().GetBool("attack");

    /// <summary>
    /// The tag string is used as both the tag and the name of a 1 by 1 collider at the origin.
    /// </summary>
    void Hit(string tag)
    {
        scene.bird.gameObject.SendMessage("OnTriggerEnter2D", Scenes.BuildCollider(tag, tag, new Vector3(0f, 0f, 0f), new Vector3(1f, 1f, 0f)));
    }

    [Fact]
    public void PatrolsAtHomeHeightInsideItsRoomFacingWhereItGoesAndReturnsHomeWhenReEnabled()
    {
        // The loop runs 40 frames, which is 2 s of patrol. Whenever x changes, a rise in x must
        // come with a negative localScale.x, so a negative scale means facing right.
        for (int i = 0; i < 40; i++)
        {
            float x = Bird.position.x;
            Engine.RunFrame(Frame);
            Assert.Equal(8f, Bird.position.y);
            Assert.InRange(Bird.position.x, -10f, 10f);
            if (Bird.position.x != x) Assert.Equal(Bird.position.x > x, Bird.localScale.x < 0f);
        }
        // The bird starts at x 0, so after 2 s of patrol it must have moved away from there.
        Assert.NotEqual(0f, Bird.position.x);

        scene.bird.enabled = false;
        scene.bird.enabled = true;
        Assert.Equal(new Vector3(0f, 8f, 0f), Bird.position);
    }

    [Fact]
    public void DivesOnlyAfterTheFirstWaitAndAtAPlayerBelow()
    {
        // A player at y 9 is above the bird's home height of 8, so no dive comes even after 5 s.
        scene.player.transform.position = new Vector3(3f, 9f, 0f);
        Run(5f);
        Assert.False(Diving);

        // The re-enable restarts the wait. Run(2.9f) is 58 frames with no dive, and 4 more frames
        // reach 3.1 s with "attack" set.
        scene.player.transform.position = new Vector3(3f, 1f, 0f);
        scene.bird.enabled = false;
        scene.bird.enabled = true;
        Run(2.9f);
        Assert.False(Diving);
        Run(0.2f);
        Assert.True(Diving);
    }

    [Fact]
    public void DiveHitsThePlayerThenRisesBackToPatrolAndWaits()
    {
        // After 62 frames the dive is under way. The frames continue until the bird is within 1
        // unit of the player, and then the hit is delivered by message.
        Run(3.1f);
        while (Vector3.Distance(Bird.position, scene.player.transform.position) > 1f) Engine.RunFrame(Frame);
        scene.bird.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(scene.playerCollider));
        // One body hit takes the player from 5 hp to 4.
        Assert.Equal(4, scene.player.hp);

        Run(3f);
        Assert.Equal(8f, Bird.position.y);
        Assert.False(Diving);
    }

    [Fact]
    public void GroundEndsTheDiveWithoutHurtingThePlayer()
    {
        // 74 frames is 3.7 s, which is 0.6 s into the first dive.
        Run(3.1f + 0.6f);
        float y = Bird.position.y;
        Assert.True(y < 8f);
        // The ground collider is 20 by 1. Hitting it turns the bird back upward, and it costs the
        // player nothing.
        scene.bird.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(Scenes.BuildCollider("Ground", "Ground", new Vector3(0f, 0f, 0f), new Vector3(20f, 1f, 0f))));
        Run(0.2f);
        Assert.True(Bird.position.y > y);
        Assert.Equal(5, scene.player.hp);
    }

    [Fact]
    public void ThreeRocksKillItAndItLandsOnTheGround()
    {
        // The first two rocks only flash the sprite red. It is still red 0.1 s after the second
        // hit and white again 0.1 s later.
        Run(1f);
        SpriteRenderer sprite = Bird.GetComponent<SpriteRenderer>();
        Rigidbody2D body = Bird.GetComponent<Rigidbody2D>();
        Hit("Rock");
        Assert.Equal(Color.red, sprite.color);
        Run(0.1f);
        Hit("Rock");
        Run(0.1f);
        Assert.Equal(Color.red, sprite.color);
        Run(0.1f);
        Assert.Equal(Color.white, sprite.color);
        Assert.True(scene.bird.enabled);

        // The third rock kills the bird. A dead bird falls with gravity 2 as a trigger and is
        // knocked 5 up and 5 along x toward x = 0, rightward when it sits left of it.
        Hit("Rock");
        Assert.False(scene.bird.enabled);
        Assert.Equal(Color.white, sprite.color);
        Assert.Equal(RigidbodyType2D.Dynamic, body.bodyType);
        Assert.Equal(2f, body.gravityScale);
        Assert.True(Bird.GetComponent<Collider2D>().isTrigger);
        Assert.Equal(new Vector2(Bird.position.x < 0f ? 5f : -5f, 5f), body.linearVelocity);

        // Landing on a Ground trigger after death stops the body and removes its gravity.
        Hit("Ground");
        Assert.True(Bird.GetComponent<Animator>().GetBool("grounded"));
        Assert.Equal(Vector2.zero, body.linearVelocity);
        Assert.Equal(0f, body.gravityScale);
    }

    [Fact]
    public void ADeadBirdReEnabledStaysGroundedWhereItLies()
    {
        // Three rocks with no frames between them are enough. The bird is then moved, and the
        // later re-enable must neither revive it nor send it home.
        for (int i = 0; i < 3; i++) Hit("Rock");
        Bird.position = new Vector3(2f, 0.5f, 0f);
        scene.bird.enabled = true;
        Assert.False(scene.bird.enabled);
        Assert.Equal(new Vector3(2f, 0.5f, 0f), Bird.position);
        Assert.True(Bird.GetComponent<Animator>().GetBool("grounded"));
        Assert.Equal(0f, Bird.GetComponent<Rigidbody2D>().gravityScale);
    }

    [Fact]
    public void WithoutARoomColliderItStillDivesAndIsKnockedTowardHome()
    {
        // The scene's bird is switched off. Its clone sits under new "Structure" and "Room"
        // objects that carry no collider.
        scene.bird.gameObject.SetActive(false);
        GameObject bird = Object.Instantiate(scene.bird.gameObject, new Vector3(0f, 8f, 0f), Quaternion.identity);
        bird.transform.parent = new GameObject("Structure").transform;
        bird.transform.parent.parent = new GameObject("Room").transform;
        bird.SetActive(true);
        Run(3.1f + 0.6f);
        Assert.True(bird.transform.position.y < 8f);

        // Even here, death knocks it with x -5.
        for (int i = 0; i < 3; i++) bird.SendMessage("OnTriggerEnter2D", Scenes.BuildCollider("Rock", "Rock", new Vector3(0f, 0f, 0f), new Vector3(1f, 1f, 0f)));
        Assert.False(bird.GetComponent<BirdBehaviour>().enabled);
        Assert.Equal(new Vector2(-5f, 5f), bird.GetComponent<Rigidbody2D>().linearVelocity);
    }
}
