/*
 * Plays a particle effect only while the cake is being worked on, and shows the candles once the
 * interaction completes. The emission module is cached in Start and toggled by the interaction
 * start and end overrides.
 */
using UnityEngine;

public class CakeFrosting : Interactable
{
    public ParticleSystem ps;
    public ParticleSystem.EmissionModule emission;
    public GameObject candles;
    // Start is called before the first frame update
    public override void Start()
    {
        base.Start();
        // EmissionModule is a Unity struct accessor, so changing enabled on this copy still drives
        // ps.
        emission = ps.emission;
        emission.enabled = false;
    }

    // Update is called once per frame
    public override void Update()
    {
        base.Update();
    }

    public override void StartInteraction()
    {
        base.StartInteraction();
        emission.enabled = true;
    }

    public override void EndInteraction()
    {
        base.EndInteraction();
        emission.enabled = false;
    }

    public override void InteractionFinished()
    {
        base.InteractionFinished();
        candles.SetActive(true);
    }
}
