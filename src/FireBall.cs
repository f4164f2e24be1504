/*
 * Displays a fired ball: Init sets its sprite and facing. Each Tick moves it and tests a circle of
 * m_fRadius for a collider. If that collider carries a Ball, the hit is passed to the current game
 * style, which must be GameStylesShoot or the cast throws.
 */
using UnityEngine;

/// <summary>
/// 发射出的球的显示：每次 Tick 移到新位置，并把碰到的链上球（最近的一个）报给玩法
/// </summary>
public class FireBall : MonoBehaviour
{
    public float m_fRadius = 0.25f;

    public void Init(int _charType, Vector3 _right)
    {
        var entry = DBManager.Instance.m_kCS_CharType.GetEntryPtr(_charType);
        GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(entry._IconPath);
        transform.right = _right;
    }

    public void Tick(Vector3 _position)
    {
        transform.position = _position;
        Collider2D hit = Physics2D.OverlapCircle(_position, m_fRadius);
        Ball ball = hit != null ? hit.GetComponent<Ball>() : null;
        if (ball != null)
        {
            ((GameStylesShoot)GameStylesManager.Instance.CurrentGameStyles).FireBallCross(this, ball);
        }
    }

    public void uinit()
    {
        GetComponent<SpriteRenderer>().sprite = null;
    }
}
