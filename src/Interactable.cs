/*
 * Lets a scene object take part in player interaction and dialogue. Trigger contact with an object
 * named "InteractionCollider" adds it to the player's candidate list or removes it, and only the
 * first entry shows a prompt caption. InteractionStart claims the player's interactor slot and
 * waits until InteractionEnd or InteractionDismiss clears the interacting flag. Each stage is
 * broadcast with SendMessage so other components on the same GameObject can react. DialogueStart
 * runs the DialogueSystem one line per Interaction call, and DialogueEnd turns the dialogue's
 * "end" variable into the next starting block. Start must run, or InitDialogueSystem be called,
 * before captions or dialogue are used.
 */
using Cysharp.Threading.Tasks;
using Garleria;
using System;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Playables;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class Interactable : MonoBehaviour
{
    /// <summary>
    /// When false, InteractionEnter still broadcasts OnInteractionEnter but adds nothing to the
    /// candidates; SendMessage runs receivers before the check, so a receiver can change this flag
    /// for the same call.
    /// </summary>
    public bool interactable = true;
    public TextAsset dialogue;
    /// <summary>
    /// Block whose first line becomes the prompt caption; null or empty means no caption is shown.
    /// </summary>
    public string captionBlock = "default";
    /// <summary>
    /// Applied to the camera follow while interacting; InteractionEnd resets it to 1, but
    /// InteractionDismiss leaves it unchanged.
    /// </summary>
    public float cameraOffsetFactor = 0.75f;
    /// <summary>
    /// Optional caption anchor; when null, GetCaptionPosition falls back to the object's position
    /// raised by its collider height.
    /// </summary>
    public Transform captionPosition;

    [HideInInspector]
    public DialogueSystem dialogueSystem;

    [HideInInspector]
    public Caption captionBox;

    [HideInInspector]
    public Caption dialogueBox;

    /// <summary>
    /// Polled by InteractionStart's await and cleared by InteractionEnd or InteractionDismiss.
    /// </summary>
    private bool interacting;
    /// <summary>
    /// Set only by InteractionDismiss; it makes the pending InteractionStart and DialogueStart
    /// awaits throw instead of returning.
    /// </summary>
    private bool dismissed;
    /// <summary>
    /// True from DialogueStart until DialogueEnd; while true, Interaction calls advance the
    /// dialogue.
    /// </summary>
    private bool talking;
    private bool choicePending;
    /// <summary>
    /// Starting block of the conversation; DialogueStart sets it, and DialogueEnd overwrites it
    /// with a non-null "end" variable.
    /// </summary>
    private string block;

    void Start()
    {
        // Throwing here means InitDialogueSystem never runs, so dialogueSystem stays null.
        if (dialogue == null)
        {
            throw new System.Exception("No dialogue file specified for " + gameObject.name);
        }

        InitDialogueSystem();
    }

    public void InitDialogueSystem()
    {
        dialogueSystem = new DialogueSystem(dialogue.text);
    }

    public bool IsDialogueInitialized()
    {
        return dialogueSystem != null;
    }

    /// <summary>
    /// The name must match exactly; OnTriggerExit uses the same test, so every counted enter has a
    /// matching exit.
    /// </summary>
    void OnTriggerEnter(Collider collider)
    {
        // Activate the interactable only if enter trigger
        if (collider.gameObject.name == "InteractionCollider")
        {
            InteractionEnter();
        }
    }

    void OnTriggerExit(Collider collider)
    {
        if (collider.gameObject.name == "InteractionCollider")
        {
            InteractionExit();
        }
    }

    public void InteractionEnter()
    {
        // Sent before the interactable check, so a receiver that toggles interactable affects this
        // same call.
        SendMessage("OnInteractionEnter", this, SendMessageOptions.DontRequireReceiver);

        if (!interactable)
        {
            return;
        }

        Player player = Game.Instance.player;

        // While the player is already interacting, newly entered objects neither join the
        // candidates nor show captions.
        if (player.interactor != null)
        {
            return;
        }

        // Add interactable to candidates if on top
        if (!player.interactableCandidates.Contains(this))
        {
            // The newest candidate goes to index 0, the entry whose caption is shown; for example,
            // [A] becomes [B, A] when B enters, and A's caption is hidden.
            player.interactableCandidates.Insert(0, this);

            // Hide captions from previous candidates
            foreach (Interactable candidate in player.interactableCandidates)
            {
                candidate.HideCaption();
            }

            ShowCaption();
        }
    }

    public void InteractionExit()
    {
        Player player = Game.Instance.player;

        HideCaption();

        player.interactableCandidates.Remove(this);

        // Leaving a neighbour while a different object is the interactor sends no
        // OnInteractionExit.
        if (player.interactor == this || player.interactor == null)
        {
            SendMessage("OnInteractionExit", this, SendMessageOptions.DontRequireReceiver);
        }

        // Show caption of other candidate
        if (player.interactableCandidates.Count > 0)
        {
            player.interactableCandidates[0].ShowCaption();
        }
    }

    /// <summary>
    /// Returns this once InteractionEnd finishes the interaction and throws "Interaction dismissed"
    /// after InteractionDismiss, so callers must handle that exception.
    /// </summary>
    public async UniTask<Interactable> InteractionStart()
    {
        Player player = Game.Instance.player;

        // Taking itself out of the candidates means InteractionEnd later promotes a neighbour's
        // caption instead of this one's.
        player.interactableCandidates.Remove(this);
        player.interactor = this;

        // Hide own caption
        HideCaption();

        Game.Instance.cameraFollow.offsetFactor = cameraOffsetFactor;

        // Send interaction event
        SendMessage("OnInteractionStart", this, SendMessageOptions.DontRequireReceiver);

        interacting = true;
        dismissed = false;

        // Resumes on the first check after interacting has been cleared.
        await UniTask.WaitUntil(() => !interacting);

        if (dismissed)
        {
            throw new System.Exception("Interaction dismissed");
        }

        return this;
    }

    /// <summary>
    /// While talking, the next line is shown before OnInteraction is broadcast.
    /// </summary>
    public void Interaction()
    {
        if (talking)
        {
            Dialogue();
        }

        SendMessage("OnInteraction", this, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Frees the interactor slot, closes any open dialogue, restores the camera offset and re-shows
    /// the caption of the first remaining candidate.
    /// </summary>
    public void InteractionEnd()
    {
        Player player = Game.Instance.player;

        player.interactor = null;
        interacting = false;
        dismissed = false;

        if (talking)
        {
            DialogueEnd();
        }

        Game.Instance.cameraFollow.offsetFactor = 1;

        // Show caption of other candidate
        if (player.interactableCandidates.Count > 0)
        {
            player.interactableCandidates[0].ShowCaption();
        }

        SendMessage("OnInteractionEnd", this, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Unlike InteractionEnd, this leaves the camera offset and the candidate captions as they are;
    /// the dismissed flag makes the pending awaits throw.
    /// </summary>
    public void InteractionDismiss()
    {
        Player player = Game.Instance.player;

        player.interactor = null;
        interacting = false;
        dismissed = true;

        if (talking)
        {
            DialogueEnd();
        }

        SendMessage("OnInteractionDismiss", this, SendMessageOptions.DontRequireReceiver);
    }

    public void ShowCaption()
    {
        // Builds a caption only when none is shown and captionBlock has text.
        if (captionBox == null && captionBlock != null && captionBlock.Length > 0)
        {
            string lang = Game.Instance.settings.language.ToString();

            dialogueSystem.SetVariable("jumpKey", Game.Instance.GetKeyName("Jump"));
            dialogueSystem.SetVariable("actionKey", Game.Instance.GetKeyName("Action"));

            dialogueSystem.SetActiveBlock(captionBlock, lang);

            // Talk gets 0 here, while Dialogue passes the choice index plus one; Rewind below runs
            // whether or not a line came back.
            DialogueSystem.Line line = dialogueSystem.Talk(0);
            if (line != null)
            {
                captionBox = Game.Instance.CreateCaption(line.sentence, GetCaptionPosition(), 7);
            }

            dialogueSystem.Rewind();
        }
    }

    public void HideCaption()
    {
        if (captionBox != null)
        {
            captionBox.Remove();
            captionBox = null;
        }
    }

    /// <summary>
    /// Example: with no captionPosition, an object at (0,0,0) with a collider 2 units tall gives
    /// (0,2,0); without a collider it gives the object's own position.
    /// </summary>
    public Vector3 GetCaptionPosition()
    {
        if (captionPosition == null)
        {
            Collider collider = GetComponent<Collider>();

            if (collider == null)
            {
                return transform.position;
            }

            Vector3 size = collider.bounds.size;

            return (transform.position + Vector3.up * size.y);
        }

        return captionPosition.position;
    }

    //
    // Converstions
    //

    public async UniTask<string> DialogueStart(string b = "default")
    {
        // Returns b at once when there is no dialogue system; otherwise it waits for DialogueEnd.
        // A null b keeps the previous block as the start.
        if (dialogueSystem == null)
        {
            Debug.Log("Dialogue not ready: " + gameObject.name + " - " + b);
            return b;
        }

        talking = true;

        if (b != null)
        {
            block = b;
        }
        
        // Cleared so that an "end" value from an earlier conversation cannot become this call's
        // result.
        dialogueSystem.SetVariable("end", null);

        // The first line is shown at once; later lines come from Interaction calls.
        Dialogue();

        await UniTask.WaitUntil(() => !talking);

        if (dismissed)
        {
            throw new Exception("Dialogue dismissed");
        }

        string endVar = dialogueSystem.GetVariable("end");

        if (string.IsNullOrEmpty(endVar))
        {
            // When the dialogue leaves "end" null or empty, the requested block name is returned.
            endVar = b;
        }

        return endVar;
    }

    /// <summary>
    /// Advances one line; the block and the current language are set again on every step.
    /// </summary>
    public void Dialogue()
    {
        string lang = Game.Instance.settings.language.ToString();

        dialogueSystem.SetActiveBlock(block, lang);

        if (choicePending)
        {
            choicePending = false;
        }

        // If there is an active message, destroy it and retrieve the current choice index
        int choiceIndex = 0;

        // Talk receives the selected choice plus one, so the first line, which has no box yet,
        // gets 1, and picking the second choice (index 1) gives Talk(2).
        if (dialogueBox != null)
        {
            choiceIndex = dialogueBox.choiceIndex;
            dialogueBox.Remove();
            dialogueBox = null;
        }

        DialogueSystem.Line line = dialogueSystem.Talk(choiceIndex + 1);

        // A null line closes the conversation.
        if (line == null)
        {
            DialogueEnd();
            return;
        }

        GameObject subjectObject = gameObject;

        // "This" means this object; any other subject is looked up by name across the scene, and
        // when none is found only an error is logged and no box is shown.
        if (line.subject != "This")
        {
            subjectObject = GameObject.Find(line.subject);

            if (subjectObject == null)
            {
                Debug.LogError("Subject " + line.subject + " not found");
                return;
            }
        }

        Vector3 position = subjectObject.transform.position;

        // Player lines sit 1.2 units above the player, "This" lines use captionPosition if it is
        // set, and other subjects are raised by their collider height, which requires a Collider
        // on them.
        if (line.subject == "Player")
        {
            position = Game.Instance.player.transform.position + Vector3.up * 1.2f;
        }
        else if (captionPosition != null && line.subject == "This")
        {
            position = captionPosition.position;
        }
        else
        {
            Vector3 size = subjectObject.GetComponent<Collider>().bounds.size;
            position = position + Vector3.up * size.y;
        }

        // Add auto advance information
        string endText = null;
        // Until the tutorial is done, each line gets an end text built from the translated
        // "press_action" with the Action key name.
        if (Game.Instance.state.didTutorial == false)
        {
            endText = Game.Instance.Translate("press_action", Game.Instance.GetKeyName("Action"));
        }

        dialogueBox = Game.Instance.CreateCaption(line.sentence, position, 0, endText);

        if (line.subject == "Player")
        {
            // Player lines get their own fixed text colour.
            dialogueBox.textfield.color = new Color(0.72f, 0.29f, 0f);
        }

        // When the line has choices, they are drawn in the box, and the choiceIndex read on the
        // next step becomes the answer.
        if (line.choices.Count > 0)
        {
            // Expect choice response
            choicePending = true;

            // Show all possible choices
            dialogueBox.DrawChoices(line.choices);
        }

        if (line.sentence != null)
        {
            dialogueBox.text = line.sentence;
        }
    }

    public void DialogueEnd()
    {
        // Store end variable
        string endVar = dialogueSystem.GetVariable("end");

        // The end value is read before Rewind; when it is non-null it becomes block, the start
        // point for the next conversation.
        dialogueSystem.Rewind();

        // Overrite start point if end of dialogue gives a flow
        if (endVar != null)
        {
            block = endVar;
        }

        if (dialogueBox)
        {
            dialogueBox.Remove();
        }

        // Releases the wait in DialogueStart.
        talking = false;
    }
}
