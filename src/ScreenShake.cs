/*
 * Shakes a camera by placing it at a random local offset inside a sphere of radius shake, which
 * decays each frame. Below shakeThreshold, shake is zeroed and the camera returns to its local
 * origin. AddScreenShake stacks amounts, while SetMinScreenShake only raises the current value.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class ScreenShake : MonoBehaviour
{
    public float shake;
    public float shakeDecayLerpRate = 10f;
    public float shakeThreshold = 0.01f;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (shake >= shakeThreshold)
        {
            Vector3 v = Random.insideUnitSphere * shake;

            transform.localPosition = v;
            shake = Mathf.Lerp(shake, 0f, shakeDecayLerpRate * Time.deltaTime);
        }
        else
        {
            shake = 0f;
            transform.localPosition = Vector3.zero;
        }
    }

    public void AddScreenShake(float amount)
    {
        shake += amount;
    }

    public void SetMinScreenShake(float amount)
    {
        shake = Mathf.Max(shake, amount);
    }
}
