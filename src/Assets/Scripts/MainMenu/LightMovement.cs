using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Moves the light one waypoint segment per tween. A new segment starts only when the player is in
/// the trigger and the previous tween has finished.
/// </summary>
public class LightMovement : MonoBehaviour
{
    public Transform[] waypoints;
    public float moveSpeed = 5f;
    public float[] segmentSpeeds;
    private int currentWaypointIndex = 0;
    private bool isMoving = false;

    /// <summary>
    /// waypoints must hold at least one entry, and this object needs a BoxCollider2D.
    /// </summary>
    void Start()
    {
        // Set the initial position of the light to the first waypoint
        transform.position = waypoints[0].position;

        // Ensure the BoxCollider2D is set as a trigger
        GetComponent<BoxCollider2D>().isTrigger = true;
    }

    void OnTriggerStay2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            // If the player is still on the trigger zone and the light is not moving, start moving the light
            if (!isMoving)
            {
                MoveToNextWaypoint(currentWaypointIndex);
            }
        }
    }

    public void StartMovement()
    {
        if (!isMoving && waypoints.Length > 0)
        {
            MoveToNextWaypoint(currentWaypointIndex);
        }
    }

    private void MoveToNextWaypoint(int index)
    {
        if (index < waypoints.Length - 1)
        {
            // Calculate the distance between the current and next waypoint
            float distance = Vector2.Distance(waypoints[index].position, waypoints[index + 1].position);

            // Calculate the duration of the movement based on the distance and segment speed
            float segmentSpeed = segmentSpeeds.Length > index ? segmentSpeeds[index] : moveSpeed;

            // segmentSpeeds[i] sets the speed of segment i to i+1, and missing entries fall back
            // to moveSpeed. Example: distance 10 at speed 5 gives a 2 s tween. A speed of 0 makes
            // the duration infinite.
            transform.DOMove(waypoints[index + 1].position, distance / segmentSpeed).SetEase(Ease.Linear).OnComplete(() =>
            {
                OnMoveComplete(index + 1);
            });

            // The index advances when the tween starts, and isMoving blocks new calls until
            // OnComplete.
            currentWaypointIndex = index + 1;
            isMoving = true;
        }
        else
        {
            // At the last waypoint only isMoving resets, so the light stays where it is.
            OnMoveComplete(index);
        }
    }

    private void OnMoveComplete(int index)
    {
        isMoving = false;
        Debug.Log("Light reached waypoint " + index + "!");

        // If the player is no longer on the trigger, the light will stop moving
    }
}
