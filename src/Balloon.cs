/*
 * Inflates a balloon as a bear works on it. Update turns the base class's interactionDuration into
 * an inflation fraction from 0 to 1. RefreshInflation maps that fraction onto the blend shape,
 * scale, collider size and alpha. A fully inflated balloon turns off gravity and drifts up toward
 * a height near 9.
 */
using UnityEngine;

public class Balloon : Interactable
{
    public SkinnedMeshRenderer skinnedMeshRenderer;
    [Range(0,1)]
    public float inflation;
    /// <summary>
    /// Starts outside the 0 to 1 inflation range, so it cannot equal any inflation value until
    /// RefreshInflation records one.
    /// </summary>
    float oldInflation = -1f;
    public Rigidbody rb;
    public CapsuleCollider capsule;
    float randomHeightOffset;
    MaterialPropertyBlock materialPropertyBlock;
    public Gradient balloonColors;
    public Color color;

    void RefreshInflation()
    {
        // Blend shape weight falls from 75 at inflation 0 to 0 at inflation 1, and scale grows
        // from 2 to 4; inflation 0.5 gives a weight of 37.5 and a scale of 3.
        skinnedMeshRenderer.SetBlendShapeWeight(0, Mathf.Lerp(75, 0f, inflation));
        oldInflation = inflation;
        transform.localScale = Vector3.Lerp(Vector3.one * 2f, Vector3.one * 4f, inflation );

        // Balloons start at a radius of 0.1 and a height of 0.3, expanding to 0.2 and 0.6
        capsule.radius = Mathf.Lerp(0.1f, 0.2f, inflation);
        capsule.height = Mathf.Lerp(0.3f, 0.6f, inflation);

        // Balloons begin fully opaque, then become slightly translucent as they inflate
        color.a = Mathf.Lerp(1f, 0.75f, inflation);

        materialPropertyBlock.SetColor("_Color", color);
        skinnedMeshRenderer.SetPropertyBlock(materialPropertyBlock);
    }
    public override void Start()
    {
        base.Start();
        materialPropertyBlock = new MaterialPropertyBlock();
        color.a = 1f;
        materialPropertyBlock.SetColor("_Color", color);
        skinnedMeshRenderer.SetPropertyBlock(materialPropertyBlock);
        // Each floating balloon settles between heights 8.5 and 9.5 instead of all at exactly 9.
        randomHeightOffset = Random.Range(-0.5f, 0.5f);
        RefreshInflation();
    }

    // Update is called once per frame
    public override void Update()
    {
        base.Update();
        // InverseLerp clamps, so inflation holds at 1 once interactionDuration reaches
        // maxInteractionDuration; 3 of 6 seconds gives 0.5.
        inflation = Mathf.InverseLerp(0, maxInteractionDuration, interactionDuration);
        if (oldInflation != inflation)
        {
            RefreshInflation();
        }

        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.identity, inflation * Time.deltaTime * 0.5f);
        // Only a fully inflated balloon floats, and this class never turns gravity back on
        // afterwards.
        if (inflation >= 1f)
        {
            Vector3 pos = transform.position;
            pos.y = Mathf.Lerp(pos.y, 9+randomHeightOffset, Time.deltaTime * 0.5f * inflation);
            transform.position = pos;
            rb.useGravity = false;
        }
    }
}
