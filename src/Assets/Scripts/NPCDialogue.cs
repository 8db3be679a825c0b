/*
 * Runs a Space-driven conversation with an NPC while the player is inside its 2D trigger. The
 * first press freezes the player through PlayerController, pans the camera to the NPC and types
 * the current line letter by letter. Later presses either show the rest of a line that is still
 * typing or move on to the next line. Lines are read as dialogueNodes[currentNodeID], so each
 * node's NodeID must equal its position in the list. Finishing node 0 closes the panel and
 * switches to node 1, so every later conversation replays node 1. Leaving the trigger ends a
 * running dialogue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;


public class NPCDialogue : MonoBehaviour
{
    public GameObject dialoguePanel;
    public TextMeshProUGUI dialogueText;
    public PlayerController playerController;
    /// <summary>
    /// Index into the current node's lines. EndDialogue resets it to 0, so each conversation starts
    /// at the node's first line.
    /// </summary>
    private int currentLineIndex = 0;
    private bool isPlayerInRange = false;
    public Transform npcTransform; 
    private Transform playerTransform;
    private Camera mainCamera;
    /// <summary>
    /// Separates the first Space, which starts the dialogue, from later presses, which advance it.
    /// </summary>
    private bool isDialogueStarted = false;
    /// <summary>
    /// Set while a line is typing, so a Space at that moment shows the whole line instead of
    /// advancing.
    /// </summary>
    private bool isTyping = false;

    private struct DialogueNode
    {
        public int NodeID;
        public string[] DialogueLines;
    }

    private List<DialogueNode> dialogueNodes;
    /// <summary>
    /// ContinueDialogue only checks whether the finished node has a key here; a finished node other
    /// than 0 with no key ends the dialogue.
    /// </summary>
    private Dictionary<int, int> nodeTransitions;
    private int currentNodeID = 0;

    void Start()
    {
        mainCamera = Camera.main;
        // Needs an object tagged Player in the scene at Start. EndDialogue pans the camera back to
        // its Transform.
        playerTransform = GameObject.FindGameObjectWithTag("Player").transform;
        dialoguePanel.SetActive(false);
        
        InitializeDialogueNodes();
        InitializeNodeTransitions();
    }

    // Initialize the dialogue nodes for this NPC
    void InitializeDialogueNodes()
    {
        dialogueNodes = new List<DialogueNode>
        {
            new DialogueNode
            {
                NodeID = 0,
                DialogueLines = new string[]
                {
                    ""
                }
            },
             new DialogueNode
            {
                NodeID = 1,
                DialogueLines = new string[]
                {
                    ""
                }
            },
        };
    }

    // Initialize transitions between nodes
    void InitializeNodeTransitions()
    {
        nodeTransitions = new Dictionary<int, int>
        {
            { 0, 1 }
        };
    }

    void Update()
    {
        if (isPlayerInRange && Input.GetKeyDown(KeyCode.Space))
        {
            if (!isDialogueStarted)
            {
                StartDialogue();
            }
            else if (isTyping)
            {
                // StopAllCoroutines ends the typing coroutine and also any camera pan still
                // running on this component. The full line is then shown at once.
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

    // Coroutine to type the dialogue sentence letter-by-letter
    IEnumerator TypeSentence(string sentence)
    {
        // The text is cleared, then one character is added every 0.05 s of scaled time. A
        // 20-character line therefore takes about 1 s, and isTyping stays true until the last
        // character is added.
        dialogueText.text = "";
        isTyping = true;
        foreach (char letter in sentence.ToCharArray())
        {
            dialogueText.text += letter;
            yield return new WaitForSeconds(0.05f);
        }
        isTyping = false;
    }

    // Start the NPC dialogue
    void StartDialogue()
    {
        // The player is frozen and marked as in dialogue before the panel opens and the first line
        // starts typing.
        playerController.SetMovement(false);
        isDialogueStarted = true;
        playerController.isInDialogue = true;

        StartCoroutine(MoveCameraToTarget(npcTransform, 0.2f));

        dialoguePanel.SetActive(true); 
        // SetSpeed(0) first saves the current speed inside PlayerController, so EndDialogue's
        // RestoreSpeed can bring it back.
        playerController.SetSpeed(0);
        StartCoroutine(TypeSentence(dialogueNodes[currentNodeID].DialogueLines[currentLineIndex])); // Start typing the first line of dialogue
    }

    // Continue to the next line of dialogue
    void ContinueDialogue()
    {
        // Example: a node with 3 lines advances through indexes 0, 1 and 2. At index 2 the else
        // branch decides what happens.
        if (currentLineIndex < dialogueNodes[currentNodeID].DialogueLines.Length - 1)
        {
            currentLineIndex++;
            StartCoroutine(TypeSentence(dialogueNodes[currentNodeID].DialogueLines[currentLineIndex]));
        }
        else
        {
            if (currentNodeID == 0)
            {
                EndDialogue();
                currentNodeID = 1; // Move to the second node
                currentLineIndex = 0; // Reset the line index back to 0
            }
            else if (!nodeTransitions.ContainsKey(currentNodeID))
            {
                EndDialogue();
            }
        }
    }

    // End the dialogue
    void EndDialogue()
    {
        // Pans back to the player over 0.2 s and hands control back. The panel is hidden, the
        // flags are cleared, and movement and the speed saved by SetSpeed(0) are restored.
        StartCoroutine(MoveCameraToTarget(playerTransform, 0.2f));
        playerController.isInDialogue = false;
        dialoguePanel.SetActive(false);
        currentLineIndex = 0;
        playerController.SetMovement(true);
        isDialogueStarted = false;
        playerController.SetMovement(true);
        playerController.RestoreSpeed();
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            isPlayerInRange = true;
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            isPlayerInRange = false;
            // Walking out mid-conversation closes it. currentNodeID is kept, so the next talk
            // starts the same node from its first line.
            if (isDialogueStarted)
            {
                EndDialogue();
            }
        }
    }

    IEnumerator MoveCameraToTarget(Transform target, float duration)
    {
        // Eases from the camera's current position to the target's x and y, keeping the camera's
        // z. The target position is read once, so a target that moves is not followed.
        Vector3 startPosition = mainCamera.transform.position;
        Vector3 endPosition = new Vector3(target.position.x, target.position.y, startPosition.z);

        float time = 0;
        while (time < duration)
        {
            time += Time.deltaTime;
            // SmoothStep eases in and out. With duration 0.2 and a 0.05 s frame, time/duration is
            // 0.25 and t is 0.15625.
            float t = Mathf.SmoothStep(0f, 1f, time / duration);
            mainCamera.transform.position = Vector3.Lerp(startPosition, endPosition, t);
            yield return null;
        }
        // Snaps exactly onto the end point after the loop, because the last frame's time usually
        // overshoots duration.
        mainCamera.transform.position = endPosition;
    }
}
