/*
 * Holds the integer key id that a door requires and has no behaviour of its own.
 */
using UnityEngine;

public class DoorScript : MonoBehaviour
{
    public int requiredKeyId;
}
