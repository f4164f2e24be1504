/*
 * Wraps one pooled Ball view as a logic object that sits in a doubly linked chain of balls through
 * Pre and Next. Awake looks the char type up in the table, fetches and places the view, and clears
 * the links. UpdateBall then maps processIndex to a point on the current shoot map, moves the view
 * there and caches that point for getPosition. Head and Tail walk the links to the chain ends, and
 * TheSameColorQueue scans both ways from this ball to find the run that matches it.
 */
using JaldeLio.Table;
using TelbeBex;
using UnityEngine;

public class LC_BallContrller : LogicObject
{
    public Ball m_kBall;

    public int m_kCharType;
    //进度
    public float processIndex
    {
        get; set;
    }
    //后一个球
    public LC_BallContrller Pre
    {
        get; set;
    }
    //前一个球
    public LC_BallContrller Next
    {
        get; set;
    }
    //链接开始
    public LC_BallContrller Head
    {
        get
        {
            // Follows Pre links until it reaches a ball with none; the chain must hold no cycle or
            // the loop never returns.
            var pre = this;
            while (true)
            {
                if (pre.Pre == null)
                {
                    return pre;
                }
                pre = pre.Pre;
            }
        }
    }
    //链接结尾
    public LC_BallContrller Tail
    {
        get
        {
            var pre = this;
            while (true)
            {
                if (pre.Next == null)
                {
                    return pre;
                }
                pre = pre.Next;
            }
        }
    }
    public LC_BallContrller BallTowards;
    public bool IsNextDelete;
    private Vector3 CurrentPosition;
    public override void Dispose()
    {
        if (m_kBall != null)
        {
            m_kBall.ClearGfx();
            AssetPoolManager.Instance.Recycle(m_kBall.gameObject);
            m_kBall = null;
        }
        else
        {
            base.Dispose ();
        }
    }
    public void Awake(int _charType)
    {
        m_uID = GenerateID.ID;
        var entry =  DBManager.Instance.m_kCS_CharType.GetEntryPtr(_charType);
        if (entry != null)
        {
            m_eLogicalObjectType = (LogicObject.LogicalObjectType)entry._Type;
            var obj =  AssetPoolManager.Instance.Fetch(entry._ResPath, AssetConstant.AssetsType.Model) as GameObject;
            m_kBall = obj.GetComponent<Ball>();
            if (m_kBall != null)
            {
                m_kBall.transform.SetParent(World.Scene.GetComponent<WorldManagerComponent>().m_kActorNode.transform);
                // Parks the view far outside the play area until the first UpdateBall puts it on
                // the path.
                m_kBall.transform.position = Vector3.one * 10000;
                m_kBall.Init(_charType);
                World.Scene.GetComponent<WorldManagerComponent>().AddLogicalObjectToSence (this);
            }
        }
        // The links and flag are reset even when the table has no entry, so the ball always starts
        // unlinked.
        Pre = null;
        Next = null;
        IsNextDelete = false;
        m_kCharType = _charType;
    }
    public void UpdateBallType(int _charType)
    {
        var entry =  DBManager.Instance.m_kCS_CharType.GetEntryPtr(_charType);
        if (entry != null)
        {
            m_eLogicalObjectType = (LogicObject.LogicalObjectType)entry._Type;
            // m_kBall must already be set by Awake, as it is used here without a null check.
            m_kBall.Init(_charType);
            if(m_eLogicalObjectType == LogicObject.LogicalObjectType.Bomb)
            {
                AttachGfx("GameAssets/Gfx/effects/effects_prop_bomb_01");
            }
        }

    }
    //动态添加一个特效到球上
    public void AttachGfx(string _gfx)
    {
        m_kBall.AttachGfx(_gfx);
    }
    public void UpdateBall()
    {
        if (m_kBall == null)
        {
            return;
        }
        
        var style = ((GameStylesShoot)GameStylesManager.Instance.CurrentGameStyles);
        // GetPoint turns the progress value into a world point on the map path; the cast needs the
        // shoot style to be the current one.
        CurrentPosition = style.m_kMapConfig.GetPoint(processIndex);
        m_kBall.UpdateBall(CurrentPosition);
    }

    public bool IsNotHoleExit()
    {
        return processIndex >= 1;
    }
    public bool IsArriveFailurePoint(out float _juli)
    {
        var style = ((GameStylesShoot)GameStylesManager.Instance.CurrentGameStyles);
        // _juli is the distance left to the failure point, e.g. FailurePoint 0.9 and processIndex
        // 0.7 give about 0.2 and a false result; at exactly the point it is 0 and the result is
        // still false.
        _juli = style.m_kMapConfig.FailurePoint - processIndex;
        return processIndex > style.m_kMapConfig.FailurePoint;
    }
    public Vector3 getPosition()
    {
        return CurrentPosition;
    }
    //当前球为开始球，左右两边相同颜色的球
    public int TheSameColorQueue(out LC_BallContrller _pre, out LC_BallContrller _next, out LC_BallContrller _Bomb)
    {
        // count starts at 1 for this ball. A neighbour joins the run if its type equals this
        // ball's own type or is Colorful, Bomb or SlowDown, so a Colorful ball inside the run does
        // not change what the scan accepts. Example: A red, B Colorful, C red (this), D blue gives
        // count 3, _pre A and _next C.
        LC_BallContrller pre;
        int count = 1;
        _pre = this;
        _next = this;
        _Bomb = null;
        pre = this;
        while (true)
        {
            if(pre.Pre!=null && (pre.Pre.m_eLogicalObjectType == m_eLogicalObjectType
                || pre.Pre.m_eLogicalObjectType == LogicObject.LogicalObjectType.Colorful
                || pre.Pre.m_eLogicalObjectType == LogicObject.LogicalObjectType.Bomb
                || pre.Pre.m_eLogicalObjectType == LogicObject.LogicalObjectType.SlowDown))
            {
                _pre = pre.Pre;
                count++;
                if(pre.Pre.m_eLogicalObjectType == LogicObject.LogicalObjectType.Bomb)
                {
                    _Bomb = pre.Pre;
                }
                pre = pre.Pre;
                continue;
            }
            break;
        }
        // The forward scan runs after the backward one, so a Bomb found going forward replaces one
        // found going backward in _Bomb.
        pre = this;
        while (true)
        {
            if (pre.Next != null && (pre.Next.m_eLogicalObjectType == m_eLogicalObjectType
                || pre.Next.m_eLogicalObjectType == LogicObject.LogicalObjectType.Colorful
                || pre.Next.m_eLogicalObjectType == LogicObject.LogicalObjectType.Bomb
                || pre.Next.m_eLogicalObjectType == LogicObject.LogicalObjectType.SlowDown))
            {
                _next = pre.Next;
                count++;
                if (pre.Next.m_eLogicalObjectType == LogicObject.LogicalObjectType.Bomb)
                {
                    _Bomb = pre.Next;
                }
                pre = pre.Next;
                continue;
            }
            break;
        }

        return count;
    }
}
