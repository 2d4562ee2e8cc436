/*
 * Base class for moving characters. It holds a 2D position and unit direction, a state number with
 * its entry time, and a queue of route points. Subclasses call ChangeState, which runs OnLeave and
 * then OnEnter, and bind a route with BindAlong inside OnEnter. They then call GoAlongArrive on
 * each display update to step along the route, which switches the Spine walk animation at each
 * turn. Initialize links the holder to this object through AttackScript and reads radius and speed
 * from global config.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using garderel;
using garderel.cfg;

namespace garderel
{
    public abstract class IDynamicObj : IGameObj
    {
        protected Spine.Unity.SkeletonAnimation skeleton;

        private long m_uId;
        private int m_state;
        private long m_timeMsEnter;
        protected long m_talkTime;

        private Vector2 m_pos;
        private Vector2 m_dir;

        private float m_radius;
        private float m_speed;

        private SkinAnimation m_skinAnim = new SkinAnimation();

        private string m_moveLeft;
        private string m_moveRight;
        private string m_moveCurrent;
        /// <summary>
        /// Remaining route points in order; the head is the current target.
        /// </summary>
        protected Queue<Vector2> m_alongs = new Queue<Vector2>();

        public long uId
        {
            get { return m_uId; }
        }

        public override int tagLayer { get { return 8; } }

        public int state
        {
            get { return m_state; }
        }

        public float radius { get { return m_radius; } }

        public float speed { get { return m_speed; } }

        protected long timeMsEnter { get { return m_timeMsEnter; } }

        protected override void OnInitGo(GameObject obj)
        {
            base.OnInitGo(obj);
            skeleton = obj.GetComponentInChildren<Spine.Unity.SkeletonAnimation>();
        }

        protected override void OnUnInitGo()
        {
            m_skinAnim.UnInitialize();
            base.OnUnInitGo();
        }

        public void ChangeState(int state)
        {
            // Asking for the current state does nothing, so routes and timers are not restarted;
            // the entry time is server time in milliseconds.
            if (m_state != state)
            {
                OnLeave(m_state);
                m_state = state;
                m_timeMsEnter = Singleton<Util.TimerManager>.Inst().serverTimeMs;
                OnEnter(m_state);
            }
        }

        protected abstract void OnEnter(int state);

        protected abstract void OnLeave(int state);

        public virtual void Initialize(Obj3DType type, int mId, long uId, Vector3 pos, Vector3 dir)
        {
            base.Initialize(null, type, mId, 0);

            AttackScript script = m_transform.GetComponent<AttackScript>();
            if (!script) script = m_transform.gameObject.AddComponent<AttackScript>();
            script.o = this;

            this.m_uId = uId;
            // Config radius is in hundredths of a unit; for example, 50 gives 0.5.
            this.m_radius = Global.cconf.radius * 0.01f;
            this.m_speed = Global.cconf.speed;
            
            SetPosDir(pos, dir);
        }

        public override void UnInitialize()
        {
            HideTalk();
            base.UnInitialize();
        }

        // points pts[0] -> moveTo -> pts[1] -> ... -> pts[count - 1]
        protected void BindAlong(IList<Vector2> points)
        {
            m_moveLeft = Anim.move_left;
            m_moveRight = Anim.move_right;
            m_moveCurrent = string.Empty;

            m_alongs.Clear();
            for (int i = 0; i < points.Count; ++i)
            {
                Vector2 point = points[i];
                // Points within 0.1 units (squared 0.01) of the current position are skipped, but
                // the last point is always kept, so a non-empty input leaves a point for Peek.
                if ((point - m_pos).sqrMagnitude > 0.01f || i == points.Count - 1) m_alongs.Enqueue(point);
            }
            PrepareMove(m_alongs.Peek() - m_pos);
        }

        protected bool GoAlongArrive(float distance)
        {
            // Snaps to the target when it is within this frame's distance, then turns toward the
            // next point: 0.03 units away with distance 0.04 snaps, since 0.0009 <= 0.0016.
            // Returns true only when the last point is reached, and leftover distance is not
            // carried into the next segment.
            Vector2 to = m_alongs.Peek();
            if ((m_pos - to).sqrMagnitude <= distance * distance)
            {
                m_alongs.Dequeue();
                if (m_alongs.Count > 0)
                {
                    SetPosition(to);
                    PrepareMove(m_alongs.Peek() - to);
                }
                else
                {
                    SetPosition(to);
                    return true;
                }
            }
            else
            {
                // The step follows m_dir, which PrepareMove set toward the current target.
                SetPosition(m_pos + m_dir * distance);
            }
            return false;
        }
        
        public void ShowTalk(string value, long timeMs)
        {
            if (m_obj && timeMs > m_talkTime + TalkShowTime)
            {
                m_talkTime = timeMs;
            }
        }

        public void HideTalk()
        {
        }

        public virtual void OnDisplayUpdate(long timeMs, int deltaMs)
        {
            if (timeMs > m_talkTime + TalkShowTime)
            {
                HideTalk();
            }
        }

        private void PrepareMove(Vector2 dir)
        {
            SetDirection(dir);
            string move_anim = string.Empty;
            // Directions within about 26 degrees of right or left pick that walk animation; any
            // other direction uses the left walk.
            if (Vector2.Dot(Vector2.right, dir.normalized) > 0.9f) move_anim = m_moveRight;
            else if (Vector2.Dot(Vector2.left, dir.normalized) > 0.9f) move_anim = m_moveLeft;
            if (string.IsNullOrEmpty(move_anim)) move_anim = m_moveLeft;
            // The animation is reset only when it changes, so walking straight keeps the loop
            // running.
            if (move_anim != m_moveCurrent)
            {
                skeleton.state.SetAnimation(0, m_moveCurrent = move_anim, true);
            }
        }

        public void SetPosDir(Vector3 pos, Vector3 dir)
        {
            SetPosition(pos);
            SetDirection(dir);
        }

        public void SetPosition(Vector3 pos)
        {
            // The z value is dropped; positions live in the XY plane.
            m_pos = new Vector3(pos.x, pos.y);
            transform.position = m_pos;
        }

        protected void SetDirection(Vector2 dir)
        {
            // A zero vector normalizes to zero, which leaves the object standing still in
            // GoAlongArrive.
            m_dir = dir.normalized;
        }

        public Vector3 GetPosition()
        {
            return m_pos;
        }

        public Vector3 GetDirection()
        {
            return m_dir;
        }

        // functions
        public void Idle()
        {
        }

        public void Display(string anim, float speed = 1)
        {
            // Only looping or ping-pong clips are played; any other clip is ignored here.
            WrapMode mode = m_skinAnim.GetAnimationWrapMode(anim);
            if (mode == WrapMode.Loop || mode == WrapMode.PingPong) m_skinAnim.Play(anim, speed);
        }

        public void Die(string anim, float speed = 1)
        {

            // display it
            m_skinAnim.Play(anim, speed);
        }

        public void FreezeAnimation()
        {
            m_skinAnim.FreezeAnimation();
        }

        public void UnfreezeAnimation()
        {
            m_skinAnim.UnfreezeAnimation();
        }

        public float GetAnimationLength(string clipName)
        {
            return m_skinAnim.GetAnimationLength(clipName);
        }

        private static readonly int TalkShowTime = 3000;
        public struct Anim
        {
            public const string idle = "idle";
            public const string move_left = "move_left";
            public const string move_right = "move_right";
            public const string play = "play";
        }
    }
}
