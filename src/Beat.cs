/*
 * A sprite beat that the player activates with a matching input while it overlaps the reader bound
 * object, and that plays its clip when it touches the reader. While enabled it listens for DjBox
 * button clicks and also checks keyboard bindings each frame. Either path marks Info activated,
 * refreshes the sprite and raises OnBeatRepaired when Info requires completion.
 */
using UnityEngine;

public class Beat : MonoBehaviour
{
    [HideInInspector]
    public BeatInfo Info;
    [HideInInspector]
    public BeatType Type;
    
    public System.Action OnBeatRepaired;

    private bool isInteractable;
    private SpriteRenderer spriteRenderer;

    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    private void OnEnable()
    {
        spriteRenderer.sprite = DjBox.Instance.GetBeatSprite(this);
        // Unsubscribed in OnDisable, so disabled beats ignore clicks.
        DjBox.Instance.OnButtonClicked += OnButtonClicked;
    }

    private void OnDisable()
    {
        DjBox.Instance.OnButtonClicked -= OnButtonClicked;
    }

    private void OnButtonClicked(DjBox.InputType inputType)
    {
        // Red takes B, Blue takes X and Green takes A; any other pairing is ignored.
        if (isInteractable && !Info.IsActivated)
            if (Type == BeatType.Red && inputType == DjBox.InputType.B
              || Type == BeatType.Blue && inputType == DjBox.InputType.X
              || Type == BeatType.Green && inputType == DjBox.InputType.A)
            {
                Info.IsActivated = true;
                spriteRenderer.sprite = DjBox.Instance.GetBeatSprite(this);
                if (Info.ShouldBeCompleted)
                    OnBeatRepaired?.Invoke();
            }

    }

    private void Update()
    {
        // Keyboard counterpart of OnButtonClicked, using the binding DjBox returns for this beat's
        // type.
        if (isInteractable && !Info.IsActivated)
            if (Input.GetKeyDown(DjBox.Instance.GetKeyBinding(Type).Code))
            {
                Info.IsActivated = true;
                spriteRenderer.sprite = DjBox.Instance.GetBeatSprite(this);
                if (Info.ShouldBeCompleted)
                    OnBeatRepaired?.Invoke();
            }
    }

    public void PlayBeat()
    {
        // A beat that was never activated stays silent when it reaches the reader.
        if (Info.IsActivated)
            DjBox.Instance.PlayBeat(Info.Clip, Type);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // An already activated beat re-entering the bound never becomes interactable again.
        if (other.gameObject == DjBox.Instance.ReaderBound)
            isInteractable = !Info.IsActivated;

        if (other.gameObject == DjBox.Instance.Reader)
            PlayBeat();
    }
    private void OnTriggerExit2D(Collider2D other)
    {
        // Leaving the bound closes the input window.
        if (other.gameObject == DjBox.Instance.ReaderBound)
            isInteractable = false;
    }
}
