/*
 * Drives the launcher: the Awake and Update systems forward to the instance, which fetches a
 * pooled FireNPC view, loads a random ball type and then handles the pointer each frame. A press
 * with a ball loaded starts aiming, drag turns the launcher toward the pointer and refreshes the
 * aim point, and release hands the type and launcher direction to the shoot style's OnFire. After
 * a shot the type is 0 until a coroutine loads a new one 0.2 seconds later, and presses are
 * ignored meanwhile.
 */
using System.Collections;
using TelbeBex;
using UnityEngine;

// 发射器
[ObjectEventSystem]
public class LC_FireNPCControllerAwakeSystem : AAwake<LC_FireNPCController, Transform, Vector3>
{
    public override void Awake(LC_FireNPCController self, Transform _parent, Vector3 _postion)
    {
        self.Awake(_parent, _postion);
    }
}
[ObjectEventSystem]
public class LC_FireNPCControllerUpdateSystem : AUpdate<LC_FireNPCController>
{
    public override void Update(LC_FireNPCController self)
    {
        self.Update();
    }
}

/// <summary>
/// The launcher reads the pointer each frame, aims on press and drag, and fires on release.
/// </summary>
public class LC_FireNPCController : LogicObject
{
    public FireNPC m_kFireNPC;
    /// <summary>
    /// True from an accepted press until release or until the pointer is over UI; drag and release
    /// only act while it is set.
    /// </summary>
    private bool misTouchState;
    private Vector3 touchPosition;
    private int newBallCharType;
    public override void Dispose()
    {
        AssetPoolManager.Instance.Recycle(m_kFireNPC.gameObject);
        m_kFireNPC = null;
        base.Dispose();
    }
    public void Awake(Transform _parent, Vector3 _position)
    {
        var obj = AssetPoolManager.Instance.Fetch("GameAssets/Logic/FireNPC", AssetConstant.AssetsType.Model) as GameObject;
        m_kFireNPC = obj.GetComponent<FireNPC>();
        m_kFireNPC.transform.SetParent(_parent);
        m_kFireNPC.transform.position = _position;
        m_kFireNPC.SetTransformArrowActive(false);

        RefreshNewBall();
    }
    /// <summary>
    /// Reads the pointer every frame, as a press or release lasts one frame.
    /// </summary>
    public void Update()
    {
        var style = (GameStylesShoot)GameStylesManager.Instance.CurrentGameStyles;
        if (style.m_kGamePause)
        {
            return;
        }

        // 获取是否操作了UI
        int fingerId = -1;
        // With no touch, fingerId stays -1, which the EventSystem check treats as the mouse
        // pointer.
        if (Input.touchCount > 0)
        {
            fingerId = Input.GetTouch(0).fingerId;
        }

        if (World.Scene.GetComponent<WorldManagerComponent>().m_kEventSystem.IsPointerOverGameObject(fingerId))
        {
            // Clearing the state here means a later release over UI does not fire.
            misTouchState = false;
            return;
        }

        if (Input.GetMouseButtonDown(0) && newBallCharType != 0)
        {
            misTouchState = true;
            touchPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            m_kFireNPC.SetTransformArrowActive(true);
            GaveDirections();
        }

        if (Input.GetMouseButton(0) && misTouchState)
        {
            // 获取按下设备对应的屏幕坐标
            touchPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            GaveDirections();
        }

        if (Input.GetMouseButtonUp(0) && misTouchState)
        {
            touchPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            misTouchState = false;
            m_kFireNPC.SetTransformArrowActive(false);
            m_kFireNPC.SetFireNPCActive(false);
            // if 球的颜色为空 点击无效
            OnFire();
        }
        // Runs after the press and drag steps, so the aim point follows this frame's direction.
        if (misTouchState)
        {
            refreshPoint();
        }
    }
    void GaveDirections()
    {
        m_kFireNPC.SetTransformRight(touchPosition);
    }

    void refreshPoint()
    {
        // Casts with no distance limit; on a hit the point goes to the hit object's position, not
        // the contact point, else to 40 units along the launcher's right.
        RaycastHit2D hit = Physics2D.Raycast(m_kFireNPC.transform.position, m_kFireNPC.transform.right);
        if (hit)
        {
            m_kFireNPC.SetPointActive(hit.collider.gameObject.transform.position);
        }
        else
        {
            m_kFireNPC.SetPointActive(m_kFireNPC.transform.position + m_kFireNPC.transform.right * 40);
        }
    }

    void OnFire()
    {
        if (newBallCharType == 0)
        {
            return;
        }

        ((GameStylesShoot)GameStylesManager.Instance.CurrentGameStyles).OnFire(newBallCharType, m_kFireNPC.transform.right);

        newBallCharType = 0;
        // The 0.2 second wait keeps newBallCharType at 0, so OnFire and new presses do nothing
        // until the next ball is loaded.
        App.Instance.StartCoroutine(WatiRefreshNewBall());
    }

    IEnumerator WatiRefreshNewBall()
    {
        yield return new WaitForSeconds(0.2f);
        RefreshNewBall();
    }

    /// <summary>
    /// Refreshs the new ball.
    /// </summary>
    void RefreshNewBall()
    {
        // The integer Range excludes its upper bound, so the type is 1, 2 or 3 and never 0.
        newBallCharType = UnityEngine.Random.Range(1, 4);
        if (m_kFireNPC != null)
        {
            m_kFireNPC.RefreshNewBall(newBallCharType);
        }
    }
}
