/*
 * Runs a hands-free dialogue that types each line one character every 0.05 s, waits 1.5 s and then
 * moves on by itself. A call to TriggerDialogueNode opens the panel, flags the player controller
 * as being in dialogue, and starts a chain in which TypeSentence calls ContinueDialogue and
 * ContinueDialogue starts the next TypeSentence. The chain ends when a node runs out of lines. The
 * node index, line index and typing flag are shared by these methods and are reset on each
 * trigger.
 */
using UnityEngine;
using TMPro;
using System.Collections;
using System.Collections.Generic;

public class BackgroundDialogue : MonoBehaviour
{
    public GameObject dialoguePanel;
    public TextMeshProUGUI dialogueText;
    public PlayerController playerController;

    private int currentLineIndex = 0;
    private bool isTyping = false;

    private struct DialogueNode
    {
        public int NodeID;
        public string[] DialogueLines;
    }

    private List<DialogueNode> dialogueNodes;
    /// <summary>
    /// The table stays empty, so any node other than 0 ends the dialogue after its last line.
    /// </summary>
    private Dictionary<int, int> nodeTransitions;
    private int currentNodeID = 0;

    void Start()
    {
        dialoguePanel.SetActive(false);
        InitializeDialogueNodes();
        InitializeNodeTransitions();
    }

    void InitializeDialogueNodes()
    {
        dialogueNodes = new List<DialogueNode>
        {
            // NodeID 0
            new DialogueNode
            {
                NodeID = 0,
                DialogueLines = new string[]
                {
                    "The work is quite simple :)",
                    "You just need to follow the white light",
                    "locate the other people and bring them back",
                    "Fine, let's go to work now"
                }
            },
            // NodeID 1
            new DialogueNode
            {
               NodeID = 1,
               DialogueLines = new string[]
               {
                   "Give it up",
                   "<color=#FF0000>I won't let you leave</color>"
               }
            }
        };
    }

    void InitializeNodeTransitions()
    {
        nodeTransitions = new Dictionary<int, int>();
    }

    void Update()
    {

    }

    public void TriggerDialogueNode(int nodeId)
    {
        // Nodes are fetched by list position, so a NodeID is valid only if it is an index into the
        // list. With two nodes, 0 and 1 start dialogue, and 2 or -1 only logs an error.
        if (nodeId >= 0 && nodeId < dialogueNodes.Count)
        {
            currentNodeID = nodeId;
            currentLineIndex = 0;
            StartDialogue();
        }
        else
        {
            Debug.LogError("Invalid NodeID for dialogue.");
        }
    }

    /// <summary>
    /// After the line is fully typed and the 1.5 s pause is over, this calls ContinueDialogue
    /// itself. isTyping is cleared first so that the guard in ContinueDialogue lets it through.
    /// </summary>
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

        yield return new WaitForSeconds(1.5f);
        ContinueDialogue();
    }

    void StartDialogue()
    {
        dialoguePanel.SetActive(true);
        playerController.SetDialogueSource(true);
        StartCoroutine(TypeSentence(dialogueNodes[currentNodeID].DialogueLines[currentLineIndex]));
    }

    void ContinueDialogue()
    {
        if (isTyping)
        {
            return; // Do not proceed if typing is still ongoing
        }

        // Check if the current dialogue node has more lines
        if (currentLineIndex < dialogueNodes[currentNodeID].DialogueLines.Length - 1)
        {
            // Node 0 has four lines, so indexes 0 to 2 advance here. At index 3 the test 3 < 3
            // fails and the node is treated as finished.
            currentLineIndex++;
            StartCoroutine(TypeSentence(dialogueNodes[currentNodeID].DialogueLines[currentLineIndex]));
        }
        else // The current dialogue node is complete
        {
            if (currentNodeID == 0) // Check if this is the last line of Node 0
            {
                // Node 1 is only queued here and is not typed. A later TriggerDialogueNode call
                // sets its own node anyway.
                EndDialogue(); // End current dialogue

                // Transition to dialogue node 1
                currentNodeID = 1; // Set to dialogue node 1
                currentLineIndex = 0; // Reset to the beginning of Node 1

            }
            else
            {
                // End only if there's no transition defined for this node
                if (!nodeTransitions.ContainsKey(currentNodeID))
                {
                    EndDialogue();
                }
            }
        }
    }

    /// <summary>
    /// Hides the panel and releases the player's dialogue flag, but leaves currentNodeID as it is.
    /// </summary>
    void EndDialogue()
    {
        dialoguePanel.SetActive(false); // Hide the dialogue panel
        currentLineIndex = 0;
        playerController.SetDialogueSource(false);
    }

}
