/*
 * Links a WebSocket server to game actions. On Start it connects, and the socket's OnMessage
 * handler parses each JSON message and adds it to a locked queue. Update empties that queue on the
 * main thread and dispatches by type to gravity changes, tile clearing or dialogue. OnDestroy
 * closes the socket.
 */
using UnityEngine;
using WebSocketSharp;
using System.Collections;
using System.Collections.Generic;

public class WebsocketUnityController : MonoBehaviour
{
    private WebSocket ws;
    public string serverUrl = "wss://websocket-relay.example";
    public GameObject targetGameObject;
    public PlayerController playerController;
    public RedDialogue redDialogue;
    private Queue<WebsocketMessage> messageQueue = new Queue<WebsocketMessage>();

    void Start()
    {
        // The second argument is the requested subprotocol.
        ws = new WebSocket(serverUrl, "unity");

        ws.OnOpen += (sender, e) => Debug.Log("WebSocket connected!");
        ws.OnMessage += (sender, e) =>
        {
            Debug.Log("Raw message from server: " + e.Data);
            try
            {
                // JsonUtility fills only the fields whose names match, and missing keys keep their
                // defaults. For example, {"type":"changeGravity"} gives gravity 0, which sets
                // gravityScale to 0.
                WebsocketMessage message = JsonUtility.FromJson<WebsocketMessage>(e.Data);
                if (message == null)
                {
                    Debug.LogError("Failed to parse JSON");
                    return;
                }
                // The lock is needed because this handler runs on the socket's own thread while
                // Update dequeues on the main thread. Unity calls are kept out of this handler and
                // run only in Update.
                lock (messageQueue)
                {
                    messageQueue.Enqueue(message);
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogError("JSON parsing error: " + ex.Message);
            }
        };

        ws.Connect();
    }

    void Update()
    {
        while (messageQueue.Count > 0)
        {
            WebsocketMessage message;
            lock (messageQueue)
            {
                message = messageQueue.Dequeue();
                if (message == null)
                {
                    Debug.LogError("Dequeued a null message");
                    continue;
                }
            }

            // Each message has its own try, so a failing action is logged and the rest of the
            // queue is still processed.
            try
            {
                // Type matching is exact and case-sensitive, and an unknown type only logs a
                // warning.
                switch (message.type)
                {
                    case "changeGravity":
                        Debug.Log($"Processing changeGravity message with gravity value: {message.gravity}");
                        ChangeGravity(message.gravity);
                        break;
                    case "clearTileAction":
                        Debug.Log("Processing clearTileAction message");
                        playerController.ClearTileAction();
                        break;
                    case "triggerDialogue":
                        Debug.Log($"Processing triggerDialogue message for NodeID: {message.nodeID}");
                        TriggerDialogue(message.nodeID);
                        break;
                    default:
                        Debug.LogWarning("Received unknown message type: " + message.type);
                        break;
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogError($"Error processing message: {ex}");
            }
        }
    }

    void ChangeGravity(float gravityValue)
    {
        if (targetGameObject == null)
        {
            Debug.LogError("Target GameObject is not set in the inspector");
            return;
        }

        Rigidbody2D rb = targetGameObject.GetComponent<Rigidbody2D>();
        if (rb == null)
        {
            Debug.LogError("No Rigidbody2D component found on " + targetGameObject.name);
            return;
        }

        Debug.Log($"Setting gravityScale of {targetGameObject.name} to {gravityValue}");
        // gravityScale multiplies the global gravity for this body, so 0 makes it float and a
        // negative value makes it fall upward.
        rb.gravityScale = gravityValue;
    }

    void TriggerDialogue(int nodeID)
    {
        if (redDialogue != null)
        {
            redDialogue.TriggerDialogueNode(nodeID);
        }
        else
        {
            Debug.LogError("RedDialogue script reference is not set.");
        }
    }

    void OnDestroy()
    {
        if (ws != null)
        {
            ws.Close();
        }
    }
}

/// <summary>
/// Serializable lets JsonUtility map JSON keys onto these public fields by name.
/// </summary>
[System.Serializable]
public class WebsocketMessage
{
    public string type;
    public string objectName;
    public float gravity;
    public int nodeID;
}
