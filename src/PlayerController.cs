using UnityEngine;

/// <summary>
/// The player as the enemies and the curse bar see it: movement stats set by CurseManager and hit
/// points lowered by every enemy contact.
/// </summary>
public class PlayerController : MonoBehaviour
{
    public static PlayerController Instance;

    public float speed = 6f;
    public float jumpForce = 25f;
    public int hp = 5;

    void Awake()
    {
        Instance = this;
    }

    public void TakeDamage()
    {
        hp--;
    }
}
