using UnityEngine;

/// <summary>
/// The toast: a short message shown for showTime seconds (real time, so it also fades out while the
/// game is paused). A new message replaces the one on screen. style names the icon ("pop",
/// "warning", "failed", "help_bt", or empty for none).
/// </summary>
public class ToasterMessage : MonoBehaviour
{
    public static ToasterMessage Instance;

    public GameObject messageObj;
    public TextMesh messageText;
    public SpriteRenderer iconRenderer;
    public float showTime = 2f;

    float _hideTime;
    bool _isShowing;

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);

        // Without a text set in the inspector, a child carrying one is made.
        if (messageText == null)
        {
            GameObject textObj = new GameObject("messageText");
            textObj.transform.SetParentAndReset(transform);
            messageText = textObj.AddComponent<TextMesh>();
        }
        if (messageObj == null)
        {
            messageObj = messageText.gameObject;
        }
        messageObj.SetActive(false);
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void SetSimpleMessage(string message, string style)
    {
        messageText.text = message;
        if (iconRenderer != null)
        {
            iconRenderer.gameObject.SetActive(!string.IsNullOrEmpty(style));
            if (!string.IsNullOrEmpty(style))
            {
                iconRenderer.sprite = SpriteProvider.GetSprite(style);
            }
        }
        messageObj.SetActive(true);
        _isShowing = true;
        _hideTime = Time.realtimeSinceStartup + showTime;
    }

    void Update()
    {
        if (_isShowing && Time.realtimeSinceStartup >= _hideTime)
        {
            _isShowing = false;
            messageObj.SetActive(false);
        }
    }
}
