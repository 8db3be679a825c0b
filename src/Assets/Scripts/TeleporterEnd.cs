/*
 * Marks a teleport destination, which a start teleporter with an equal teleporterId uses.
 */
using UnityEngine;

public class TeleporterEnd : MonoBehaviour
{
    public int teleporterId;
}
