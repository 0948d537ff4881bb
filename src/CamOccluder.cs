/*
 * Hides registered mesh renderers that lie outside the ground area the camera sees. Every
 * checkInterval seconds, Update casts the four viewport-corner rays down to the y = 0 plane and
 * builds a tall box around the hit points. It scales that box and enables each renderer only if
 * the renderer's bounds meet it. Renderers join and leave the shared static list through
 * AddOccludee and RemoveOccludee.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CamOccluder : MonoBehaviour
{
    public static CamOccluder instance;

    void OnEnable()
    {
        // The first enabled instance is kept, and later ones do not replace it.
        if (instance == null)
        {
            instance = this;
        }
    }

    void OnDisable()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    Camera cam;
    public float checkInterval = 0.5f;
    float nextCheckTime = 0;
    public Vector3 cameraBoundsScale = Vector3.one;
    public static List<MeshRenderer> meshRenderers = new List<MeshRenderer>();

    void Start()
    {
        cam = GetComponent<Camera>();
    }

    private void Update()
    {
        if (Time.time > nextCheckTime)
        {
            nextCheckTime = Time.time + checkInterval;

            Ray[] rays = new Ray[] {
                cam.ViewportPointToRay(new Vector3(0, 0, 0)),
                cam.ViewportPointToRay(new Vector3(1,0)),
                cam.ViewportPointToRay(new Vector3(0,1)),
                cam.ViewportPointToRay(new Vector3(1,1)),
            };

            Vector3[] points = new Vector3[4];
            for (int i = 0; i < points.Length; i++)
            {
                // Finds where the corner ray meets y = 0: with origin.y 10 and direction.y -0.5
                // the factor is -20, giving origin + 20 * direction, whose y is 0.
                points[i] = rays[i].origin - rays[i].direction * (rays[i].origin.y / rays[i].direction.y);
            }

            Vector3 min = points[0];
            Vector3 max = points[0];
            for (int i = 1; i < points.Length; ++i)
            {
                min = Vector3.Min(min, points[i]);
                max = Vector3.Max(max, points[i]);
            }
            // Widening y to ±1000 makes only x and z decide visibility.
            min.y = -1000;
            max.y = 1000;

            Bounds b = new Bounds();
            // SetMinMax replaces both centre and extents, so the scale is applied after it, about
            // the box's centre.
            b.SetMinMax(min, max);
            // A cameraBoundsScale above 1 adds a margin around the visible area, so renderers just
            // off screen stay enabled.
            b.extents = Vector3.Scale(b.extents, cameraBoundsScale);
            for (int i = 0; i < meshRenderers.Count; ++i)
            {
                MeshRenderer r = meshRenderers[i];
                if (r != null)
                {
                    r.enabled = r.bounds.Intersects(b);
                }
            }
        }
    }

    public static void AddOccludee(MeshRenderer mr)
    {
        meshRenderers.Add(mr);
    }

    public static void RemoveOccludee(MeshRenderer mr)
    {
        int i = meshRenderers.IndexOf(mr);
        if (i >= 0)
        {
            if (i != meshRenderers.Count - 1)
            {
                // Moves the last entry into the gap so RemoveAt only drops the tail. This avoids
                // shifting the list but does not keep its order.
                meshRenderers[i] = meshRenderers[meshRenderers.Count - 1];
            }
            meshRenderers.RemoveAt(i);
        }
    }
}
