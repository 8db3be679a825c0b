/*
 * Runs a branching conversation for an NPC that starts by itself when the Player enters its
 * trigger. Space types, completes and advances lines. After the last line of node 0, two option
 * buttons appear; the player picks with A/D or the arrow keys and confirms with Space or a click.
 * Either option ends the dialogue, queues node 1 and disables this trigger: the first gives the
 * player the item on interactableObject and shows myCanvas, the second starts RedMovement on it.
 * Other scripts can start any node by id through TriggerDialogueNode, and lines are read by list
 * position, so each NodeID must match its index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Linq;

public class RedDialogue : MonoBehaviour
{
    public GameObject dialoguePanel;
    public TextMeshProUGUI dialogueText;
    public PlayerController playerController;
    public Button option1Button;
    public Button option2Button;
    public GameObject interactableObject;
    private int currentLineIndex = 0;
    private bool isPlayerInRange = false;
    public Transform npcTransform;
    private Transform playerTransform;
    private Camera mainCamera;
    public bool isDialogueStarted = false;
    private bool isTyping = false;

    /// <summary>
    /// Blocks Space from advancing lines and also blocks EndDialogue.
    /// </summary>
    private bool isShowingOptions = false;
    /// <summary>
    /// Stays false until A/D or an arrow picks an option. This stops the Space that revealed the
    /// options in the same frame from also confirming one.
    /// </summary>
    private bool canChoose = false;
    public Canvas myCanvas;

    private struct DialogueNode
    {
        public int NodeID;
        public string[] DialogueLines;
    }

    private List<DialogueNode> dialogueNodes;
    private Dictionary<int, int> nodeTransitions;
    private int currentNodeID = 0;
    private int selectedOption = 0; // Track the currently selected option

    void Start()
    {
        mainCamera = Camera.main;
        playerTransform = GameObject.FindGameObjectWithTag("Player").transform;
        dialoguePanel.SetActive(false);

        InitializeDialogueNodes();
        InitializeNodeTransitions();

        // The options stay hidden until node 0's last line.
        option1Button.gameObject.SetActive(false);
        option2Button.gameObject.SetActive(false);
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
                   "WAIT!",
                   "Do you know what are you doing!",
                   "You're helping that demon!",
                   "At this rate, we'll all become 'its' prey!",
                   "If you still want to escape from here.",
                   "Just let me go",
                   "If you trust me, I will <color=#FF0000>LEAD YOU TO THE EXIT</color>",
                   "trust me and follow me!"
               }
           },
            new DialogueNode
           {
               NodeID = 1,
               DialogueLines = new string[]
               {
                   "Oh shit",
                   "The door is <color=#FF0000>locked!</color>",
                   "Give me a moment to figure out how to fix this issue...",
                   "... ..."
               }
           },
            new DialogueNode
           {
               NodeID = 2,
               DialogueLines = new string[]
               {
                   "... ...",
                   "I think we need some external assistance",
                   "Here may be able to get some help here:",
                   "https://maze-helper.example/maze/"
               }
           },
            new DialogueNode
           {
               NodeID = 3,
               DialogueLines = new string[]
               {
                    "https://maze-helper.example/maze/"
               }
           },
           new DialogueNode
           {
               NodeID = 4,
               DialogueLines = new string[]
               {
                    "Oh, I guess you've probably opened the webpage",
                    "Jest tell it 'open the locked door'"

               }
           },
            new DialogueNode
           {
               NodeID = 5,
               DialogueLines = new string[]
               {
                    "I'm his 'father'"
               }
           },

           new DialogueNode
           {
               NodeID = 6,
               DialogueLines = new string[]
               {
                    "Finally, told it open this door",
                    "door 201."
               }
           },
            new DialogueNode
           {
               NodeID = 7,
               DialogueLines = new string[]
               {
                    "Well done!",
                    "The door is open, let's go"
               }
           },
            new DialogueNode
           {
               NodeID = 8,
               DialogueLines = new string[]
               {
                   "No No NO!",
                   "<color=#FF0000>'It'</color> find us!",
                    "No time left, remember to <color=#FF0000>stick with me in the next loop!</color>"

               }
           },



       };
    }

    void InitializeNodeTransitions()
    {
        nodeTransitions = new Dictionary<int, int>
       {
           { 2, 3 },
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
                // StopAllCoroutines also ends any camera pan still running on this component.
                StopAllCoroutines();
                dialogueText.text = dialogueNodes[currentNodeID].DialogueLines[currentLineIndex];
                isTyping = false;
            }
            else if (!isShowingOptions)
            {
                ContinueDialogue();
            }
        }

        if (isShowingOptions)
        {
            // Arrow keys logic
            if (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow))
            {
                selectedOption = 0;
                canChoose = true;
                SelectButton(option1Button);
            }
            else if ((Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow)) && option2Button.gameObject.activeSelf)
            {
                selectedOption = 1;
                canChoose = true;
                SelectButton(option2Button);
            }

            // Confirm selection with Space key
            if (Input.GetKeyDown(KeyCode.Space) && canChoose)
            {
                ConfirmOptionSelection();
            }
        }
    }

    void SelectButton(Button button)
    {
        if (button != null && button.gameObject.activeSelf)
        {
            // Moves the UI EventSystem selection onto the button so it shows as highlighted.
            EventSystem.current.SetSelectedGameObject(button.gameObject);
        }
    }

    void ConfirmOptionSelection()
    {
        if (isShowingOptions)
        {
            if (selectedOption == 0)
            {
                HandleOption1Selected();
            }
            else if (selectedOption == 1 && option2Button.gameObject.activeSelf)
            {
                HandleOption2Selected();
            }
        }
    }

    public void TriggerDialogueNode(int nodeId)
    {
        // Looks the node up by NodeID, but lines are later read by list position, so the two must
        // agree.
        if (dialogueNodes.Any(node => node.NodeID == nodeId))
        {
            currentNodeID = nodeId;
            currentLineIndex = 0;
            // Forcing isPlayerInRange lets Update handle Space even after the trigger is disabled.
            // If a dialogue is already running, StartDialogue returns at once, but the node and
            // line index have already changed, so later presses read from the new node.
            isPlayerInRange = true;
            StartDialogue();
        }
        else
        {
            Debug.LogWarning("Node ID " + nodeId + " not found in dialogue nodes.");
        }
    }

    IEnumerator TypeSentence(string sentence)
    {
        dialogueText.text = "";
        isTyping = true;
        foreach (char letter in sentence.ToCharArray())
        {
            dialogueText.text += letter;
            yield return new WaitForSeconds(0.05f);
        }
        isTyping = false;
    }

    void StartDialogue()
    {
        // The guard lets both the trigger and TriggerDialogueNode call this without restarting a
        // running conversation.
        if (isDialogueStarted) return;

        // Two pans toward the NPC start in the same frame, from the same camera position toward
        // the same point.
        StartCoroutine(MoveCameraToTarget(npcTransform, 0.2f));

        playerController.SetMovement(false);
        playerController.SetDialogueSource(true);
        isDialogueStarted = true;

        StartCoroutine(MoveCameraToTarget(npcTransform, 0.2f));
        dialoguePanel.SetActive(true);
        // SetSpeed(0) saves the current speed in PlayerController. EndDialogue sets the speed to 8
        // directly instead of calling RestoreSpeed.
        playerController.SetSpeed(0);
        StartCoroutine(TypeSentence(dialogueNodes[currentNodeID].DialogueLines[currentLineIndex]));
    }

    void ContinueDialogue()
    {
        if (currentLineIndex < dialogueNodes[currentNodeID].DialogueLines.Length - 1)
        {
            currentLineIndex++;
            StartCoroutine(TypeSentence(dialogueNodes[currentNodeID].DialogueLines[currentLineIndex]));
        }
        else
        {
            // Node 0 ends in a choice instead of closing. Node 1 closes and queues node 2, and any
            // other node just closes.
            if (currentNodeID == 0)
            {
                isShowingOptions = true;
                ShowOptions();
            }
            else if (currentNodeID == 1)
            {
                EndDialogue();
                currentNodeID = 2; // Move to the next node
                currentLineIndex = 0;  // Reset the line index back to 0
            }
            else
            {
                EndDialogue();
            }
        }
    }

    void EndDialogue()
    {
        // Does nothing while options are shown; the option handlers clear isShowingOptions first
        // so that it runs.
        if (!isShowingOptions)
        {
            // Move camera back to player
            StartCoroutine(MoveCameraToTarget(playerTransform, 0.2f));
            dialoguePanel.SetActive(false);
            playerController.SetMovement(true);
            isDialogueStarted = false;
            playerController.SetSpeed(8);
            playerController.SetDialogueSource(false);
            currentLineIndex = 0;
            // With isPlayerInRange cleared, Space no longer reaches this script until the player
            // re-enters or TriggerDialogueNode runs.
            isPlayerInRange = false;
            option1Button.gameObject.SetActive(false);
            option2Button.gameObject.SetActive(false);
            isShowingOptions = false;
            canChoose = false;
        }
    }

    void ShowOptions()
    {
        option1Button.gameObject.SetActive(true);
        // Option 2 is hidden when TeleporterStartHole.blackCounter equals 5.
        if (TeleporterStartHole.blackCounter != 5)
        {
            option2Button.gameObject.SetActive(true);
        }
        else
        {
            option2Button.gameObject.SetActive(false);
        }


        // Make sure no other methods are subscribed to the button clicks
        option1Button.onClick.RemoveAllListeners();
        option1Button.onClick.AddListener(HandleOption1Selected);

        option2Button.onClick.RemoveAllListeners();
        if (option2Button.gameObject.activeSelf) // Extra check to ensure button is still active
        {
            option2Button.onClick.AddListener(HandleOption2Selected);
        }

        // Keyboard selection starts at option 1 each time the options open.
        selectedOption = 0;
    }

    void HandleOption1Selected()
    {
        // AddItemToInventory also destroys interactableObject's GameObject, so it is gone after
        // this option.
        RedItemScript itemScript = interactableObject.GetComponent<RedItemScript>();
        if (itemScript != null)
        {
            itemScript.AddItemToInventory();
        }

        if (myCanvas != null)
        {
            myCanvas.gameObject.SetActive(true);
        }

        isShowingOptions = false;
        // Node 1 is queued for the next start. With this collider disabled the trigger cannot
        // start dialogue again, so node 1 begins only through TriggerDialogueNode.
        currentNodeID = 1;
        EndDialogue();
        GetComponent<Collider2D>().enabled = false;
    }


    void HandleOption2Selected()
    {
        // Starts the movement script on interactableObject, if it has one.
        RedMovement movementScript = interactableObject.GetComponent<RedMovement>();
        if (movementScript != null)
        {
            movementScript.StartMovement();
        }

        isShowingOptions = false;
        currentNodeID = 1;
        EndDialogue();
        GetComponent<Collider2D>().enabled = false;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            isPlayerInRange = true;
            // Dialogue starts on contact, without a key press.
            StartDialogue();
        }
    }

    System.Collections.IEnumerator MoveCameraToTarget(Transform target, float duration)
    {
        Vector3 startPosition = mainCamera.transform.position;
        // The target's x and y are read once and the camera's z is kept. The loop eases with
        // SmoothStep, and the final line snaps onto the end point.
        Vector3 endPosition = new Vector3(target.position.x, target.position.y, startPosition.z);

        float time = 0;
        while (time < duration)
        {
            time += Time.deltaTime;
            // Smooth transition using SmoothStep
            float t = Mathf.SmoothStep(0f, 1f, time / duration);
            mainCamera.transform.position = Vector3.Lerp(startPosition, endPosition, t);
            yield return null;
        }
        mainCamera.transform.position = endPosition;
    } 
}
