using UnityEngine;

public class NPC : MonoBehaviour
{
    public float speed = 2f;
    protected Vector3 nextPoint; // where it is walking

    // No Start or Awake here: Enemy's private Start would hide them from the engine.
    public virtual void Update()
    {
        transform.position = Vector3.MoveTowards(transform.position, nextPoint, speed * Time.deltaTime);

        if (Vector3.Distance(transform.position, nextPoint) < 0.01f)
        {
            Vector2 min = GameManager.gm.NPCMin;
            Vector2 max = GameManager.gm.NPCMax;
            nextPoint = new Vector3(Random.Range(min.x, max.x), Random.Range(min.y, max.y), 0f);
        }
    }
}
