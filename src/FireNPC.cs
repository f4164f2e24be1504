/*
 * Drives the launcher display: it turns to face a target, shows or hides the aiming arrow and
 * landing point, and shows the next ball to fire with its CharType icon.
 */
using UnityEngine;

/// <summary>
/// 发射器的显示：朝向、瞄准箭头与落点、待发射的球
/// </summary>
public class FireNPC : MonoBehaviour
{
    public GameObject m_kArrow;
    public GameObject m_kPoint;
    public SpriteRenderer m_kNewBall;

    public void SetTransformArrowActive(bool _active)
    {
        m_kArrow.SetActive(_active);
        m_kPoint.SetActive(_active);
    }

    public void SetFireNPCActive(bool _active)
    {
        m_kNewBall.gameObject.SetActive(_active);
    }

    public void SetTransformRight(Vector3 _target)
    {
        Vector3 direction = _target - transform.position;
        // Dropping z keeps the turn in the 2D plane; with a z difference left in, transform.right
        // would tilt out of that plane.
        direction.z = 0;
        transform.right = direction;
    }

    public void SetPointActive(Vector3 _position)
    {
        m_kPoint.SetActive(true);
        m_kPoint.transform.position = _position;
    }

    public void RefreshNewBall(int _charType)
    {
        var entry = DBManager.Instance.m_kCS_CharType.GetEntryPtr(_charType);
        m_kNewBall.sprite = Resources.Load<Sprite>(entry._IconPath);
        SetFireNPCActive(true);
    }
}
