using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class Enemy : NPC
{
    private EnemySightScript vision;
    private Vector3 oldPos;

    private bool followingPlayer;
    private bool arresting;
    private static bool spotted = false;


    private PlayerController player;
    [Range(0.5f, 4f)] 
    public float deadDistance = 1.5f;

    private float nextVoiceTime = 5f;
    private float voiceCooldown = 0f;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            if (player.scarfOn)
            {
            }
        }
    }

    IEnumerator EnableSpotted()
    {
        yield return new WaitForSeconds(nextVoiceTime);
        spotted = false;
    }

    public override void Update()
    {
        base.Update(); //inherit this function from NPC class
        // Chasing starts only while scarfOn is true. The voice gate needs Time.time past
        // nextVoiceTime, which starts at 5. Because voiceCooldown is 0, after that every new chase
        // start plays the line.
        if (vision.PlayerSpotted && !followingPlayer && player.scarfOn)
        {
            if (Time.time > nextVoiceTime)
            {
                AkSoundEngine.PostEvent("Play_Police_voice", gameObject);
                
                nextVoiceTime = Time.time + voiceCooldown;
            }

            followingPlayer = true;

            // Saves the patrol target before switching to the player's position.
            oldPos = nextPoint; // where it is going before it spots the player
            nextPoint = vision.playerTransform.position;
        }
        else if (!vision.PlayerSpotted && followingPlayer)
        {
            followingPlayer = false;
        }

        if (followingPlayer)
        {
            // The player's current position replaces the target every frame while chasing.
            nextPoint = vision.playerTransform.position;
        }

        // Arrest needs all three: within deadDistance, in sight and scarfOn. It starts only once.
        if (!arresting && Vector3.Distance(player.transform.position, transform.position) < deadDistance &&
            vision.PlayerSpotted && player.scarfOn)
        {
            StartCoroutine(Arrested());
        }
    }


    IEnumerator Arrested()
    {
        // The game freezes, and the cover fills from 0 to 1 over one real second using unscaled
        // time.
        arresting = true;
        Time.timeScale = 0f;
        UIManager uiManager = GameObject.FindGameObjectWithTag("UIManager").GetComponent<UIManager>();
        Image coverImage = uiManager.coverImage;
        float t = 0f;
        float newAlpha = coverImage.fillAmount;

        while (t < 1f)
        {
            t += Time.unscaledDeltaTime;
            newAlpha = Mathf.Lerp(0, 1.0f, t);
            coverImage.fillAmount = newAlpha;
            yield return null;
        }

        GameManager.gm.LoadLevel(SceneType.Arrested);
    }


    private void Start()
    {
        // Requires an EnemySightScript on the same object.
        vision = GetComponent<EnemySightScript>();
        oldPos = nextPoint;

        if (player == null)
        {
            player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
        }
    }
}
