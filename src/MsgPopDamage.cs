/*
 * Plays a pooled damage popup showing "+score". It scales in from zero with a bounce, then rises
 * 120 local units while fading, and finally despawns itself to its pool. The tween drives the
 * alpha field, and Update copies that value into the text color each frame.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 显示伤害弹出文字
/// </summary>
public class MsgPopDamage : MonoBehaviour
{
    public string poolName;

    public Transform anchor;

    public TextMesh scoreText;

    private Sequence seq;

    private float alpha = 1;

    void OnEnable()
    {
        // Enabling starts a red +50 popup. A later Init call builds a new sequence with the
        // caller's values.
        Init(50, Color.red);
    }

    void OnDisable()
    {
        // Killing the sequence on disable stops its tweens from acting on the inactive pooled
        // object.
        seq.Kill();
    }

    public void Init(int score, Color color)
    {
        alpha = 1;
        seq = DOTween.Sequence();
        scoreText.text = string.Format("+{0}", score);
        scoreText.color = color;
        // Calling Update here applies alpha 1 at once, so the popup starts fully opaque.
        Update();
        anchor.localScale = Vector3.zero;
        anchor.localPosition = Vector3.zero;

        seq.Append(anchor.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBounce));
        seq.Append(anchor.DOLocalMoveY(120, 0.7f).SetDelay(0.3f).SetEase(Ease.InSine));
        seq.Join(DOTween.To(()=>alpha,x => alpha = x,0,0.7f).SetDelay(0.3f).SetEase(Ease.OutSine));
        seq.OnComplete(AnimEnd);
        seq.Play();
    }

    void Update()
    {
        scoreText.color = new Color(scoreText.color.r,scoreText.color.g,scoreText.color.b, alpha);
    }

    private void AnimEnd()
    {
        PoolManagerUtility.Despawn(poolName, transform, true);
    }
}
