/*
 * Moves the player with a Rigidbody2D along the camera's axes and keeps the camera centred on it
 * while movement is allowed and no dialogue runs. Trigger contacts play a crash sound on walls,
 * collect keys into a list and remember the door being touched. Space at a door opens it if the
 * matching key is held: door tiles are erased and the key leaves both the list and the inventory.
 * Picking up a new key shows a typed message that Space completes and then closes. Dialogue
 * scripts freeze and release the player through SetMovement, SetSpeed, RestoreSpeed, isInDialogue
 * and SetDialogueSource.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Tilemaps;

public class PlayerController : MonoBehaviour
{
    public float moveSpeed = 5f;
    public bool canMove = true;
    private Rigidbody2D rb;
    private Vector2 inputDirection;
    private AudioSource audioSource;
    public Camera mainCamera;
    public AudioClip crashSound;
    public Collider2D detectionCollider;
    public bool isInDialogue = false;
    /// <summary>
    /// Speed saved by SetSpeed(0) and put back by RestoreSpeed.
    /// </summary>
    private float originalSpeed;

    private bool isTyping = false;

    public Tilemap doorTilemap;
    public Tilemap wallTilemap;
    public GameObject dialoguePanel;
    public TextMeshProUGUI dialogueText;

    /// <summary>
    /// The door whose trigger the player is in. Space tries to open a door only while this is set.
    /// </summary>
    private DoorScript currentDoor = null;

    /// <summary>
    /// Key ids the player holds. OnPickUpKey ignores duplicates, and TryOpenDoor removes the id it
    /// uses.
    /// </summary>
    private System.Collections.Generic.List<int> keys = new System.Collections.Generic.List<int>();
    public AudioClip keyPickupSound;
    public AudioClip doorOpenSound;
    public AudioClip doorLockedSound;

    private Coroutine currentTypingCoroutine;
    private string currentSentence;
    /// <summary>
    /// When true, a Space after typing does not close the panel here.
    /// </summary>
    public bool isDialogueFromNPC = false;

    public bool keyDialogue = false;
    public RedDialogue redDialogue;
    public RedMovement redMovementScript;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        rb.constraints = RigidbodyConstraints2D.FreezeRotation;
        audioSource = GetComponent<AudioSource>();
        originalSpeed = moveSpeed;

        if (mainCamera == null)
        {
            mainCamera = Camera.main;
        }
        detectionCollider = GetComponent<Collider2D>();
    }

    void Update()
    {
        if (canMove && !isInDialogue)
        {
            HandleMovement();
            UpdateCameraPosition();
        }
        else
        {
            // While frozen, velocity is forced to zero every frame so the body does not keep
            // sliding.
            rb.velocity = Vector2.zero;
        }
        if (currentDoor != null && Input.GetKeyDown(KeyCode.Space))
        {
            TryOpenDoor();
        }
        // Space first completes a sentence that is still typing. The next press closes the panel,
        // unless the dialogue source is an NPC.
        if (Input.GetKeyDown(KeyCode.Space) && dialoguePanel.activeInHierarchy && isInDialogue)
        {
            if (isTyping) // If still typing, skip to the end
            {
                CompleteSentence();
            }
            else if (!isDialogueFromNPC) // If done typing, close the dialogue (skip checking NPC dialogue)
            {
                dialoguePanel.SetActive(false);
                isInDialogue = false;
                keyDialogue = false;
            }
        }

        // While keyDialogue is active, continuously update the camera
        if (keyDialogue)
        {
            UpdateCameraPosition();
        }
    }

    void HandleMovement()
    {
        float horizontal = Input.GetAxisRaw("Horizontal");
        float vertical = Input.GetAxisRaw("Vertical");

        // Normalising keeps diagonal input at unit length: (1, 1) becomes about (0.707, 0.707).
        inputDirection = new Vector2(horizontal, vertical).normalized;

        if (inputDirection.magnitude > 0)
        {
            Move(inputDirection);
        }
        else
        {
            rb.velocity = Vector2.zero;
        }
    }

    void Move(Vector2 movement)
    {
        // Input is mapped onto the camera's right and up vectors and normalised again, so speed
        // equals moveSpeed whatever the camera's rotation.
        Vector2 moveStep = (mainCamera.transform.right * movement.x + mainCamera.transform.up * movement.y).normalized;
        rb.velocity = moveStep * moveSpeed;
    }

    void UpdateCameraPosition()
    {
        if (mainCamera != null)
        {
            mainCamera.transform.position = new Vector3(transform.position.x, transform.position.y, mainCamera.transform.position.z);
        }
    }

    void PlayCrashSound()
    {
        if (crashSound != null)
        {
            // Volume follows current speed: with moveSpeed 5 and velocity 2.5 the sound plays at
            // 0.5, and it is capped at 1.
            float normalizedMagnitude = Mathf.Clamp(rb.velocity.magnitude / moveSpeed, 0f, 1f);
            audioSource.PlayOneShot(crashSound, normalizedMagnitude);
        }
        else
        {
            Debug.LogError("crashSound is null. Make sure it is assigned in the Inspector.");
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        Debug.Log("1");
        if (other.CompareTag("Wall"))
        {
            Debug.Log("2");
            PlayCrashSound();
        }
        if (other.CompareTag("Key"))
        {
            // Key objects must carry a KeyScript. The key id is recorded and the object destroyed.
            int keyIdMet = other.GetComponent<KeyScript>().keyId;
            OnPickUpKey(keyIdMet);
            Destroy(other.gameObject);
        }
        if (other.CompareTag("Door"))
        {
            currentDoor = other.GetComponent<DoorScript>();
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        // Clears the door only when leaving that same door, so leaving an overlapping door trigger
        // does not erase a newer one.
        if (other.CompareTag("Door") && currentDoor == other.GetComponent<DoorScript>())
        {
            currentDoor = null;
        }
    }

    public void SetSpeed(float newSpeed)
    {
        // Only a change to 0 saves the current speed first. Example: with moveSpeed 5, SetSpeed(0)
        // stores 5 and RestoreSpeed returns to 5. A second SetSpeed(0) before RestoreSpeed would
        // store 0.
        if(newSpeed == 0)
        {
            originalSpeed = moveSpeed;
            rb.velocity = Vector2.zero;
        }
        moveSpeed = newSpeed;
    }

    public void RestoreSpeed()
    {
        moveSpeed = originalSpeed;
    }

    public void SetMovement(bool status)
    {
        canMove = status;
    }

    void OnPickUpKey(int keyId)
    {
        if (!keys.Contains(keyId))
        {
            keys.Add(keyId);
            audioSource.PlayOneShot(keyPickupSound);

            // isInDialogue freezes movement and keyDialogue keeps the camera on the player.
            // Setting the source to false lets Space close the message once it is typed.
            isInDialogue = true;
            keyDialogue = true;
            SetDialogueSource(false);
            dialoguePanel.SetActive(true);
            string nodeDialogue = "You find a key.";
            currentTypingCoroutine = StartCoroutine(TypeSentence(nodeDialogue));
        }
    }

    void CompleteSentence()
    {
        // Stops only the key-message coroutine and shows the stored full sentence.
        StopCoroutine(currentTypingCoroutine);
        dialogueText.text = currentSentence;
        isTyping = false;
    }

    System.Collections.IEnumerator TypeSentence(string sentence)
    {
        currentSentence = sentence;
        dialogueText.text = "";
        isTyping = true;
        foreach (char letter in sentence.ToCharArray())
        {
            dialogueText.text += letter;
            yield return new WaitForSeconds(0.05f);
        }
        isTyping = false;
    }

    void RemoveKey(int keyId)
    {
        keys.Remove(keyId);
    }

    void TryOpenDoor()
    {
        int requiredKeyId = currentDoor.requiredKeyId;
        if (keys.Contains(requiredKeyId))   
        {
            // The door occupies its own cell and the one above; both are cleared from the door
            // tilemap.
            Vector3Int doorCellPosition = doorTilemap.WorldToCell(currentDoor.transform.position);
            Vector3Int offsetCellPosition = doorCellPosition + new Vector3Int(0, 1, 0);

            doorTilemap.SetTile(doorCellPosition, null);
            doorTilemap.SetTile(offsetCellPosition, null);

            // For required key id 10, the wall tiles at the door cell and the two cells above are
            // also cleared.
            if (requiredKeyId == 10)
            {
                Vector3Int offsetCellPosition2 = doorCellPosition + new Vector3Int(0, 2, 0);
                wallTilemap.SetTile(doorCellPosition, null);
                wallTilemap.SetTile(offsetCellPosition, null);
                wallTilemap.SetTile(offsetCellPosition2, null);

            }

            RemoveKey(requiredKeyId);
            audioSource.PlayOneShot(doorOpenSound);

            currentDoor = null; // Reset currentDoor after it's opened

            // Inventory ids use the "key_" plus id form that PickableKey adds.
            string itemId = "key_" + requiredKeyId;

            // Remove the key from inventory
            InventoryManager.Instance.RemoveItem(itemId);
            keys.Remove(requiredKeyId);
        }
        else
        {
            audioSource.PlayOneShot(doorLockedSound);
        }
    }

    public void SetDialogueSource(bool fromNPC)
    {
        isDialogueFromNPC = fromNPC;
    }

    public void ClearTileAction()
    {
        // Clears one fixed cell of the door tilemap. Then, for each reference that is set, it
        // plays the door sound, starts a RedDialogue node and resumes RedMovement from waypoint
        // 19.
        doorTilemap.SetTile(new Vector3Int(1, -24, 0), null);

        if (doorOpenSound != null && audioSource != null)
        {
            audioSource.PlayOneShot(doorOpenSound);
        }

        // Trigger the RedDialogue node ID 7
        if (redDialogue != null)
        {
            redDialogue.TriggerDialogueNode(7);
        }

        if (redMovementScript != null)
        {
            redMovementScript.ContinueMovementFromWaypoint(19);
        }
    }
}
