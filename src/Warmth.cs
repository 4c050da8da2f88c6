using UnityEngine;

public class Warmth : MonoBehaviour
{
    public float maxWarmth = 100f;
    public float warmth = 100f; // the value of the warmth bar

    public void AdjustWarmth(float amount)
    {
        warmth = Mathf.Clamp(warmth + amount, 0f, maxWarmth);
    }
}
