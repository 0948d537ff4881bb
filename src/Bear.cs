/*
 * Moves a character on a NavMesh and runs its interactions. Callers send it to a point with
 * WalkToPoint or give it an Interactable with QueueInteraction. Update then steers toward
 * targetPosition and starts the queued interaction once it is in reach. It keeps facing the
 * interaction while it runs and drops it when the Interactable stops reporting interacting.
 * OnAnimatorIK blends the head and hands toward the current interaction, and Speak shows text in a
 * screen-space bubble kept above the bear.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

[RequireComponent(typeof(NavMeshAgent))]
public class Bear : MonoBehaviour
{
    public NavMeshAgent nav;
    public Vector3 targetPosition;
    public bool hasTarget;

    public float interactableDistance = 1.6f;
    public Interactable queuedInteractable;
    public Interactable interactingWith;
    public Animator anim;

    public Vector3 speechBubbleOffset = new Vector3(0, 3, 0);
    public float lookAtWeight = 0f;
    public Text speechBubble;
    Coroutine faceCoroutine;

    private void Awake()
    {
        if (nav == null)
            nav = GetComponent<NavMeshAgent>();
    }
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        //set destination
        if (hasTarget)
        {
            // Adds each involved interactable's range to interactableDistance; 1.6 plus a queued
            // range of 2 stops the agent within 3.6 units of the target.
            float stopDistance = interactableDistance + (queuedInteractable != null ? queuedInteractable.interactionRange : 0) + (interactingWith != null ? interactingWith.interactionRange : 0);
            // The agent halts inside stopDistance, but SetDestination still runs every frame, so
            // the path keeps following a target that moves.
            nav.isStopped = Vector3.Distance(targetPosition, transform.position) < stopDistance;
            nav.SetDestination(targetPosition);
        }
        else
        {
            nav.isStopped = true;
            hasTarget = false;
        }

        if (queuedInteractable)
        {
            Vector3 pos = queuedInteractable.transform.position;
            // The queued object's position is read again each frame and flattened to the bear's
            // own height, so a moving object is still followed.
            targetPosition = pos;      
            targetPosition.y = transform.position.y;

			hasTarget = true;

            Vector3 dir = pos - transform.position;
            dir.y = 0;
            float mag = dir.magnitude;
            // The reach test uses horizontal distance only. The queue is cleared before
            // StartInteraction, so the hand-over happens once.
            if (mag <= (interactableDistance + queuedInteractable.interactionRange))
            {
                interactingWith = queuedInteractable;
                queuedInteractable = null;
                interactingWith.StartInteraction();
                Debug.Log(name + " starting interaction with "+interactingWith.name);
            }
        }

        if (interactingWith != null)
        {
            // The Interactable clears interacting itself when it ends or finishes, and this is how
            // the bear notices that the task is over.
            if (!interactingWith.interacting)
            {
                interactingWith = null;
                hasTarget = false;
            }
            else
            {
				Vector3 face = interactingWith.transform.position;
				face.y = transform.position.y;

				Quaternion faceRot = Quaternion.LookRotation((face - transform.position).normalized);
                // Eases toward facing the interaction at a rate of 5 per second, not instantly.
                transform.rotation = Quaternion.Slerp(transform.rotation, faceRot, 5f * Time.deltaTime);

				targetPosition = face;
				hasTarget = true;
			}
		}

        if (speechBubble != null && speechBubble.gameObject.activeSelf)
        {
            RefreshSpeechBubblePosition();
        }
    }

    public void WalkToWaypoint(Transform wp)
    {
        WalkToPoint(wp.position);
    }

    public void WalkToPoint(Vector3 position)
    {
        // Ends any running interaction and stops coroutines first, so a walk order always abandons
        // the current task.
        CancelInteraction();

        targetPosition = position;
        hasTarget = true;
        nav.SetDestination(position);
    }

    public void CancelInteraction()
    {
        // Also stops a running FaceCoroutine.
        StopAllCoroutines();
        if (queuedInteractable != null)
        {
            queuedInteractable = null;
        }

        if (interactingWith != null)
        {
            interactingWith.EndInteraction();
            interactingWith = null;
        }

        hasTarget = false;
    }

    public void QueueInteraction(Interactable interactable)
    {
        CancelInteraction();

        queuedInteractable = interactable;
        targetPosition = interactable.transform.position;
        // Update replaces this target on the next frame with the object's position at the bear's
        // height.
        targetPosition.y = 0;

		hasTarget = true;
		nav.SetDestination(targetPosition);
	}

    private void OnAnimatorIK(int layerIndex)
    {
        if (interactingWith != null)
        {
            Vector3 pos = interactingWith.transform.position;
            // Look weight rises toward 1 while interacting and falls at half that rate otherwise.
            // The head look uses half of the weight and the body a quarter.
            lookAtWeight = Mathf.Lerp(lookAtWeight, 1f, Time.deltaTime * 1f);
            anim.SetLookAtPosition(pos);
            anim.SetIKPosition(AvatarIKGoal.LeftHand, pos);
            anim.SetIKPosition(AvatarIKGoal.RightHand, pos);
        }
        else
        {
            lookAtWeight = Mathf.Lerp(lookAtWeight, 0f, Time.deltaTime * 0.5f);
        }

        anim.SetLookAtWeight(lookAtWeight * 0.5f, lookAtWeight * 0.25f);
		anim.SetIKPositionWeight(AvatarIKGoal.LeftHand, lookAtWeight);
		anim.SetIKPositionWeight(AvatarIKGoal.RightHand, lookAtWeight);
    }

    public void RefreshSpeechBubblePosition()
    {
        if (speechBubble == null)
            return;

        Vector3 head = transform.position + speechBubbleOffset;
        // Converts the point above the head into screen pixels each time it is called. Update
        // calls this while the bubble is active, so the bubble tracks the bear as the camera
        // moves.
        Vector3 screenPos = Camera.main.WorldToScreenPoint(head);
        speechBubble.rectTransform.position = screenPos;
    }

    public void Speak(string text)
    {
        if (speechBubble == null)
            return;

        // A "|" in the text becomes a line break in the bubble.
        text = text.Replace("|", "\n");
        speechBubble.gameObject.SetActive(true);
        speechBubble.text = text;
        RefreshSpeechBubblePosition();
    }

    public void FaceTarget(Transform face)
    {
        Vector3 pos = face.position;
        pos.y = transform.position.y;
        // Stopping earlier coroutines means only one turn runs at a time.
        StopAllCoroutines();
        faceCoroutine = StartCoroutine(FaceCoroutine(pos));
    }

    IEnumerator FaceCoroutine(Vector3 pos)
    {
        // Turns for one second at a Slerp rate of 2 per second, so the bear may stop short of
        // facing the point exactly.
        float endTime = Time.time + 1f;
        while (Time.time < endTime)
        {
            Quaternion targetRot = Quaternion.LookRotation((pos - transform.position).normalized);
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRot, Time.deltaTime * 2);
            // Yielding 0 waits one frame before the next turning step.
            yield return 0;
        }
    }
}
