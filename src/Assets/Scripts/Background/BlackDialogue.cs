/*
 * Runs an NPC conversation that the player moves through with Space while standing inside this
 * object's 2D trigger. Starting a conversation freezes the player, pans the camera to the NPC and
 * types the current line. Space during typing shows the whole line at once, and Space after typing
 * advances. When a node finishes, ContinueDialogue either chains into the next node without
 * closing, or runs a side effect for that node and picks the node the next conversation will open
 * with. Those side effects open wall tiles and turn on lights, count repeats of node 5, and
 * teleport the player and start BackgroundDialogue. EndDialogue pans the camera back and gives
 * control back to the player.
 */
using UnityEngine;
using TMPro;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering.Universal;
using UnityEngine.Tilemaps;

public class BlackDialogue : MonoBehaviour
{
    public GameObject dialoguePanel;
    public TextMeshProUGUI dialogueText;
    public PlayerController playerController;
    public BackgroundDialogue backgroundDialogue;

    private int currentLineIndex = 0;
    /// <summary>
    /// Set by the trigger callbacks and by SetPlayerInRange. Space is read only while it is true.
    /// </summary>
    private bool isPlayerInRange = false;
    public Transform npcTransform;
    private Transform playerTransform;
    private Camera mainCamera;
    /// <summary>
    /// True from StartDialogue until EndDialogue. It decides whether Space opens a conversation or
    /// advances the current one.
    /// </summary>
    public bool isDialogueStarted = false;
    private bool isTyping = false;

    /// <summary>
    /// The four cells listed in ClearTilesInWallTilemap are removed from this tilemap when node 2
    /// finishes.
    /// </summary>
    public Tilemap wallTilemap;

    /// <summary>
    /// Both lights are switched off in Start and switched on when node 2 finishes.
    /// </summary>
    public Light2D lightSource1;
    public Light2D lightSource2;

    public GameObject teleportDestination; // Destination for teleporting the player

    /// <summary>
    /// Each non-null light here is faded in when a conversation ends while the current node is 14.
    /// </summary>
    public List<Light2D> playerLights; // List of player lights

    private struct DialogueNode
    {
        public int NodeID;
        public string[] DialogueLines;
    }

    private List<DialogueNode> dialogueNodes;
    /// <summary>
    /// These nodes chain into the next node inside the same conversation without closing the panel.
    /// Node 0 is handled by its own branch before this table is checked.
    /// </summary>
    private Dictionary<int, int> nodeTransitions;
    private int currentNodeID = 0;

    /// <summary>
    /// Counts how many times node 5 has finished. The fifth time, the conversation moves on to node
    /// 6 instead of closing.
    /// </summary>
    private int node5PlayCount = 0;

    public delegate void DialogueEndAction();

    /// <summary>
    /// Lets other components set the range flag that OnTriggerEnter2D and OnTriggerExit2D normally
    /// set.
    /// </summary>
    public void SetPlayerInRange(bool state)
    {
        isPlayerInRange = state;
    }

    /// <summary>
    /// Needs an object tagged Player in the scene, because its transform is read straight away as
    /// the target for camera returns.
    /// </summary>
    void Start()
    {
        lightSource1.enabled = false;
        lightSource2.enabled = false;
        mainCamera = Camera.main;
        playerTransform = GameObject.FindGameObjectWithTag("Player").transform;
        dialoguePanel.SetActive(false);
        InitializeDialogueNodes();
        InitializeNodeTransitions();
    }

