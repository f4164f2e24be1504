/*
 * Shows one ball on the track: Init sets its sprite from the CharType icon and UpdateBall moves
 * it. AttachGfx fetches pooled effects as children, and ClearGfx hands all of them back to
 * AssetPoolManager.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 轨道上一个球的显示：类型图标，以及挂在球上的特效
/// </summary>
public class Ball : MonoBehaviour
{
    private readonly List<GameObject> m_kGfx = new List<GameObject>();

    public void Init(int _charType)
    {
        var entry = DBManager.Instance.m_kCS_CharType.GetEntryPtr(_charType);
        GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(entry._IconPath);
    }

    public void UpdateBall(Vector3 _position)
    {
        transform.position = _position;
    }

    public void AttachGfx(string _gfx)
    {
        // Fetch returns the object unparented, so it is parented here with a zero local position
        // to keep the effect centred on the moving ball.
        var obj = AssetPoolManager.Instance.Fetch(_gfx, AssetConstant.AssetsType.Model) as GameObject;
        obj.transform.SetParent(transform);
        obj.transform.localPosition = Vector3.zero;
        m_kGfx.Add(obj);
    }

    public void ClearGfx()
    {
        foreach (var obj in m_kGfx)
        {
            AssetPoolManager.Instance.Recycle(obj);
        }
        m_kGfx.Clear();
    }
}
