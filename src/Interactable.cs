/*
 * Base for objects a bear can work on. While interacting is true, Update adds frame time to
 * interactionDuration and calls InteractionFinished once it reaches maxInteractionDuration.
 * InteractionFinished ends the interaction, marks it completed and refreshes the level's to-do
 * list. EndInteraction keeps interactionDuration, so a resumed interaction continues from where it
 * stopped.
 */
using UnityEngine;

public abstract class Interactable : MonoBehaviour
{
    public string interactionTitle;
    public string actionDescriptor;
    public float maxInteractionDuration = 6f;
    public float interactionDuration;
    public float interactionRange = 2f;
    public bool interacting;
    public bool completed;

    [ContextMenu("Start Interaction")]
    public virtual void StartInteraction()
    {
        interacting = true;
        Debug.Log("Start Interaction: " + name);
    }

    [ContextMenu("End Interaction")]
    public virtual void EndInteraction()
    {
        interacting = false;
    }

    public virtual void InteractionFinished()
    {
        EndInteraction();
        // Layer 0 has no case in LevelController's pointer switch, so a finished object no longer
        // reacts to hover or clicks.
        this.gameObject.layer = 0;
        completed = true;
        LevelController.instance.UpdateToDoListText();
    }

    public virtual void Start()
    {
    }

    // Update is called once per frame
    public virtual void Update()
    {
        if (interacting)
        {
            interactionDuration += Time.deltaTime;
            if (interactionDuration >= maxInteractionDuration)
            {
                InteractionFinished();
            }
        }
    }
}
