using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The DJ console's track: builds the beats from the serialized list, scrolls them past the Reader
/// and ReaderBound objects, and tells whether every beat that must be completed is repaired.
/// </summary>
public class DjBox : MonoBehaviour
{
    public static DjBox Instance;

    public enum InputType
    {
        A,
        B,
        X,
        Y
    }

    public event Action<InputType> OnButtonClicked;

    public GameObject Reader;
    public GameObject ReaderBound;

    [SerializeField]
    private List<TrackBeat> track = new List<TrackBeat>();

    /// <summary>
    /// Its GameObject is kept inactive, so a clone's Awake and OnEnable wait until Info and Type
    /// are set.
    /// </summary>
    [SerializeField]
    private Beat beatPrefab;

    [SerializeField]
    private Transform trackHolder;

    [SerializeField]
    private float spacing = 1;

    [SerializeField]
    private float speed = 1;

    [SerializeField]
    private List<BeatSprite> beatSprites = new List<BeatSprite>();

    [SerializeField]
    private List<KeyBinding> keyBindings = new List<KeyBinding>();

    [SerializeField]
    private AudioSource audioSource;

    private List<Beat> beats = new List<Beat>();

    private int repairedBeats = 0;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        for (int i = 0; i < track.Count; i++)
        {
            Beat beat = Instantiate(beatPrefab, trackHolder);
            beat.Info = track[i].Info;
            beat.Type = track[i].Type;
            beat.transform.localPosition = new Vector3(i * spacing, 0, 0);
            beat.OnBeatRepaired += OnBeatRepaired;
            beat.gameObject.SetActive(true);
            beats.Add(beat);
        }
    }

    /// <summary>
    /// A beat that scrolls more than one spacing past the start goes round to the end of the track.
    /// </summary>
    private void Update()
    {
        foreach (Beat beat in beats)
        {
            Vector3 position = beat.transform.localPosition;
            position.x -= speed * Time.deltaTime;

            if (position.x < -spacing)
            {
                position.x += track.Count * spacing;
            }

            beat.transform.localPosition = position;
        }
    }

    private void OnBeatRepaired()
    {
        repairedBeats++;
    }

    public bool IsTrackRepaired()
    {
        return repairedBeats >= track.FindAll(t => t.Info.ShouldBeCompleted).Count;
    }

    public void ButtonPress(InputType inputType)
    {
        OnButtonClicked?.Invoke(inputType);
    }

    public Sprite GetBeatSprite(Beat beat)
    {
        BeatSprite beatSprite = beatSprites.Find(s => s.Type == beat.Type);

        return beat.Info.IsActivated ? beatSprite.Activated : beatSprite.Normal;
    }

    public KeyBinding GetKeyBinding(BeatType type)
    {
        return keyBindings.Find(k => k.Type == type);
    }

    public void PlayBeat(AudioClip clip, BeatType type)
    {
        audioSource.PlayOneShot(clip);
    }

    [Serializable]
    public class TrackBeat
    {
        public BeatType Type;
        public BeatInfo Info;
    }

    [Serializable]
    public class BeatSprite
    {
        public BeatType Type;
        public Sprite Normal;
        public Sprite Activated;
    }

    [Serializable]
    public class KeyBinding
    {
        public BeatType Type;
        public KeyCode Code;
    }
}
