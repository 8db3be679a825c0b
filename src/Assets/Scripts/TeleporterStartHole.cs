/*
 * Teleport holes that count each use in static counters shared by every instance, kept per colour
 * and as a total. Certain totals trigger BlackDialogue nodes. Once the total reaches 5, entering
 * any hole no longer teleports and instead opens dialogue node 14.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Rendering.Universal;

public enum TeleporterType { Black, White }

public class TeleporterStartHole : MonoBehaviour
{
    public int teleporterId;
    public List<TeleporterEnd> allTeleporterEnds;
    /// <summary>
    /// These counters are static, so all holes share them and they keep their values across scene
    /// loads, because nothing here resets them.
    /// </summary>
    public static int blackCounter = 0;
    public static int whiteCounter = 0;
    public TeleporterType teleporterType;
    public static int totalTeleportCount = 0;
    public BlackDialogue blackDialogue;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            // The fifth teleport raises the total to 5 and fires node 13. Every entry after that
            // lands here, because the total can no longer grow.
            if (TeleporterStartHole.totalTeleportCount == 5)
            {
                blackDialogue.SetPlayerInRange(true);
                blackDialogue.TriggerDialogueNode(14);
            }
            else
            {

                PerformTeleport(other);
            }
        }
    }

    void SpecialTeleport()
    {
        Debug.Log("Executing special teleport");

        if (allTeleporterEnds.Count >= 2)
        {
            // Uses the second end in the list whatever its id, and finds the player by tag instead
            // of using a collider.
            TeleporterEnd end = allTeleporterEnds[1];
            GameObject player = GameObject.FindGameObjectWithTag("Player");
            if (player != null)
            {
                player.transform.position = end.transform.position;
            }
        }
        else
        {
            Debug.LogError("Not enough teleporter ends in the list.");
        }
    }

    private void PerformTeleport(Collider2D playerCollider)
    {
        Rigidbody2D rb = playerCollider.GetComponent<Rigidbody2D>();

        // If no end has this id, the player stays where it is, but the counters below still
        // increase and dialogue still fires.
        foreach (TeleporterEnd end in allTeleporterEnds)
        {
            if (end.teleporterId == teleporterId)
            {
                playerCollider.transform.position = end.transform.position;

                if (rb != null)
                {
                    rb.velocity = Vector2.zero;
                }

                break;
            }
        }

        if (teleporterType == TeleporterType.Black)
        {
            blackCounter++;
            Debug.Log("Black Teleports: " + blackCounter);
        }
        else if (teleporterType == TeleporterType.White)
        {
            whiteCounter++;
            Debug.Log("White Teleports: " + whiteCounter);
        }

        TeleporterStartHole.totalTeleportCount++;

        // Totals 1, 2, 4 and 5 fire nodes 8, 9, 10 and 13, and a total of 3 fires nothing.
        if (TeleporterStartHole.totalTeleportCount == 1)
        {
            blackDialogue.TriggerDialogueNode(8);
        }
        else if (TeleporterStartHole.totalTeleportCount == 2)
        {
            blackDialogue.TriggerDialogueNode(9);
        }
        else if (TeleporterStartHole.totalTeleportCount == 4)
        {
            blackDialogue.TriggerDialogueNode(10);
        }
        else if (TeleporterStartHole.totalTeleportCount == 5)
        {
            blackDialogue.TriggerDialogueNode(13);
        }
    }

    private void TriggerDialogue(int nodeId)
    {
        if (blackDialogue != null)
        {
            blackDialogue.TriggerDialogueNode(nodeId);
        }
        else
        {
            Debug.LogError("BlackDialogue script not attached or missing.");
        }
    }
}
