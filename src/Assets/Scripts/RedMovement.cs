/*
 * Moves this object along a chain of waypoints with DOTween, running one linear tween per segment
 * and starting the next move from each tween's completion. StartMovement begins or resumes at
 * currentWaypointIndex, and isMoving stops a second tween from starting while one runs. At
 * waypoints 19 and 21 the chain stops, so ContinueMovementFromWaypoint is needed to go on.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class RedMovement : MonoBehaviour
{
    public Transform[] waypoints;
    public float moveSpeed = 5f;
    public float[] segmentSpeeds; // Array of speeds for each segment
    private int currentWaypointIndex = 0;
    private bool isMoving = false;
    public BackgroundDialogue backgroundDialogue;
    public RedDialogue redDialogue;

    void Start()
    {
        // Snaps to the first waypoint so the first tween starts from waypoints[0].
        transform.position = waypoints[0].position;
    }

    public void StartMovement()
    {
        if (!isMoving && waypoints.Length > 0 && currentWaypointIndex < waypoints.Length)
        {
            MoveToNextWaypoint(currentWaypointIndex);
        }
    }

    private void MoveToNextWaypoint(int index)
    {
        if (index < waypoints.Length - 1)
        {
            float distance = Vector2.Distance(waypoints[index].position, waypoints[index + 1].position);
            // Segment i runs from waypoint i to i+1, and moveSpeed is used when segmentSpeeds has
            // no entry for it. For example, 10 units at speed 5 gives a 2 second tween.
            float segmentSpeed = segmentSpeeds.Length > index ? segmentSpeeds[index] : moveSpeed;

            transform.DOMove(waypoints[index + 1].position, distance / segmentSpeed)
                .SetEase(Ease.Linear)
                .OnComplete(() => OnMoveComplete(index + 1));

            // The index moves forward when the tween starts, so a later StartMovement resumes
            // toward the waypoint being approached.
            currentWaypointIndex = index + 1;
            isMoving = true;
        }
        else
        {
            OnMoveComplete(index);
        }
    }

    private void OnMoveComplete(int index)
    {
        isMoving = false;
        Debug.Log("Light reached waypoint " + index + "!");

        // Neither this branch nor the next one calls MoveToNextWaypoint, so movement halts here.
        if (index == 19)
        {
            Collider2D collider = GetComponent<Collider2D>();
            collider.enabled = true;
        }
        else if (index == 21)
        {
            if (backgroundDialogue != null)
            {
                backgroundDialogue.TriggerDialogueNode(1);
            }
            if (redDialogue != null)
            {
                StartCoroutine(TriggerRedDialogueAfterDelay(1.5f));
            }
        }
        else if (index < waypoints.Length - 1)
        {
            MoveToNextWaypoint(index);
        }
    }

    private IEnumerator TriggerRedDialogueAfterDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        redDialogue.TriggerDialogueNode(8);
    }

    public void ContinueMovementFromWaypoint(int waypointIndex)
    {
        if (waypointIndex >= 0 && waypointIndex < waypoints.Length)
        {
            currentWaypointIndex = waypointIndex;
            isMoving = false;
            StartMovement();
        }
    }
}
