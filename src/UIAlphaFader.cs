using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// While enabled, fades the alpha of its Text to 0 over fadeDuration seconds.
/// </summary>
public class UIAlphaFader : MonoBehaviour
{
    public Text text;
    public float fadeDuration = 1f;

    private void Awake()
    {
        if (text == null)
            text = GetComponent<Text>();
    }

    // Update is called once per frame
    void Update()
    {
        Color color = text.color;
        color.a = Mathf.Max(0f, color.a - Time.deltaTime / fadeDuration);
        text.color = color;
    }
}
