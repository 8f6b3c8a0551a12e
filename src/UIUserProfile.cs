/*
 * A world-space name tag that turns every frame to face the same way as the main camera. UpdateUI
 * sets the name and uses a cached profile icon if there is one, or else loads the icon from the
 * URL in a coroutine and caches it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIUserProfile : MonoBehaviour
{
    protected Transform m_CameraToFace;
    public Sprite baseIcon;
    public SpriteRenderer icon;
    public TextMesh nameText;

    void Start()
    {
        m_CameraToFace = Camera.main.transform;
    }

    void Update()
    {
        var cameraForward = m_CameraToFace.transform.forward;
        // Setting forward to the opposite of the camera's forward keeps the tag's front toward the
        // camera from any angle.
        transform.forward = -cameraForward;
    }

    public void UpdateUI(string url, string name)
    {
        if (GameServiceManager.Instance.CheckProfileIcon(url))
        {
            icon.sprite = GameServiceManager.Instance.GetProfileIcon(url);
        }
        else
        {
            StartCoroutine(LoadWWWProfileIcon(url));
        }
        nameText.text = name;
    }

    IEnumerator LoadWWWProfileIcon(string url)
    {
        // An empty or null URL leaves the current icon as it is.
        if(!string.IsNullOrEmpty(url))
        {
            var www = new WWW(url);
            yield return www;

            var texture = www.texture;
            // Only textures wider and taller than 10 pixels are used and cached. Otherwise the
            // previous sprite stays.
            if (texture.width > 10 && texture.height > 10)
            {
                // The pivot is default(Vector2), the sprite's bottom-left corner.
                icon.sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), default(Vector2));
                GameServiceManager.Instance.SetProfileIconCache(url, icon.sprite);
            }

            www.Dispose();
            www = null;
        }
    }
}
