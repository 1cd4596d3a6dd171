/*
 * Shows a text message with an optional icon. It destroys itself after duration seconds when that
 * is positive; with zero or a negative duration it stays until Remove is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class Message : MonoBehaviour
{
    public string text;
    public float duration = 3;
    public Sprite icon;

    [SerializeField]
    public Image image;
    [SerializeField]
    public Image imageFrame;
    [SerializeField]
    private Text textfield;

    // Start is called before the first frame update
    void Start()
    {
        if (duration > 0)
        {
            Destroy(gameObject, duration);
        }

        textfield.text = text;

        // Without an icon, the image keeps whatever sprite it already has.
        if (icon != null)
        {
            image.sprite = icon;
        }
    }

    public void Remove()
    {
        Destroy(gameObject);
    }
}
