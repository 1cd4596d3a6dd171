/*
 * A caption anchored to the world. Each physics step it projects its world position into the
 * captions container and writes the text and hint, hiding the hint panel when the hint is empty.
 * When choices are set, move input steps choiceIndex at most once per 0.2 seconds, and DrawChoices
 * rebuilds the text with the selected line enlarged and green. A positive duration destroys the
 * caption automatically.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using static Interactable;
using static GameState;

public class Caption : MonoBehaviour
{
    public string text;
    public string hint;
    public Image background;
    public Vector3 position;
    public float duration;

    public Text textfield;
    public Text hintfield;

    public List<string> choices;
    public AudioSource audioSource;
    public int choiceIndex;

    float counter = 0;

    void Awake()
    {
        // Each caption gets a random pitch between 0.8 and 1.2.
        audioSource.pitch = Random.Range(0.8f, 1.2f);
    }

    void Start()
    {
        if(duration > 0f)
        {
            Destroy(gameObject, duration);
        }
    }

    void Update()
    {
        if (choices.Count == 0)
        {
            return;
        }

        var moveVector = Game.Instance.GetMoveVector();

        if (moveVector != Vector2.zero)
        {
            if (counter > 0.2f)
            {
                // Right or up moves the selection toward the first choice, and left or down toward
                // the last. It is clamped at both ends, so with 3 choices the index stays between
                // 0 and 2.
                if(moveVector.x > 0 || moveVector.y > 0)
                {
                    counter = 0f;
                    choiceIndex = Mathf.Max(choiceIndex - 1, 0);
                    DrawChoices(choices);
                } 
                else
                {
                    if (moveVector.x < 0 || moveVector.y < 0)
                    {
                        counter = 0f;
                        choiceIndex = Mathf.Min(choiceIndex + 1, choices.Count - 1);
                        DrawChoices(choices);
                    }
                }
            }
        }

        // The counter keeps growing while there is no input, so the first press after a pause
        // responds at once.
        counter += Time.deltaTime * Time.timeScale;
    }

    void FixedUpdate()
    {
        Vector3 pos = Game.Instance.mainCamera.WorldToScreenPoint(position);

        RectTransform rect = Game.Instance.captionsContainer.GetComponent<RectTransform>();
        pos.z = 0;

        // If the conversion fails, the raw screen position with z set to 0 is used.
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, pos, Game.Instance.UICamera, out Vector2 localPoint))
        {
            pos = localPoint;
        }

        hintfield.transform.parent.gameObject.SetActive(!string.IsNullOrEmpty(hint));
        gameObject.transform.localPosition = pos;
        hintfield.text = hint;
        textfield.text = text;

    }

    public void DrawChoices(List<string> ch)
    {
        // The list is stored even when empty, which makes Update ignore input; the text is then
        // left unchanged.
        choices = ch;

        List<string> list = new List<string>();

        if (choices.Count == 0)
        {
            return;
        }


        // For example, choices ["Yes", "No"] with index 1 give "- Yes" and then "- No" wrapped in
        // size 26 green tags, joined by a newline.
        for (int i = 0; i < choices.Count; i++)
        {
            string choice = "";

            if (i == choiceIndex)
            {
                choice += "<size=26><color=green>";
            }

            choice += "- ";
            choice += choices[i];

            if (i == choiceIndex)
            {
                choice += "</color></size>";
            }

            list.Add(choice);
        }

        text = string.Join("\n", list);
    }

    public void Remove()
    {
        Destroy(gameObject);
    }
}
