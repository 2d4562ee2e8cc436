/*
 * Simulates and draws UI particles as a Unity UI graphic. Play or Burst queues bursts, _Update
 * steps the bursts and then the particles each frame, and OnPopulateMesh turns every live particle
 * into a rotated textured quad, optionally picking a sprite-sheet cell. Particles, bursts and
 * trailers come from Util.PoolObj pools, so Stop and the removal loops must free each entry they
 * drop. When trails are on, each particle also feeds a UITrailer keyed by its uId, and a hidden
 * child UIFXTrail graphic draws those trailers from the shared trailers map.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Util;


[ExecuteInEditMode]
public class UIFXSystem : MaskableGraphic
{
    #region Nested Type

    /// <summary>
    /// Norm leaves emission to later Update calls. Burst runs one zero-length step inside Play.
    /// Prewarm forces looping and simulates the whole duration up front.
    /// </summary>
    public enum EmitType
    {
        Norm,
        Burst,
        Prewarm,
    }
    /// <summary>
    /// AsSubsys makes Play skip its own burst and stops _Update from re-adding one on loop, so only
    /// bursts passed to Burst emit.
    /// </summary>
    public enum SubEmitType
    {
        None,
        WhenBirth,
        WhenDie,
        AsSubsys,
    }

    [System.Serializable]
    public struct RangeFloat
    {
        [SerializeField] public float min;
        [SerializeField] public float max;

        public RangeFloat(float min, float max)
        {
            this.min = min;
            this.max = max;
        }
        /// <summary>
        /// Returns min without a random draw when the bounds are approximately equal, so a fixed
        /// value stays exact.
        /// </summary>
        public float Rand()
        {
            if (!Mathf.Approximately(this.min, this.max))
            {
                return Random.Range(this.min, this.max);
            }

            return this.min;
        }
    }

    [System.Serializable]
    public struct RangeColor
    {
        [SerializeField] public Color min;
        [SerializeField] public Color max;

        /// <summary>
        /// Each channel, alpha included, is drawn on its own, so the result need not lie on the
        /// line between min and max; all four channels overwrite the black start value.
        /// </summary>
        public Color Rand()
        {
            Color color = Color.black;
            color.a = Mathf.Approximately(min.a, max.a) ? min.a : Random.Range(min.a, max.a);
            color.r = Mathf.Approximately(min.r, max.r) ? min.r : Random.Range(min.r, max.r);
            color.g = Mathf.Approximately(min.g, max.g) ? min.g : Random.Range(min.g, max.g);
            color.b = Mathf.Approximately(min.b, max.b) ? min.b : Random.Range(min.b, max.b);
            return color;
        }
    }

    [System.Serializable]
    public struct OverLifeTimeValue<T>
    {
        [SerializeField]
        public float factor;
        [SerializeField]
        public T value;
    }

    /// <summary>
    /// life divides a point's age in UIFXTrail for the texture u coordinate and for the gradient
    /// lookup; scale times a point's size sets how far each ribbon edge sits from the point.
    /// </summary>
    [System.Serializable]
    public struct Trail
    {
        [SerializeField]
        public float life;
        [SerializeField]
        public float scale;
        [SerializeField]
        public float accuracy;
        [SerializeField]
        public Gradient startColor;
        [SerializeField]
        public Gradient lifeTimeGradient;
        [SerializeField]
        public Material material;
        [SerializeField]
        public Texture2D tex;
    }
    #endregion

    // 1/25=0.04
    private const float PrewarmInterval = 0.04f;

    /// <summary>
    /// Seconds that Prewarm simulates in PrewarmInterval steps; Play clamps it to 3600, and 10
    /// gives about 250 steps.
    /// </summary>
    [HideInInspector] [SerializeField] public float duration = 10f;
    /// <summary>
    /// Emit checks this cap before each spawn, and particles past it in a batch are dropped, not
    /// deferred.
    /// </summary>
    [HideInInspector] [SerializeField] public int maxParticleCount = 100;
    [HideInInspector] [SerializeField] public int countPerSec = 50;
    [HideInInspector] [SerializeField] public bool inside = true;
    [HideInInspector] [SerializeField] public Vector2 boxEmit = new Vector2(100, 100);
    [HideInInspector] [SerializeField] public Vector2 force = Vector2.zero;
    [HideInInspector] [SerializeField] public float burstDir = 90f;
    [HideInInspector] [SerializeField] public float burstAngle = 180f;

    [HideInInspector] [SerializeField] public RangeFloat lifeTime = new RangeFloat(5f, 10f);
    [HideInInspector] [SerializeField] public RangeFloat speed = new RangeFloat(100f, 500f);
    [HideInInspector] [SerializeField] public RangeFloat size = new RangeFloat(40f, 120f);
    [HideInInspector] [SerializeField] public RangeFloat rotation = new RangeFloat(0f, 360f);

    [HideInInspector] [SerializeField] public Gradient startColor;

    [HideInInspector] [SerializeField] public Gradient overLifeTimeGradient;

    [HideInInspector] [SerializeField] public AnimationCurve rotSpeed = new AnimationCurve(new Keyframe(0, 0, 0, 0), new Keyframe(1, 0, 0, 0));

    [HideInInspector] [SerializeField] public AnimationCurve sizeOverLifeTime = new AnimationCurve(new Keyframe(0, 0, 0, 1), new Keyframe(1, 1, 1, 0));

    [HideInInspector] [SerializeField] public Texture tex;

    /// <summary>
    /// x and y are the sprite-sheet columns and rows, and cycle is the number of passes through the
    /// sheet; OnPopulateMesh treats frame count and cycle as at least 1.
    /// </summary>
    [HideInInspector] [SerializeField] public int x = 1;
    [HideInInspector] [SerializeField] public int y = 1;
    [HideInInspector] [SerializeField] public int cycle = 1;
    /// <summary>
    /// Matters only when x*y is greater than 1.
    /// </summary>
    [HideInInspector] [SerializeField] public bool useanim = false;

    /// <summary>
    /// When set, _Update adds a fresh burst once all bursts have finished, unless subType is
    /// AsSubsys.
    /// </summary>
    [HideInInspector] [SerializeField] public bool loop;
    [HideInInspector] [SerializeField] public EmitType emitType;
    [HideInInspector] [SerializeField] public float startDelay;

    [HideInInspector] [SerializeField] public bool usedampen;
    [HideInInspector] [SerializeField] public AnimationCurve dampen = new AnimationCurve(new Keyframe(0, 0, 0, 1), new Keyframe(1, 1, 1, 0));
    [HideInInspector] [SerializeField] public Trail trail = new Trail() { life = 1f, scale = 1f, accuracy = 0.1f };
    [HideInInspector] [SerializeField] public SubEmitType subType;
    [HideInInspector] [SerializeField] public UIFXSystem subfx;

    /// <summary>
    /// Falls back to the built-in white texture, so particles without tex still draw in their
    /// vertex colour.
    /// </summary>
    public override Texture mainTexture
    {
        get
        {
            return tex == null ? s_WhiteTexture : tex;
        }
    }
    /// <summary>
    /// Live particles in spawn order; OnPopulateMesh emits their quads in this order.
    /// </summary>
    [System.NonSerialized]
    public List<UIParticle> particles = new List<UIParticle>();
    /// <summary>
    /// Each BurstParam stays while its Update returns true and goes back to the pool once it
    /// returns false.
    /// </summary>
    [System.NonSerialized]
    public List<BurstParam> bursts = new List<BurstParam>();

    [System.NonSerialized]
    private bool m_pause;
    /// <summary>
    /// One UITrailer per particle uId, filled by TrailParticle and read by UIFXTrail; Stop disposes
    /// and clears them all.
    /// </summary>
    [System.NonSerialized]
    public MapVector<int, UITrailer> trailers = new MapVector<int, UITrailer>();

    /// <summary>
    /// Last particle id handed out; Emit pre-increments it, so ids start at 1 after OnEnable resets
    /// it.
    /// </summary>
    [System.NonSerialized]
    private int m_uId = 0;

    [HideInInspector] [SerializeField] private bool m_usetrail;
    [System.NonSerialized]
    public UIFXTrail trailscript;
    /// <summary>
    /// Turning this on creates, once, a hidden child GameObject carrying UIFXTrail that is not
    /// saved with the scene, then binds it to the trail texture and material. Turning it off
    /// disables and unbinds it but keeps the child.
    /// </summary>
    public bool usetrail
    {
        get
        {
            return m_usetrail;
        }
        set
        {
            m_usetrail = value;
            if (m_usetrail)
            {
                if (trailscript == null)
                {
                    GameObject go = new GameObject("trail", typeof(UIFXTrail));
                    go.transform.Show(transform, true, false);
                    trailscript = go.GetComponent<UIFXTrail>();
                    go.hideFlags = HideFlags.DontSave;
                }
                trailscript.Play(this, trail.tex, trail.material);
                trailscript.enabled = true;
            }
            else
            {
                if (trailscript)
                {
                    trailscript.enabled = false;
                    trailscript.Stop();
                }
            }
        }
    }
    /// <summary>
    /// Emits once at the given matrix as a subsystem. Clearing loop and setting AsSubsys means Play
    /// only unpauses and clamps duration, and nothing restarts afterwards; the queued burst emits
    /// on the next _Update.
    /// </summary>
    public void Burst(Matrix4x4 matrix)
    {
        loop = false;
        subType = SubEmitType.AsSubsys;
        BurstParam bp = Util.PoolObj<BurstParam>.Alloc();
        bp.sys = this;
        bp.emitType = this.emitType;
        bp.matrix = matrix;
        bursts.Add(bp);
        this.Play();
    }

    /// <summary>
    /// The gradients can be null on a freshly added component, so blank ones are created before
    /// anything samples them.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();

        if (startColor == null)
        {
            startColor = new Gradient()
            {
                mode = GradientMode.Blend,
            };
        }
        if(overLifeTimeGradient == null)
        {
            overLifeTimeGradient = new Gradient()
            {
                mode = GradientMode.Blend,
            };
        }
        if (m_usetrail)
        {
            // Clears the field and assigns true through the setter, so the trail child is created
            // if missing and rebound to the current texture and material.
            usetrail = !(m_usetrail = false);
        }
        m_uId = 0;
        Play();
    }

    protected override void OnDisable()
    {
        Stop();
        base.OnDisable();
    }

    /// <summary>
    /// Each call queues one more burst alongside any existing ones, except for a subsystem, which
    /// returns before queuing.
    /// </summary>
    public void Play()
    {
        m_pause = false;
        if (duration > 3600)
        {
            duration = 3600;
        }
        if (subType == SubEmitType.AsSubsys)
        {
            return;
        }
        BurstParam bp = Util.PoolObj<BurstParam>.Alloc();
        bp.sys = this;
        bp.emitType = this.emitType;

        bursts.Add(bp);

        switch (emitType)
        {
            case EmitType.Prewarm:
                {
                    loop = true;
                    // With duration 10 this runs about 250 steps; at the 3600 cap it runs about
                    // 90000, all synchronously inside Play.
                    for (float t = 0; t < duration; t += PrewarmInterval)
                    {
                        _Update(PrewarmInterval);
                    }
                }
                break;
            case EmitType.Burst:
                {
                    // A zero-time step lets the burst produce its first batch before Play returns.
                    _Update(0f);
                }
                break;
            case EmitType.Norm:
                {
                }
                break;
        }
    }

    /// <summary>
    /// Returns every burst and particle to its pool and disposes every trailer before clearing the
    /// collections, then marks vertices dirty so the next rebuild draws nothing. The pause flag is
    /// left unchanged.
    /// </summary>
    public void Stop()
    {
        for (int i = 0; i < bursts.Count; i++)
        {
            Util.PoolObj<BurstParam>.Free(bursts[i]);
        }
        bursts.Clear();

        for (int i = 0; i < particles.Count; i++)
        {
            Util.PoolObj<UIParticle>.Free(particles[i]);
        }
        particles.Clear();

        for (var node = trailers.First; node != null; node = node.Next)
        {
            node.Value.Dispose();
        }
        trailers.Clear();

        SetVerticesDirty();
    }

    /// <summary>
    /// While true, _Update returns at once, so nothing moves or emits and the mesh is not marked
    /// dirty; Play clears it.
    /// </summary>
    public bool Pause
    {
        get
        {
            return m_pause;
        }
        set
        {
            m_pause = value;
        }
    }

    /// <summary>
    /// Spawns up to batchCount particles for a burst and stops when maxParticleCount are alive;
    /// with 98 alive, a cap of 100 and a batch of 5, only 2 are made. Each gets a fresh id, a start
    /// colour sampled at a random point of startColor, and the burst's matrix.
    /// </summary>
    internal void Emit(BurstParam param, int batchCount)
    {
        for (int i = 0; i < batchCount; i++)
        {
            if (particles.Count >= maxParticleCount)
            {
                break;
            }
            UIParticle p = Util.PoolObj<UIParticle>.Alloc();
            Color startColor = this.startColor.Evaluate(Random.Range(0f, 1f)); 
            p.Initialize(++m_uId, this, startColor, param.matrix);
            particles.Add(p);
            if (m_usetrail)
            {
                TrailParticle(p);
            }
        }
    }

    /// <summary>
    /// ExecuteInEditMode makes this run in the editor as well, stepping by Time.deltaTime.
    /// </summary>
    public void Update()
    {
        _Update(Time.deltaTime);
    }

    /// <summary>
    /// Finds or creates the trailer for the particle's uId, then adds a point with a trail colour
    /// sampled anew on every call, so the points of one trail can differ in colour.
    /// </summary>
    private void TrailParticle(UIParticle particle)
    {
        UITrailer tailer = trailers.Get(particle.uId);
        if (tailer == null)
        {
            tailer = Util.PoolObj<UITrailer>.Alloc();
            tailer.Initialize(particle.uId, this);
            trailers.Add(particle.uId, tailer);
        }
        Color col = this.trail.startColor.Evaluate(Random.Range(0f, 1f));
        tailer.TrailGen(particle, col);

    }

    private void _Update(float dt)
    {
        if(m_pause)
        {
            return;
        }
        // Both lists are walked backwards so RemoveAt does not skip the element after a removed
        // one.
        for (var i = bursts.Count - 1; i >= 0; i--)
        {
            var param = bursts[i];
            if (param.Update(dt))
            {
            }
            else
            {
                Util.PoolObj<BurstParam>.Free(param);
                bursts.RemoveAt(i);
            }
        }
        if (loop && bursts.Count <= 0 && subType != SubEmitType.AsSubsys)
        {
            BurstParam bp = Util.PoolObj<BurstParam>.Alloc();
            bp.sys = this;
            bp.emitType = this.emitType;
            bursts.Add(bp);
        }

        for (var i = particles.Count - 1; i >= 0; i--)
        {
            var p = particles[i];
            // A particle whose Update returns true is kept and, with trails on, extends its trail;
            // false returns it to the pool.
            if (p.Update(dt))
            {
                if (m_usetrail)
                {
                    TrailParticle(p);
                }
            }
            else
            {
                Util.PoolObj<UIParticle>.Free(p);
                particles.RemoveAt(i);
            }
        }

        SetVerticesDirty();
        // The trail graphic reads the same trailers, so it must rebuild whenever this one does.
        if (usetrail && trailscript)
        {
            trailscript.SetVerticesDirty();
        }
    }

    /// <summary>
    /// Builds one quad per particle. radv2 is (cos, sin) of p.rot scaled by size*scale, and the
    /// four corners are the points (±1, ±1) rotated by p.rot and scaled by that length; rot 0 with
    /// size*scale 10 gives a 20-unit square centred on pos.
    /// </summary>
    protected override void OnPopulateMesh(VertexHelper vh)
    {
        vh.Clear();
        if (particles == null)
        {
            return;
        }

        Vector2 uv0 = Vector2.zero;
        Vector2 uv1 = new Vector2(1f, 0);
        Vector2 uv2 = Vector2.one;
        Vector2 uv3 = new Vector2(0, 1f); ;
        int frame = x * y;
        if (frame < 1)
        {
            frame = 1;
        }
        // The clamp writes back to the serialized cycle field.
        if (cycle < 1)
        {
            cycle = 1;
        }

        var center = Vector3.zero;
        int bastIndex = 0;

        for (int i = 0; i < particles.Count; i++)
        {
            UIParticle p = particles[i];

            float rad = p.rot * Mathf.Deg2Rad;
            Vector2 radv2 = new Vector2(Mathf.Cos(rad), Mathf.Sin(rad)) * (p.size * p.scale);
            center.x = p.pos.x;
            center.y = p.pos.y;

            Vector3 vd0 = center + new Vector3(radv2.x - radv2.y, radv2.x + radv2.y);
            Vector3 vd1 = center - new Vector3(radv2.x - radv2.y, radv2.x + radv2.y);
            Vector3 vd2 = center + new Vector3(radv2.x + radv2.y, radv2.y - radv2.x);
            Vector3 vd3 = center - new Vector3(radv2.x + radv2.y, radv2.y - radv2.x);

            bastIndex = vh.currentVertCount;

            if (!useanim || frame == 1)
            {
                // Corners go bottom-left, bottom-right, top-right, top-left of the unrotated
                // square, matching uv0 to uv3.
                vh.AddVert(vd1, p.color, uv0);
                vh.AddVert(vd2, p.color, uv1);
                vh.AddVert(vd0, p.color, uv2);
                vh.AddVert(vd3, p.color, uv3);
            }
            else
            {
                // Picks the cell from p.life.min / p.life.max times frame*cycle, wrapped to the
                // frame count. With x=4, y=2, cycle 1 and a ratio of 0.3, RoundToInt(2.4+0.5)-1
                // gives 2: column 2 of row 0, with uv running from (0.5, 0) to (0.75, 0.5). A ratio
                // of 0 rounds to cell -1, which is held at cell 0.
                int cell = Mathf.Max(Mathf.RoundToInt((frame * cycle * p.life.min) / p.life.max + 0.5f) - 1, 0) % frame;
                // Cells are numbered row by row, with x cells to a row.
                int cellY = cell / x;
                int cellX = cell % x;
                uv0 = new Vector2(cellX * 1.0f / x, cellY * 1.0f / y);
                uv2 = new Vector2((cellX + 1) * 1.0f / x, (cellY + 1) * 1.0f / y);
                uv1 = new Vector2(uv2.x, uv0.y);
                uv3 = new Vector2(uv0.x, uv2.y);
                vh.AddVert(vd1, p.color, uv0);
                vh.AddVert(vd2, p.color, uv1);
                vh.AddVert(vd0, p.color, uv2);
                vh.AddVert(vd3, p.color, uv3);
            }

            // Two triangles over the four vertices just added, split along the bottom-left to
            // top-right diagonal.
            vh.AddTriangle(bastIndex, bastIndex + 1, bastIndex + 2);
            vh.AddTriangle(bastIndex + 2, bastIndex + 3, bastIndex + 0);
        }
    }
}
