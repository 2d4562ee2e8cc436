/*
 * Slides a pair of doors apart while something stays in this object's 2D trigger, and slides them
 * shut once the doorway has been clear for keepOpenTime seconds. OnTriggerStay2D starts the
 * opening and sets m_PersonIn so that Update polls CheckState. CheckState counts time in
 * m_KeepOpen and asks ChangeState to close. DOTween completion callbacks move the state on to
 * opened or closed, and reaching closed clears the flag so polling stops.
 */
using UnityEngine;
using DG.Tweening;

public class AutoDoor : MonoBehaviour
{
    //门的当前状态
    private DoorState m_TheDoorState = DoorState.closed;

    //门移动变换距离
    public Vector2 LeftDoorX = new Vector2(0.96f, 3f);
    /// <summary>
    /// Both vectors hold local X positions: x is the closed position and y the open one, e.g. the
    /// left door goes from 0.96 to 3.
    /// </summary>
    public Vector2 RightDoorX = new Vector2(-0.96f, -3f);

    //设置关闭门与打开门的时间
    private float m_DoorCloseAndOpenTime = 1;

    //保持门打开状态的时间
    private float m_KeepOpen = 0;
    public float keepOpenTime = 1.5f;

    public GameObject door_l;
    public GameObject door_r;

    private bool m_PersonIn;
    private Collider2D m_ThisCollider;

    private void Awake()
    {

        m_ThisCollider = gameObject.GetComponent<Collider2D>();
    }

    /// <summary>
    /// Runs every physics step while a collider overlaps, so the doors are re-aimed at open and
    /// m_KeepOpen is zeroed each step, which keeps them open for as long as anything stays inside.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collision)
    {
        m_PersonIn = true;
        ChangeState(DoorState.opening);
    }

    private void Update()
    {
        if (m_PersonIn)
        {
            CheckState();
        }
    }

    private void ChangeState(DoorState doorState)
    {
        switch (doorState)
        {
            case DoorState.opening:
                // Reopening mid-close takes the full time minus the time already spent closing:
                // after 0.4 s of closing m_KeepOpen is 0.4, so the move lasts 1 - 0.4 = 0.6 s. If
                // 0.1 s or less would be left, the full second is used instead. m_KeepOpen must be
                // read here, before it is zeroed below.
                door_r.transform.DOLocalMoveX(RightDoorX.y, m_TheDoorState == DoorState.closing && (m_DoorCloseAndOpenTime - m_KeepOpen) > 0.1f ? m_DoorCloseAndOpenTime - m_KeepOpen : m_DoorCloseAndOpenTime).OnComplete(() => { ChangeState(DoorState.opened); });
                door_l.transform.DOLocalMoveX(LeftDoorX.y, m_TheDoorState == DoorState.closing && (m_DoorCloseAndOpenTime - m_KeepOpen) > 0.1f ? m_DoorCloseAndOpenTime - m_KeepOpen : m_DoorCloseAndOpenTime).OnComplete(() => { ChangeState(DoorState.opened); });
                m_KeepOpen = 0;
                break;
            case DoorState.closed:
                // Clearing the flag stops Update from calling CheckState until the trigger is
                // occupied again.
                m_PersonIn = false;
                break;
            case DoorState.closing:
                // Zeroed so that, while closing, m_KeepOpen measures how long the doors have been
                // moving shut, which the opening case then uses.
                m_KeepOpen = 0;
                // A closing move that ends after the doors were sent open again leaves the state alone.
                door_r.transform.DOLocalMoveX(RightDoorX.x, m_DoorCloseAndOpenTime).OnComplete(() => { if (m_TheDoorState == DoorState.closing) ChangeState(DoorState.closed); }); ;
                door_l.transform.DOLocalMoveX(LeftDoorX.x, m_DoorCloseAndOpenTime).OnComplete(() => { if (m_TheDoorState == DoorState.closing) ChangeState(DoorState.closed); }); ;
                break;
            case DoorState.opened:
                break;
        }
        m_TheDoorState = doorState;
    }

    private void CheckState()
    {
        switch (m_TheDoorState)
        {
            case DoorState.opening:
                break;
            case DoorState.opened:
                // With keepOpenTime 1.5, the doors stay open at least 1.5 s before the
                // clear-doorway check runs.
                m_KeepOpen += Time.deltaTime;
                if ( m_KeepOpen >= keepOpenTime)
                {
                    // If something is still touching, the doors stay open and the count restarts
                    // for another keepOpenTime.
                    if (!CheckCollider())
                    {
                        ChangeState(DoorState.closing);
                    }
                    m_KeepOpen = 0;
                }
                break;

            case DoorState.closing:
                m_KeepOpen += Time.deltaTime;
                if (m_KeepOpen >= m_DoorCloseAndOpenTime)
                {
                    m_KeepOpen = 0;
                }
                break;
            case DoorState.closed:
                break;
        }
    }

    private bool CheckCollider()
    {
        // With no mask argument this tests contact against all layers, so any touching collider
        // holds the door open.
        return m_ThisCollider.IsTouchingLayers();
    }
}