    void InitializeDialogueNodes()
    {
        // Every lookup indexes this list by currentNodeID, so each NodeID must equal its position
        // in the list.
        dialogueNodes = new List<DialogueNode>
        {
            new DialogueNode
            {
                NodeID = 0,
                DialogueLines = new string[]
                {
                    "Oh, you are coming...",
                    "... ..."
                }
            },
            new DialogueNode
            {
                NodeID = 1,
                DialogueLines = new string[] 
                {
                    "... ...",
                    "So let's get to work."
                }
            },
            new DialogueNode
            {
                NodeID = 2,
                DialogueLines = new string[]
                {
                    "Can you see two hole in the front?"
                }
            },
            new DialogueNode
            {
               NodeID = 3,
               DialogueLines = new string[]
               {
                    "BLACK means die",
                    "That all :), Now make your choice"
               }
            },
            new DialogueNode
            {
               NodeID = 4,
               DialogueLines = new string[]
               {
                    "I have nothing else to say."
               }
            },
            new DialogueNode
            {
               NodeID = 5,
               DialogueLines = new string[]
               {
                    "... ..."
               }
            },
            new DialogueNode
            {
               NodeID = 6,
               DialogueLines = new string[]
               {
                    "Alright, Alright..."
               }
            },
            new DialogueNode
            {
               NodeID = 7,
               DialogueLines = new string[]
               {
                    "WHITE means to keep the soul alive in eternal torment :)"
               }
            },
            new DialogueNode
            {
               NodeID = 8,
               DialogueLines = new string[]
               {
                    "One more."
               }
            },
            new DialogueNode
            {
               NodeID = 9,
               DialogueLines = new string[]
               {
                    "Two more."
               }
            },
            new DialogueNode
            {
               NodeID = 10,
               DialogueLines = new string[]
               {
                    "Final one."
               }
            },
            new DialogueNode
            {
               NodeID = 11,
               DialogueLines = new string[]
               {
                    "Now you have two choices:",
                    "Let the soul inside you into BLACK",
                    "or WHITE."
               }
            },
            new DialogueNode
            {
               NodeID = 12,
               DialogueLines = new string[]
               {
                    "I really don't have anything else to say :("
               }
            },
            new DialogueNode
            {
               NodeID = 13,
               DialogueLines = new string[]
               {
                    "At the very end, decide where you should go :)"
               }
            },
            new DialogueNode
            {
               NodeID = 14,
               DialogueLines = new string[]
               {
                    "Is this your choice?",
                    "I will fulfill it.",
                    "But you should do some work for me first :)"
               }
            }
        };
    }

    void InitializeNodeTransitions()
    {
        nodeTransitions = new Dictionary<int, int>
        {
            { 0, 1 },
            { 1, 2 },
            { 4, 5 }, // Transition from 4 to 5
            { 6, 7 }, // Transition from 6 to 7
        };
    }

    void Update()
    {
        // Space has no effect outside the trigger area.
        if (isPlayerInRange && Input.GetKeyDown(KeyCode.Space))
        {
            if (!isDialogueStarted)
            {
                StartDialogue();
            }
            else
            {
                if (isTyping)
                {
                    // This stops every coroutine on this component, not only the typing, before it
                    // writes the full line.
                    StopAllCoroutines();
                    dialogueText.text = dialogueNodes[currentNodeID].DialogueLines[currentLineIndex];
                    isTyping = false;
                }
                else
                {
                    ContinueDialogue();
                }
            }
        }
    }

    /// <summary>
    /// Unlike the BackgroundDialogue version, this does not advance on its own. The next step waits
    /// for Space.
    /// </summary>
    IEnumerator TypeSentence(string sentence)
    {
        dialogueText.text = "";
        isTyping = true;
        foreach (char letter in sentence.ToCharArray())
        {
            dialogueText.text += letter;
            yield return new WaitForSeconds(0.05f); // Adjust typing speed here
        }
        isTyping = false;
    }


    // Method to trigger a specific dialogue node
    public void TriggerDialogueNode(int nodeId)
    {
        // The check matches on the NodeID field, but StartDialogue then indexes the list by
        // position, which relies on the two being equal.
        if (dialogueNodes.Any(node => node.NodeID == nodeId))
        {
            currentNodeID = nodeId;
            currentLineIndex = 0;
            StartDialogue();
        }
        else
        {
            Debug.LogWarning("Node ID " + nodeId + " not found in dialogue nodes.");
        }
    }

    void StartDialogue()
    {
        // Movement is locked and the player's dialogue flags are set before the camera pan and
        // typing begin.
        playerController.SetMovement(false);
        playerController.SetDialogueSource(true);
        // Start camera movement
        isDialogueStarted = true;
        playerController.isInDialogue = true;
        // Pans the camera to the NPC over 0.2 s while keeping the camera's own z.
        StartCoroutine(MoveCameraToTarget(npcTransform, 0.2f));
        // Activate the dialogue panel
        dialoguePanel.SetActive(true);
        playerController.SetSpeed(0f);

        StartCoroutine(TypeSentence(dialogueNodes[currentNodeID].DialogueLines[currentLineIndex]));
    }

