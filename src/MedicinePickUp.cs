/*
 * When an object tagged Player enters the trigger, adds one to its medicineLeft and removes this
 * pickup.
 */
using UnityEngine;

public class MedicinePickUp : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            other.GetComponent<PlayerController>().medicineLeft++;
            Destroy(gameObject); //destroy object upon contact
        }
    }
}
