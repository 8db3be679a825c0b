/*
 * When the player touches this object, moves the player to the matching TeleporterEnd, stops the
 * player's velocity and fades each player light from 0 up to 1.18 over one second. The matching
 * end is the first one in allTeleporterEnds with the same teleporterId. If no end matches, nothing
 * happens.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Rendering.Universal;
using System.Collections;

public class TeleporterStart : MonoBehaviour
{
    public int teleporterId;
    public List<TeleporterEnd> allTeleporterEnds;
    public List<Light2D> playerLights; // Reference to the player's lights
    private Coroutine lightCoroutine;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            Rigidbody2D rb = other.GetComponent<Rigidbody2D>();

            // The break makes the first match win, so later ends with the same id are never used.
            foreach (TeleporterEnd end in allTeleporterEnds)
            {
                if (end.teleporterId == teleporterId)
                {
                    other.transform.position = end.transform.position;

                    if (rb != null)
                    {
                        rb.velocity = Vector2.zero;
                    }

                    if (lightCoroutine != null)
                    {
                        StopCoroutine(lightCoroutine);
                    }

                    foreach (Light2D light in playerLights)
                    {
                        if (light != null)
                        {
                            lightCoroutine = StartCoroutine(AdjustLightIntensity(light));
                        }
                    }

                    break;
                }
            }
        }
    }

    private IEnumerator AdjustLightIntensity(Light2D light)
    {
        float duration = 1f; // 1 second duration
        float targetIntensity = 1.18f; // Desired intensity value
        float startIntensity = 0f; // Starting intensity value

        // The light drops to 0 at once on arrival and then rises again.
        light.intensity = startIntensity;

        float elapsed = 0f;
        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            // elapsed/duration is the fade fraction, so after 0.5 s the intensity is 0.59. On the
            // last frame elapsed can go past duration, which Lerp clamps, and the assignment after
            // the loop then pins the value to exactly 1.18.
            light.intensity = Mathf.Lerp(startIntensity, targetIntensity, elapsed / duration);
            yield return null;
        }

        light.intensity = targetIntensity;
    }
}
