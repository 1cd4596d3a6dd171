/*
 * A short-lived icon that floats over a world position. It destroys itself 1.5 seconds after
 * Start, and each physics step it projects its position into the captions container and sets the
 * sprite for the chosen Icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class CaptionIcon : MonoBehaviour
{
    public enum Icon
    {
        happy,
        meh,
        unhappy,
        coin
    }

    public Icon icon;
    public Vector3 position;
    
    [SerializeField] public Image iconImage;
    
    [SerializeField] private Sprite iconHappy;
    [SerializeField] private Sprite iconMeh;
    [SerializeField] private Sprite iconUnhappy;
    [SerializeField] private Sprite iconCoin;

    void Start()
    {
        Destroy(gameObject, 1.5f);
    }

    void FixedUpdate()
    {
        Vector3 pos = Game.Instance.mainCamera.WorldToScreenPoint(position);
        RectTransform rect = Game.Instance.captionsContainer.GetComponent<RectTransform>();

        pos.z = 0;

        // The screen point is flattened to z 0 and converted through the UI camera. If the
        // conversion fails, raw screen coordinates are used.
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, pos, Game.Instance.UICamera, out Vector2 localPoint))
        {
            pos = localPoint;
        }

        gameObject.transform.localPosition = pos;

        // The sprite is reassigned every step, so changing icon after spawning takes effect on the
        // next physics step.
        switch(icon)
        {
            case Icon.happy:
                iconImage.sprite = iconHappy;
                break;
            case Icon.meh:
                iconImage.sprite = iconMeh;
                break;
            case Icon.unhappy:
                iconImage.sprite = iconUnhappy;
                break;
            case Icon.coin:
                iconImage.sprite = iconCoin;
                break;
            default: break;
        }
    }
}
