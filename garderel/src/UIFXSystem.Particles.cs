/*
 * Per-object data of a UI particle effect. UIParticle simulates one particle from its owning
 * UIFXSystem's settings. UITrailer keeps a timed trail of points behind a particle. BurstParam
 * times emission for one emitter instance and calls sys.Emit with the number of particles to spawn.
 * All are AutoRelease objects whose UnInitialize clears state for reuse, and trail points are
 * drawn from and returned to PoolObj<Point>. Sub-emitters fire through subfx.Burst with a
 * transform whose up axis follows the particle's velocity, either at birth or at death.
 */
using System;
using System.Collections.Generic;
using Util;
using UnityEngine;

// 粒子
public class UIParticle : AutoRelease
{
	private Color initColor;				// 初始颜色

	public int uId;							// 唯一ID
	public UIFXSystem.RangeFloat life;		// 生命周期
	public UIFXSystem sys;					// 粒子系统

	public float size;						// 大小
	public float scale;						// 缩放
	public Vector2 pos;						// 位置
	public Vector2 speed;					// 速度
	public float rot;						// 旋转
	public Color color;						// 颜色

	// 初始化粒子
	public void Initialize(int uId, UIFXSystem sys, Color initColor, Matrix4x4 trs)
	{
		this.uId = uId;
		this.sys = sys;
		// life is reused as a pair: min counts elapsed time up from 0, and max holds the sampled
		// lifetime.
		this.life.min = 0;
		this.life.max = sys.lifeTime.Rand();

		// 发射位置边框偏移
		if (sys.inside)
		{
			// Uniform inside the emit box centered at the origin; a boxEmit of (100, 40) gives x
			// in [-50, 50] and y in [-20, 20].
			pos.x = UnityEngine.Random.Range(-sys.boxEmit.x , sys.boxEmit.x) * 0.5f;
			pos.y = UnityEngine.Random.Range(-sys.boxEmit.y , sys.boxEmit.y) * 0.5f;
		}
		else
		{
			// The integer overload excludes 4, so one of the left, right, top or bottom edges is
			// picked with equal chance.
			switch(UnityEngine.Random.Range(0, 4))
			{
			case 0: pos = new Vector2(-sys.boxEmit.x , UnityEngine.Random.Range(-sys.boxEmit.y , sys.boxEmit.y)) * 0.5f; break;
			case 1: pos = new Vector2(sys.boxEmit.x , UnityEngine.Random.Range(-sys.boxEmit.y , sys.boxEmit.y)) * 0.5f; break;
			case 2: pos = new Vector2(UnityEngine.Random.Range(-sys.boxEmit.x , sys.boxEmit.x) , sys.boxEmit.y) * 0.5f; break;
			case 3: pos = new Vector2(UnityEngine.Random.Range(-sys.boxEmit.x , sys.boxEmit.x), -sys.boxEmit.y) * 0.5f; break;
			}
		}

		size    = sys.size.Rand() * 0.5f;
		scale   = sys.sizeOverLifeTime.Evaluate(0);

		// 粒子初始速度
		float angle = (sys.burstDir + UnityEngine.Random.Range(-sys.burstAngle, sys.burstAngle)) * Mathf.Deg2Rad;
		speed = new Vector2(Mathf.Cos(angle) , Mathf.Sin(angle)) * sys.speed.Rand();

		rot = sys.rotation.Rand();

		// 初始化颜色
		this.initColor = initColor;
		this.color = initColor;

		// 粒子矩阵变换
		pos     = trs.MultiplyPoint3x4(pos);
		speed   = trs.MultiplyVector(speed);

		// 子粒子
		if(sys.subType == UIFXSystem.SubEmitType.WhenBirth && sys.subfx != null)
		{
			// LookRotation with speed as up turns the sub-emitter's +y along this particle's
			// motion, so a sub-system burstDir of 90 follows the parent's velocity.
			trs = Matrix4x4.TRS(pos , Quaternion.LookRotation(Vector3.forward , speed) , Vector3.one);
			sys.subfx.Burst(trs);
		}
	}

	// 刷新粒子状态
	public bool Update(float deltaTime)
	{
		// Returns true while alive. Once elapsed time reaches the lifetime, it fires any death
		// sub-emitter and returns false.
		life.min += deltaTime;

		if(life.min < life.max)
		{
			float t = life.min / life.max;

			scale   = sys.sizeOverLifeTime.Evaluate(t);

			// 按作用力改变速度
			speed   += sys.force * deltaTime;

			// 按生命周期衰减速度
			if(sys.usedampen) speed *= 1 - sys.dampen.Evaluate(t);
	
			pos     += speed * deltaTime;			// 更新位置

			// rotSpeed is read as turns per second and converted to degrees.
			rot     += deltaTime * sys.rotSpeed.Evaluate(t) * 360;

			// 按生命周期改变粒子颜色
			Color c = sys.overLifeTimeGradient.Evaluate(t);
			// The gradient tints the stored starting color instead of the previous frame's color,
			// so tints never build up.
			color = c * initColor;
			return true;
		}

		// 子粒子
		if(sys.subType == UIFXSystem.SubEmitType.WhenDie && sys.subfx != null)
		{
			Matrix4x4 trs = Matrix4x4.TRS(pos , Quaternion.LookRotation(Vector3.forward , speed) , Vector3.one);
			sys.subfx.Burst(trs);
		}

		return false;
	}

