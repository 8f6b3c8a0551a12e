// Stand-in for UnityEngine.UI's Image: keeps its sprite and fill amount; SetNativeSize sizes the
// RectTransform to the sprite's rect.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;

        public override void SetNativeSize()
        {
            var rt = transform as RectTransform;
            if (sprite != null && rt != null)
                rt.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }
}