    void ContinueDialogue()
    {
        // Moves to the next line of the same node while any lines are left.
        if (currentLineIndex < dialogueNodes[currentNodeID].DialogueLines.Length - 1)
        {
            currentLineIndex++;
            StartCoroutine(TypeSentence(dialogueNodes[currentNodeID].DialogueLines[currentLineIndex]));
        }
        else
        {
            // Node 0 closes the first conversation and leaves node 1 as the opening for the next
            // Space press. Node 1 then chains into node 2 through nodeTransitions.
            if (currentNodeID == 0) // Check if this is the last line of Node 0
            {
                EndDialogue(); // End first dialogue

                // Transition to dialogue node 1
                currentNodeID = 1; // Set to dialogue node 1
                currentLineIndex = 0; // Reset to the beginning of Node 1

            }
            else
            {
                // Check if there's a transition defined for this node
                if (nodeTransitions.ContainsKey(currentNodeID))
                {
                    // Continues in the same conversation. For example, node 4 finishing types node
                    // 5 straight away.
                    currentNodeID = nodeTransitions[currentNodeID]; // Set to the next node ID
                    currentLineIndex = 0; // Reset to the beginning of the new node
                    StartCoroutine(TypeSentence(dialogueNodes[currentNodeID].DialogueLines[currentLineIndex]));
                }
                else
                {
                    // Finishing node 2 opens the wall cells, lights both sources and carries on
                    // into node 11.
                    if (currentNodeID == 2) // Check if the current node is 2
                    {
                        ClearTilesInWallTilemap();
                        // Activate the light sources
                        lightSource1.enabled = true;
                        lightSource2.enabled = true;

                        currentNodeID = 11;
                        currentLineIndex = 0;
                        StartCoroutine(TypeSentence(dialogueNodes[currentNodeID].DialogueLines[currentLineIndex]));
                    }
                    else if (currentNodeID == 11)
                    {
                        // After node 11 the conversation closes, and the next one opens with node
                        // 3.
                        EndDialogue();
                        currentNodeID = 3;
                        currentLineIndex = 0;
                    }
                    else if (currentNodeID == 3)
                    {
                        // After node 3 the next conversation opens with node 4, which chains into
                        // node 5.
                        EndDialogue();
                        currentNodeID = 4;
                        currentLineIndex = 0;
                    }
                    else if (currentNodeID == 5)
                    {
                        // Worked run: the first completion of 5 comes right after node 4.
                        // Completions one to four close the conversation with node 5 kept, so each
                        // later talk shows it again. The fifth completion types node 6, which
                        // chains to 7.
                        node5PlayCount++;
                        Debug.Log("Node 5 Play Count: " + node5PlayCount);

                        if (node5PlayCount >= 5)
                        {
                            currentNodeID = 6;
                            currentLineIndex = 0;
                            StartCoroutine(TypeSentence(dialogueNodes[currentNodeID].DialogueLines[currentLineIndex]));
                        }
                        else
                        {
                            EndDialogue();
                            currentLineIndex = 0;
                        }
                    }
                    else if (currentNodeID == 7) // Check if the current node is 7
                    {
                        EndDialogue();
                        // After node 7 every later talk opens with node 12.
                        currentNodeID = 12;
                        currentLineIndex = 0;
                    }
                    else if (currentNodeID == 14)
                    {
                        // Special handling for teleportation at NodeID 14
                        PerformSpecialTeleport();
                        isPlayerInRange = false;
                        EndDialogue();
                    }

                    else
                    {
                        // Any other finishing node, such as 12, closes the conversation and stays
                        // current, so the next talk repeats it.
                        EndDialogue();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Null entries are skipped, and each remaining light gets its own fade coroutine running in
    /// parallel.
    /// </summary>
    private void AdjustPlayerLights()
    {
        foreach (var light in playerLights)
        {
            if (light != null)
            {
                StartCoroutine(AdjustLightIntensity(light));
            }
        }
    }

    /// <summary>
    /// The two steps are independent. A missing destination or player only logs an error, and
    /// BackgroundDialogue node 0 is still triggered.
    /// </summary>
    void PerformSpecialTeleport()
    {
        // Teleport player to specific location
        if (teleportDestination != null)
        {
            GameObject player = GameObject.FindGameObjectWithTag("Player");
            if (player != null)
            {
                player.transform.position = teleportDestination.transform.position;
            }
            else
            {
                Debug.LogError("Player object not found for teleportation.");
            }
        }
        else
        {
            Debug.LogError("Teleport destination not set in BlackDialogue.");
        }

        // Trigger White Room's dialogue at NodeID 0
        if (backgroundDialogue != null)
        {
            backgroundDialogue.TriggerDialogueNode(0);
        }
        else
        {
            Debug.LogError("BackgroundDialogue script not attached.");
        }
    }

    /// <summary>
    /// Removes the tiles at x = -23 in rows 0, 1, 3 and 4 by setting them to null. Row 2 is not
    /// changed.
    /// </summary>
    void ClearTilesInWallTilemap()
    {
        Vector3Int[] tilePositions = new Vector3Int[]
        {
            new Vector3Int(-23, 0, 0),
            new Vector3Int(-23, 1, 0),
            new Vector3Int(-23, 3, 0),
            new Vector3Int(-23, 4, 0)
        };

        foreach (var position in tilePositions)
        {
            wallTilemap.SetTile(position, null);
        }
    }

    /// <summary>
    /// Resets the line index but not currentNodeID, so the node chosen by ContinueDialogue before
    /// or after this call is where the next conversation opens.
    /// </summary>
    void EndDialogue()
    {
        // Start camera movement back to player
        StartCoroutine(MoveCameraToTarget(playerTransform, 0.2f));
        playerController.isInDialogue = false;
        // Hide the dialogue panel
        dialoguePanel.SetActive(false);
        currentLineIndex = 0;
        playerController.SetMovement(true);
        isDialogueStarted = false;
        playerController.SetMovement(true);
        playerController.RestoreSpeed();
        playerController.SetDialogueSource(false);

        // Check if currentNodeID is 14 for the final dialogue part
        if (currentNodeID == 14)
        {
            // Make the player light gradually brighter
            AdjustPlayerLights();
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            isPlayerInRange = true;
        }
    }

    /// <summary>
    /// Leaving mid-conversation closes it with the node kept and the line index reset, so the next
    /// talk restarts that node from its first line.
    /// </summary>
    void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            isPlayerInRange = false;
            // Check if dialogue is in progress
            if (isDialogueStarted)
            {
                // Start camera movement back to player
                EndDialogue();
            }
        }
    }

    /// <summary>
    /// Eases the camera from where it is now toward the target with SmoothStep. With a duration of
    /// 0.2 s, after 0.1 s t = SmoothStep(0, 1, 0.5) = 0.5, which is halfway.
    /// </summary>
    IEnumerator MoveCameraToTarget(Transform target, float duration)
    {
        Vector3 startPosition = mainCamera.transform.position;
        // Keeps the camera's starting z so that only x and y move.
        Vector3 endPosition = new Vector3(target.position.x, target.position.y, startPosition.z);

        float time = 0;

        while (time < duration)
        {
            time += Time.deltaTime;
            float t = Mathf.SmoothStep(0, 1, time / duration);
            mainCamera.transform.position = Vector3.Lerp(startPosition, endPosition, t);
            yield return null;
        }

        // The final snap also covers a zero duration, where the loop never runs.
        mainCamera.transform.position = endPosition;
    }

    /// <summary>
    /// Raises the light linearly from 0 to 1.18 over 1 s, reaching about 0.59 at 0.5 s. Mathf.Lerp
    /// clamps, so a long last frame cannot overshoot.
    /// </summary>
    IEnumerator AdjustLightIntensity(Light2D light)
    {
        float duration = 1f; // Duration over which the intensity changes
        float targetIntensity = 1.18f; // Target intensity to reach 
        float startIntensity = 0f; // Start intensity

        light.intensity = startIntensity; // Set initial intensity

        float elapsed = 0f;
        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;
            light.intensity = Mathf.Lerp(startIntensity, targetIntensity, elapsed / duration);
            yield return null;
        }

        light.intensity = targetIntensity; // Ensure final intensity is exactly the target
    }
}
