/*
 * Maps the curse slider to the player's movement stats, the music mix and a screen tint.
 * UpdateCurse floors the slider value into a level that ApplyPlayerStats turns into fixed speed
 * and jump values. Above 2.5 it mutes the main music and fades the curse music and overlay in as
 * the value nears 5.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurseManager : MonoBehaviour
{
    public PlayerController player;
    public Slider curseBar;

    [Header("Audio Sources")]
    public AudioSource curseMusic;
    public AudioSource mainCameraMusic;

    [Header("Visuals")]
    public Image screenOverlay;

    private float curseLevel;

    void Start()
    {
        // The curse starts at level 2 and is applied at once.
        curseBar.value = 2f;
        UpdateCurse();
    }
    public void UpdateCurse()
    {
        float barValue = curseBar.value;
        curseLevel = Mathf.Floor(barValue); 

        ApplyPlayerStats();

        if (barValue > 2.5f)
        {
            // Curse is Active
            mainCameraMusic.volume = 0f;
            // For example, 3.75 gives a blend of 0.5: curse music at half volume and overlay alpha
            // 0.25, while flooring gives level 3 stats.
            float blend = Mathf.InverseLerp(2.5f, 5f, barValue);
            curseMusic.volume = blend;

            Color c = screenOverlay.color;
            c.a = blend * 0.5f;
            screenOverlay.color = c;
        }
        else
        {
            mainCameraMusic.volume = 1f;
            curseMusic.volume = 0f;

            Color c = screenOverlay.color;
            c.a = 0f;
            screenOverlay.color = c;
        }
    }

    void ApplyPlayerStats()
    {
        if (curseLevel == 0)
        {
            player.speed = 10f;
            player.jumpForce = 35f;
            return;
        }
        if (curseLevel == 1)
        {
            player.speed = 8f;
            player.jumpForce = 30f;
            return;
        }
        if (curseLevel == 2)
        {
            player.speed = 6f;
            player.jumpForce = 25f;

            return;
        }
        if (curseLevel == 3)
        {
            player.speed = 4f;
            player.jumpForce = 20f;
            return;
        }
        if (curseLevel >= 4)
        {
            // Level 4 and above lowers only speed; jump force keeps whatever value it last had.
            player.speed = 3f;
            return;
        }
    }
}
