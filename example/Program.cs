/*
 * Runs a scripted play-through in fixed frames: the intro dialogue until its fader loads
 * SampleScene, then three curse bar values, the bird's patrol, dive, death and landing, then the
 * boss's fireball and tail attacks and its death, until MainMenu is active. Physics is not
 * simulated, so each contact is sent by hand through SendMessage when the positions or flags read
 * here call for it. Each phase waits on state the previous one leaves, such as the bird's attack
 * flag or the player's hp, so the blocks must run in this order.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using Random = UnityEngine.Random;

/// <summary>
/// The start: plays the Unity engine's part. It builds each scene, runs its frames, reports the
/// contacts that a physics engine would, and prints what the scripts did.
/// </summary>
public static class Program
{
    /// <summary>
    /// Every frame advances game time by this much, so 20 frames make one second and the timestamps
    /// from Say step by 0.05.
    /// </summary>
    const float Frame = 0.05f;

    static void Say(string line) => Console.WriteLine($"[{Time.time,6:0.00}s] {line}");

    static void Main()
    {
        // A fixed seed makes the Random draws repeat from run to run.
        Random.InitState(7);
        SceneManager.LoadScene("Intro");
        Say("active scene: Intro");
        Dialogue dialogue = Scenes.BuildIntro("The &curse& wakes.");
        string shown = "";
        RunUntilScene("SampleScene", dialogue.fader, () =>
        {
            TextMeshProUGUI text = dialogue.textComponent;
            // The typed prefix is the first maxVisibleCharacters characters, capped at the text
            // length so Substring cannot overrun; with maxVisibleCharacters 2 and text "Run." it
            // is "Ru".
            string typed = text.text.Substring(0, Math.Min(text.maxVisibleCharacters, text.text.Length));
            // Printing only on change gives one line per change instead of one per frame.
            if (typed == shown) return;
            shown = typed;
            Say($"typed \"{typed}\", shaking characters [{string.Join(", ", Scenes.ShakingCharacters(text))}]");
        });
        // Loading a scene unloads the last one.
        dialogue.gameObject.SetActive(false);
        dialogue.fader.gameObject.SetActive(false);

        Scenes.SampleScene scene = Scenes.BuildSampleScene();
        PlayerController player = scene.player;
        // One frame runs Start on every new script before the curse bar is first read.
        Engine.RunFrame(Frame);
        SayCurse(scene.curse);
        foreach (float value in new[] { 3.75f, 4.5f })
        {
            // UpdateCurse is called right after the slider changes, so the following SayCurse
            // prints stats for the new value.
            scene.curse.curseBar.value = value;
            scene.curse.UpdateCurse();
            SayCurse(scene.curse);
        }

        Transform bird = scene.bird.transform;
        // Starting at the current time makes the first frame report at once; adding 0.5 afterwards
        // keeps reports on a fixed half-second grid even when a frame overshoots it.
        float nextReport = Time.time;
        while (!bird.GetComponent<Animator>().GetBool("attack"))
        {
            Engine.RunFrame(Frame);
            if (Time.time < nextReport) continue;
            Say($"bird patrols at {bird.position}, facing {(bird.localScale.x < 0f ? "right" : "left")}");
            nextReport += 0.5f;
        }
        Say($"bird winds up a dive at the player at {player.transform.position}");
        int hpBeforeDive = player.hp;
        // The loop ends only when the player's hp changes, so a contact that costs no hp keeps it
        // running.
        while (player.hp == hpBeforeDive)
        {
            Engine.RunFrame(Frame);
            // Closer than 1 unit counts as the dive landing; the contact is sent again on every
            // frame the bird stays that close until hp changes.
            if (Vector3.Distance(bird.position, player.transform.position) < 1f)
                Contact("bird's dive reaches the player", player, () => bird.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(scene.playerCollider)));
        }
        while (Mathf.Abs(bird.position.y - 8f) > 0.1f) Engine.RunFrame(Frame);
        Say($"bird is back at patrol height at {bird.position}");

        Collider2D rock = Scenes.BuildCollider("Rock", "Rock", new Vector3(0f, 0f, 0f), new Vector3(0.5f, 0.5f, 0f));
        for (int i = 0; i < 3; i++)
        {
            bird.gameObject.SendMessage("OnTriggerEnter2D", rock);
            Say($"a rock hits the bird: sprite {bird.GetComponent<SpriteRenderer>().color}");
            RunFrames(0.5f);
        }
        Rigidbody2D birdBody = bird.GetComponent<Rigidbody2D>();
        Say($"bird died: {birdBody.bodyType}, gravity {birdBody.gravityScale}, knocked back at {birdBody.linearVelocity}, " +
            $"trigger collider {bird.GetComponent<Collider2D>().isTrigger}, script enabled {scene.bird.enabled}");
        // The floor is 20 wide and 1 tall, centred at y -0.5, so its top is at y 0.
        bird.gameObject.SendMessage("OnTriggerEnter2D", Scenes.BuildCollider("Floor", "Ground", new Vector3(0f, -0.5f, 0f), new Vector3(20f, 1f, 0f)));
        Say($"bird lands: grounded {bird.GetComponent<Animator>().GetBool("grounded")}, velocity {birdBody.linearVelocity}, gravity {birdBody.gravityScale}");

        scene.EnterBossRoom();
        BossBehaviour boss = scene.boss;
        Say($"player enters the boss room at {player.transform.position}; the boss wakes");
        int fireballs = 0;
        bool sawFireball = false, sawTail = false, tailWasActive = false;
        nextReport = Time.time;
        while (!sawFireball || !sawTail)
        {
            Engine.RunFrame(Frame);
            if (Time.time >= nextReport)
            {
                Say($"boss weaves at {boss.transform.position}");
                nextReport += 1f;
            }
            // Instantiate names each copy after its source plus (Clone), and objects keep creation
            // order, so clones[fireballs] is the oldest fireball not reported yet; at most one is
            // reported per frame.
            GameObject[] clones = Engine.Objects.Where(o => o.name == "Fireball(Clone)").ToArray();
            if (clones.Length > fireballs)
            {
                GameObject fireball = clones[fireballs++];
                Say($"boss fires a fireball from {fireball.transform.position} at velocity {fireball.GetComponent<Rigidbody2D>().linearVelocity}");
                Contact("the fireball hits the player", player, () => fireball.SendMessage("OnTriggerEnter2D", scene.playerCollider));
                sawFireball = true;
            }
            // Comparing with the previous frame's state reports the tail only on the frame it
            // turns on, and the off line only on the frame it turns off.
            bool tailActive = boss.tailHitbox.activeSelf;
            if (tailActive && !tailWasActive)
            {
                Say($"boss tail-swoops down to {boss.transform.position}");
                Contact("the tail hitbox strikes the player", player, () => boss.tailHitbox.SendMessage("OnTriggerEnter2D", scene.playerCollider));
                Contact("the boss's body touches the player", player, () => boss.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(scene.playerCollider)));
                sawTail = true;
            }
            if (!tailActive && tailWasActive) Say("the tail hitbox is off again");
            tailWasActive = tailActive;
        }

        while (boss.hp > 0)
        {
            boss.gameObject.SendMessage("OnTriggerEnter2D", rock);
            Say($"a rock hits the boss: hp {boss.hp}, sprite {boss.GetComponent<SpriteRenderer>().color}");
            RunFrames(0.25f);
        }
        Say($"boss died: sprite shown {boss.GetComponent<SpriteRenderer>().enabled}, fireball child shown {boss.fireballChild.activeSelf}, " +
            $"popped up at {boss.GetComponent<Rigidbody2D>().linearVelocity}, collider enabled {boss.GetComponent<Collider2D>().enabled}");
        RunUntilScene("MainMenu", scene.fader, null);
    }

    static void RunFrames(float seconds)
    {
        for (float elapsed = 0f; elapsed < seconds; elapsed += Frame) Engine.RunFrame(Frame);
    }

    /// <summary>Runs frames until the named scene is active, printing the fade as it rises.</summary>
    static void RunUntilScene(string sceneName, SceneFader fader, Action afterFrame)
    {
        // shownAlpha is the last printed alpha, so a line is printed only after alpha has risen by
        // at least 0.25; with a 1 s fade and 0.05 s frames that is about every fifth frame.
        float shownAlpha = 0f;
        while (SceneManager.GetActiveScene().name != sceneName)
        {
            Engine.RunFrame(Frame);
            afterFrame?.Invoke();
            float alpha = fader.fadeImage.color.a;
            if (alpha < shownAlpha + 0.25f) continue;
            shownAlpha = alpha;
            Say($"fading out: alpha {alpha:0.00}");
        }
        Say($"active scene: {sceneName}");
    }

    /// <summary>
    /// Reading hp before and after the one report shows exactly what that contact did.
    /// </summary>
    static void Contact(string what, PlayerController player, Action report)
    {
        int hpBefore = player.hp;
        report();
        Say($"{what}: player hp {hpBefore} -> {player.hp}");
    }

    static void SayCurse(CurseManager curse)
    {
        Say($"curse bar {curse.curseBar.value}: speed {curse.player.speed}, jump force {curse.player.jumpForce}, " +
            $"main music {curse.mainCameraMusic.volume}, curse music {curse.curseMusic.volume}, overlay alpha {curse.screenOverlay.color.a}");
    }
}
