using UnityEngine;

public class PlayerController : MonoBehaviour
{
    // The police chase and arrest the player only while the scarf is on.
    public bool scarfOn;
    public int medicineLeft;
}
