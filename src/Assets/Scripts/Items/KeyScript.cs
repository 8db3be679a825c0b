/*
 * Holds the integer key id of a key object and has no behaviour of its own.
 */
using UnityEngine;

public class KeyScript : MonoBehaviour
{
    public int keyId;
}
