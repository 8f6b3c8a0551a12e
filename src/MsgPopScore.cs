/*
 * Shows a pooled "+score" popup in 3D space. Over one second it moves up 60 local units while a
 * tweened alpha fades to zero, which Update copies into the text color, and then it despawns
 * itself to its pool.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 显示分数弹出文字 3D space
/// </summary>
public class MsgPopScore : MonoBehaviour
{
    public string poolName;

    public Transform anchor;

    public TextMesh scoreText;

    private Sequence seq;

    private float alpha = 1;

    void OnEnable()
    {
        // Enabling starts a white +50 popup, and Init can be called again to change the score and
        // color.
        Init(50, Color.white);
    }

    void OnDisable()
    {
        seq.Kill();
    }

    public void Init(int score, Color color)
    {
        alpha = 1;
        seq = DOTween.Sequence();
        scoreText.text = string.Format("+{0}", score);
        scoreText.color = color;
        // Update pushes alpha 1 into the new color, so the text starts fully visible.
        Update();
        anchor.localPosition = Vector3.zero;
        seq.Append(anchor.DOLocalMoveY(60,1f));
        seq.Join(DOTween.To(()=>alpha,x => alpha = x,0,1).SetEase(Ease.OutSine));
        seq.OnComplete(AnimEnd);
        seq.Play();
    }

    void Update()
    {
        scoreText.color = new Color(scoreText.color.r, scoreText.color.g, scoreText.color.b, alpha);
    }

    private void AnimEnd()
    {
        PoolManagerUtility.Despawn(poolName, transform, true);
    }
}
