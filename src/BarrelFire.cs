/*
 * Warms the player while they stay in this trigger and plays a fire sound from entry until exit.
 * The player's Warmth is found once in Start by the Player tag.
 */
using UnityEngine;

public class BarrelFire : MonoBehaviour
{
    [Range(0f, 0.5f)] public float heatRate;
    private Warmth playerWarmth;

    private void Start()
    {
        playerWarmth = GameObject.FindGameObjectWithTag("Player").GetComponent<Warmth>();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            AkSoundEngine.PostEvent("Play_Fire", gameObject);
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            AkSoundEngine.PostEvent("Stop_Fire", gameObject);
        }
    }
    private void OnTriggerStay2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            // Called once per physics step of overlap, so heatRate is added per step, not per
            // second.
            playerWarmth.AdjustWarmth(heatRate); //add to the warmthbar
        }
    }
}
