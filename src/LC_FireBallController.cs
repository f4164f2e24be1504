/*
 * Moves one fired ball in a straight line: the Awake system forwards its arguments to Awake, which
 * stores start and direction and fetches a pooled FireBall view when the char type has a table
 * entry. Each Tick advances the stored position and hands it to the view, and IsOutOfBounds tells
 * the caller when the ball has left the play box.
 */
using JaldeLio.Table;
using TelbeBex;
using UnityEngine;

// 发射的球
// 发射单个球的控制类
[ObjectEventSystem]
public class LC_FireBallControllerAwakeSystem : AAwake<LC_FireBallController, int, Vector3, Vector3>
{
    public override void Awake(LC_FireBallController self, int _charType, Vector3 _posiion, Vector3 _right)
    {
        self.Awake(_charType, _posiion, _right);
    }
}

public class LC_FireBallController : LogicObject
{
    public FireBall m_kFireBall;

    public int m_kCharType;

    public Vector3 m_kVector3position;
    private Vector3 m_kVector3right;

    public override void Dispose()
    {
        // With no table entry Awake fetched no view, so there is none to recycle.
        if (m_kFireBall != null)
        {
            m_kFireBall.uinit();
            AssetPoolManager.Instance.Recycle(m_kFireBall.gameObject);
            m_kFireBall = null;
        }
        base.Dispose();
    }

    /// <summary>
    /// With no table entry, no view is fetched and m_kFireBall stays null. Tick and Dispose check for that.
    /// </summary>
    public void Awake(int _charType, Vector3 _posiion, Vector3 _right)
    {
        m_kCharType = _charType;
        var entry = DBManager.Instance.m_kCS_CharType.GetEntryPtr(_charType);
        if (entry != null)
        {
            m_eLogicalObjectType = (LogicObject.LogicalObjectType)entry._Type;

            var obj = AssetPoolManager.Instance.Fetch("GameAssets/Logic/FireBall", AssetConstant.AssetsType.Model) as GameObject;
            m_kFireBall = obj.GetComponent<FireBall>();
            if (m_kFireBall != null)
            {
                m_kFireBall.transform.SetParent(World.Scene.GetComponent<WorldManagerComponent>().m_kActorNode.transform);
                m_kFireBall.transform.position = _posiion;
                m_kFireBall.Init(_charType, _right);
            }
        }

        // ID, position and direction are set even without a table entry, so Tick and IsOutOfBounds
        // still work on a ball that has no view.
        m_uID = GenerateID.ID;
        m_kVector3position = _posiion;
        m_kVector3right = _right;

    }
    public void Tick(float dt)
    {
        // Speed is 18 units per second times the length of _right; e.g. dt 0.02 with _right
        // (1,0,0) moves the ball 0.36 along x.
        m_kVector3position += m_kVector3right * dt * 18;
        if (m_kFireBall != null)
        {
            m_kFireBall.Tick(m_kVector3position);
        }
    }
    public bool IsOutOfBounds()
    {
        // The box is x in [-4, 4] and y in [-6, 6], with the edges counted as inside; z is not
        // checked.
        if (m_kVector3position.x > 4 || m_kVector3position.x < -4 || m_kVector3position.y > 6 || m_kVector3position.y < -6)
        {
            return true;
        }
        return false;
    }
}
