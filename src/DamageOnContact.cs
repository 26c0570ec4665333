/*
 * Calls TakeDamage on the player singleton whenever a collider tagged Player enters this trigger.
 */
using UnityEngine;

public class DamageOnContact : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            PlayerController.Instance.TakeDamage();
        }
    }
}