	public override void UnInitialize()
	{
		sys = null;
	}
}

// 粒子轨迹
public class UITrailer : AutoRelease
{
	// 轨迹点
	public class Point : AutoRelease
	{
		public Vector2 position;
		public Vector2 dir;
		public Color color;
		public float time;
		public float size;

		public override void UnInitialize()
		{
		}
	}

	public int uId;
	public UIFXSystem sys;

	/// <summary>
	/// Points are in time order: the oldest at First, the newest at Last.
	/// </summary>
	public LinkedList<Point> points = new LinkedList<Point>();

	public void Initialize(int uId, UIFXSystem sys)
	{
		this.uId = uId;
		this.sys = sys;
	}

	// 粒子轨迹生成
	public void TrailGen(UIParticle particle, Color color)
	{
		Point point = PoolObj<Point>.Alloc();
		point.position  = particle.pos;
		point.dir       = particle.speed.normalized;
		point.time      = Time.time;
		point.color     = color;
		point.size      = particle.size * particle.scale;

		// A stopped particle normalizes to zero, so the direction falls back to up to stay
		// defined.
		if (point.dir == Vector2.zero) point.dir = Vector2.up;
		if (points.Count > 0)
		{
			Point p = points.Last.Value;
			// accuracy is compared with the squared distance, so an accuracy of 4 records a point
			// only after moving more than 2 units.
			if ((particle.pos - p.position).sqrMagnitude > particle.sys.trail.accuracy)
			{
				points.AddLast(point);
			}
			else PoolObj<Point>.Free(point);
		}
		else
		{
			points.AddLast(point);
		}
	}

	// 轨迹刷新
	public void Update()
	{
		// Points expire after trail.life seconds of Time.time. Since they are time-ordered,
		// pruning stops at the first point still young enough.
		if (points.Count > 0)
		{
			while (points.Count > 0)
			{
				Point p = points.First.Value;
				if (Time.time > p.time + sys.trail.life)
				{
					PoolObj<Point>.Free(p);
					points.RemoveFirst();
				}
				else
				{
					break;
				}
			}
		}
	}

	/// <summary>
	/// Returns every remaining point to the pool before clearing the list.
	/// </summary>
	public override void UnInitialize()
	{
		var node = points.First;
		while(node != null)
		{
			var n = node;
			node = node.Next;
			PoolObj<Point>.Free(n.Value);
		}
		points.Clear();
	}
}

// 爆发参数
public class BurstParam : AutoRelease
{
	public UIFXSystem               sys;			// 粒子系统
	public UIFXSystem.EmitType      emitType;		// 粒子爆发类型
	public Matrix4x4				matrix;			// 粒子爆发坐标

	public float                    timepassed;		// 已过时间
	public float                    accum;			// 累计发射量
	public bool                     alreadyBurst;	// 是否爆发过

	// 更新
	public bool Update(float dt)
	{
		timepassed += dt;
		if (timepassed >= sys.duration + sys.startDelay)
		{
			return false;
		}

		switch(emitType)
		{
		case UIFXSystem.EmitType.Norm:
		// Prewarm is handled exactly like Norm here.
		case UIFXSystem.EmitType.Prewarm:
			if(timepassed >= sys.startDelay)
			{
				// Carries the fraction between frames. At 30 per second and dt 0.016 the total
				// goes 0.48, 0.96, 1.44; the third frame spawns 1 and keeps 0.44.
				accum += dt * sys.countPerSec;
				int count = (int)accum;
				sys.Emit(this , count);
				accum -= count;
			}
			break;

		case UIFXSystem.EmitType.Burst:
			// Burst spawns countPerSec particles once, on the first update after the delay.
			if(!alreadyBurst && timepassed >= sys.startDelay)
			{
				alreadyBurst = true;
				sys.Emit(this , sys.countPerSec);
			}
			break;
		}
		return true;
	}

	/// <summary>
	/// Resets every field to its default so a pooled instance starts clean.
	/// </summary>
	public override void UnInitialize()
	{
		sys = null;
		emitType = UIFXSystem.EmitType.Norm;
		matrix = Matrix4x4.identity;
		timepassed = 0;
		accum = 0;
		alreadyBurst = false;
	}
}
