using UnityEngine;

/// <summary>
/// Dialogue box: a speaker's title and a text; confirm (or the auto-close time) closes it and calls
/// back.
/// </summary>
public class DialogueView : MonoBehaviour
{
    public delegate void DialogueClosedFunction();

    // Keeps the press that led to the dialogue from also closing it.
    public const float InputDelay = 0.1f;

    public tk2dTextMesh Title;
    public tk2dTextMesh Text;

    protected DialogueClosedFunction closedCallback;
    protected float autoCloseRemaining;
    protected float inputDelay;

    public static DialogueView Instance
    {
        get { return UIController.Instance.Dialogue; }
    }

    public bool IsOpen { get; protected set; }

    // A narration has no speaker name unless a title is given. triggerEvent: the callback is
    // called when the player closes the dialogue (not when Close is called from outside).
    public void Open(NPC npc, string text, string title, DialogueClosedFunction callback, bool narration = false, float autoClose = 0f, bool triggerEvent = false)
    {
        closedCallback = triggerEvent ? callback : null;
        autoCloseRemaining = autoClose;
        inputDelay = InputDelay;

        if (string.IsNullOrEmpty(title) && npc != null && !narration)
        {
            title = npc.Name;
        }
        Title.text = title;
        Title.gameObject.SetActive(!string.IsNullOrEmpty(title));
        // Braces mark highlighted words, as in skill descriptions.
        Text.text = text.Replace("{", GameDefines.ColorCodeTextHighlight).Replace("}", GameDefines.ColorCodeNormal);

        IsOpen = true;
        gameObject.SetActive(true);
        GameStateManager.Instance.StartCinematic(this);
    }

    public void Close()
    {
        IsOpen = false;
        gameObject.SetActive(false);
        GameStateManager.Instance.EndCinematic(this);
    }

    private void Start()
    {
        if (!IsOpen)
        {
            gameObject.SetActive(false);
        }
    }

    private void Update()
    {
        if (!IsOpen)
        {
            return;
        }
        inputDelay -= Time.deltaTime;
        bool confirmed = inputDelay <= 0f && (InputController.Instance.GetKeyDown(EInputType.JumpConfirm) || InputController.Instance.GetKeyDown(EInputType.Interact));
        bool timedOut = false;
        if (autoCloseRemaining > 0f)
        {
            autoCloseRemaining -= Time.deltaTime;
            timedOut = autoCloseRemaining <= 0f;
        }
        if (confirmed || timedOut)
        {
            DialogueClosedFunction callback = closedCallback;
            Close();
            // The callback may open the next dialogue at once.
            if (callback != null)
            {
                callback();
            }
        }
    }
}
