/*
 * Each builder creates game objects, adds components, assigns the scripts' fields and returns what
 * Program needs to drive and inspect the run. Order matters because adding a script to an active
 * object runs its Awake and OnEnable at once, so scripts whose setup reads fields go on an object
 * kept inactive until those fields are set. The enemies sit under a room collider and a structure
 * object, and the boss stays inactive until EnterBossRoom.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Builds the two scenes as the Unity editor would have saved them: objects, their scripts and the
/// fields set in the inspector. Objects whose Awake reads those fields are built inactive first.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Alpha 0 makes the image start transparent, and the fade rises from whatever alpha it finds.
    /// </summary>
    public static SceneFader BuildFader()
    {
        GameObject faderObject = new GameObject("SceneFader");
        SceneFader fader = faderObject.AddComponent<SceneFader>();
        fader.fadeImage = faderObject.AddComponent<Image>();
        fader.fadeImage.color = new Color(0f, 0f, 0f, 0f);
        return fader;
    }

    public static Dialogue BuildIntro(string firstLine)
    {
        // Assigning replaces the whole English table set; the LocalizedString entries below look
        // up table Intro, keys line1 and line2, in it.
        LocalizationSettings.StringTables["en"] = new Dictionary<string, Dictionary<string, string>>
        {
            ["Intro"] = new Dictionary<string, string> { ["line1"] = firstLine, ["line2"] = "Run." }
        };
        SceneFader fader = BuildFader();
        GameObject dialogueObject = new GameObject("Dialogue");
        // The Dialogue object is active, so Awake and OnEnable run inside AddComponent before the
        // fields below are set; Start runs on the first frame, after them.
        Dialogue dialogue = dialogueObject.AddComponent<Dialogue>();
        dialogue.textComponent = dialogueObject.AddComponent<TextMeshProUGUI>();
        dialogue.localizedLines = new List<LocalizedString> { new LocalizedString("Intro", "line1"), new LocalizedString("Intro", "line2") };
        dialogue.fader = fader;
        return dialogue;
    }

    /// <summary>The characters whose quad is not where ForceMeshUpdate lays it: the shaken ones.</summary>
    public static List<int> ShakingCharacters(TextMeshProUGUI text)
    {
        List<int> shaking = new List<int>();
        Vector3[] vertices = text.textInfo.meshInfo.Length > 0 ? text.textInfo.meshInfo[0].vertices : new Vector3[0];
        // Each character is a quad of four vertices, and the first vertex of quad i is checked
        // against (i, 0); with text "Run." and only character 2 moved, the list is [2].
        for (int i = 0; i < vertices.Length / 4; i++)
        {
            if (vertices[i * 4].x != i || vertices[i * 4].y != 0f) shaking.Add(i);
        }
        return shaking;
    }

    public static Collider2D BuildCollider(string name, string tag, Vector3 center, Vector3 size)
    {
        GameObject colliderObject = new GameObject(name);
        colliderObject.tag = tag;
        colliderObject.transform.position = center;
        Collider2D collider = colliderObject.AddComponent<Collider2D>();
        collider.bounds = new Bounds(center, size);
        return collider;
    }

    /// <summary>A room holding a structure holding the enemy, which is built inactive.</summary>
    static GameObject BuildEnemy(string name, Vector3 roomCenter, Vector3 roomSize, Vector3 position)
    {
        Collider2D room = BuildCollider(name + "Room", "Untagged", roomCenter, roomSize);
        GameObject structure = new GameObject(name + "Structure");
        structure.transform.parent = room.transform;
        GameObject enemy = new GameObject(name);
        // Deactivated before any component is added, so scripts the caller adds later wait for
        // SetActive(true) to run Awake.
        enemy.SetActive(false);
        enemy.transform.parent = structure.transform;
        enemy.transform.position = position;
        enemy.AddComponent<Rigidbody2D>();
        enemy.AddComponent<Collider2D>().bounds = new Bounds(position, new Vector3(1f, 1f, 0f));
        enemy.AddComponent<SpriteRenderer>();
        enemy.AddComponent<Animator>();
        enemy.AddComponent<AudioSource>();
        return enemy;
    }

    static GameObject BuildChild(string name, Transform parent, Vector3 offset)
    {
        GameObject child = new GameObject(name);
        // The child is placed at the parent's position plus offset and then parented, so later
        // moves of the parent carry it along.
        child.transform.position = parent.position + offset;
        child.transform.parent = parent;
        return child;
    }

    public class SampleScene
    {
        public PlayerController player;
        public Collider2D playerCollider;
        public SceneFader fader;
        public CurseManager curse;
        public BirdBehaviour bird;
        public BossBehaviour boss;

        /// <summary>The boss room starts asleep; entering it moves the player in and wakes the boss.</summary>
        public void EnterBossRoom()
        {
            // (40, 1) is inside the boss room, centred (40, 6) and 24 by 12, so spanning x 28 to
            // 52 and y 0 to 12, six units below the boss.
            player.transform.position = new Vector3(40f, 1f, 0f);
            // Activation runs the boss script's Awake and OnEnable now, with the fields from
            // BuildSampleScene already set; its Start waits for the next frame.
            boss.gameObject.SetActive(true);
        }
    }

    public static SampleScene BuildSampleScene()
    {
        SampleScene scene = new SampleScene();

        GameObject playerObject = new GameObject("Player");
        playerObject.tag = "Player";
        playerObject.transform.position = new Vector3(3f, 1f, 0f);
        scene.playerCollider = playerObject.AddComponent<Collider2D>();
        scene.player = playerObject.AddComponent<PlayerController>();

        scene.fader = BuildFader();

        GameObject curseObject = new GameObject("CurseManager");
        scene.curse = curseObject.AddComponent<CurseManager>();
        scene.curse.player = scene.player;
        scene.curse.curseBar = curseObject.AddComponent<Slider>();
        scene.curse.curseMusic = new GameObject("CurseMusic").AddComponent<AudioSource>();
        scene.curse.mainCameraMusic = new GameObject("MainCamera").AddComponent<AudioSource>();
        scene.curse.screenOverlay = new GameObject("Overlay").AddComponent<Image>();

        // The bird starts at (0, 8), inside its room from x -10 to 10 and y 0 to 10.
        GameObject bird = BuildEnemy("Bird", new Vector3(0f, 5f, 0f), new Vector3(20f, 10f, 0f), new Vector3(0f, 8f, 0f));
        scene.bird = bird.AddComponent<BirdBehaviour>();
        scene.bird.attackClip = new AudioClip { name = "BirdAttack" };
        scene.bird.damageClip = new AudioClip { name = "BirdDamage" };
        // Activated only after both clips are set, so the bird's Awake can read them.
        bird.SetActive(true);

        GameObject boss = BuildEnemy("Boss", new Vector3(40f, 6f, 0f), new Vector3(24f, 12f, 0f), new Vector3(40f, 7f, 0f));
        // Template for the boss's fireballs: Instantiate copies its components into each
        // Fireball(Clone) that Program watches for.
        GameObject fireball = new GameObject("Fireball");
        fireball.AddComponent<Rigidbody2D>();
        fireball.AddComponent<Collider2D>().isTrigger = true;
        fireball.AddComponent<DamageOnContact>();
        // The tail sits at (41.5, 6), beside and below the boss at (40, 7); the mouth is at (38.5,
        // 7) on the other side.
        GameObject tail = BuildChild("Tail", boss.transform, new Vector3(1.5f, -1f, 0f));
        tail.AddComponent<Collider2D>().isTrigger = true;
        tail.AddComponent<DamageOnContact>();
        scene.boss = boss.AddComponent<BossBehaviour>();
        scene.boss.fireballPrefab = fireball;
        scene.boss.mouthPoint = BuildChild("Mouth", boss.transform, new Vector3(-1.5f, 0f, 0f)).transform;
        scene.boss.tailHitbox = tail;
        scene.boss.fireballChild = BuildChild("FireballChild", boss.transform, new Vector3(0f, 0f, 0f));
        scene.boss.fireballChild.AddComponent<SpriteRenderer>();
        scene.boss.shootClip = new AudioClip { name = "BossShoot" };
        scene.boss.damageClip = new AudioClip { name = "BossDamage" };
        return scene;
    }
}
