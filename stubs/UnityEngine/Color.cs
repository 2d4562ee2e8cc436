// Stand-in for the Unity engine: Color, Color32, Gradient, AnimationCurve.
using System;

namespace UnityEngine
{
	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1) { }
		public static Color white => new Color(1, 1, 1);
		public static Color black => new Color(0, 0, 0);
		public static Color gray => new Color(0.5f, 0.5f, 0.5f);
		public static Color operator *(Color c, float d) => new Color(c.r * d, c.g * d, c.b * d, c.a * d);
		public static Color operator *(Color x, Color y) => new Color(x.r * y.r, x.g * y.g, x.b * y.b, x.a * y.a);
		public static Color operator +(Color x, Color y) => new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a);
		/// <summary>
		/// Exact comparison here, whereas Unity's == counts colours as equal when their components
		/// differ by under a tiny epsilon, so values apart only by rounding match in Unity but not
		/// in this stub.
		/// </summary>
		public static bool operator ==(Color x, Color y) => x.Equals(y);
		public static bool operator !=(Color x, Color y) => !x.Equals(y);
		public static Color Lerp(Color x, Color y, float t) { t = Mathf.Clamp01(t); return x + (y + x * -1) * t; }
		public static implicit operator Color(Vector4 v) => new Color(v.x, v.y, v.z, v.w);
		public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
		public override bool Equals(object o) => o is Color c && c.r == r && c.g == g && c.b == b && c.a == a;
		public override int GetHashCode() => HashCode.Combine(r, g, b, a);
		public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
	}

	public struct Color32
	{
		public byte r, g, b, a;
		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		static byte B(float f) => (byte)Math.Round(Mathf.Clamp01(f) * 255);
		public static implicit operator Color32(Color c) => new Color32(B(c.r), B(c.g), B(c.b), B(c.a));
		public static Color32 Lerp(Color32 x, Color32 y, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color32((byte)(x.r + (y.r - x.r) * t), (byte)(x.g + (y.g - x.g) * t), (byte)(x.b + (y.b - x.b) * t), (byte)(x.a + (y.a - x.a) * t));
		}
		public override string ToString() => $"RGBA({r}, {g}, {b}, {a})";
	}

	public enum GradientMode { Blend, Fixed }

	[Serializable]
	public struct GradientColorKey
	{
		public Color color;
		public float time;
	}

	[Serializable]
	public struct GradientAlphaKey
	{
		public float alpha, time;
	}

	[Serializable]
	public class Gradient
	{
		public GradientMode mode;
		public GradientColorKey[] colorKeys = { new GradientColorKey { color = Color.white }, new GradientColorKey { color = Color.white, time = 1 } };
		public GradientAlphaKey[] alphaKeys = { new GradientAlphaKey { alpha = 1 }, new GradientAlphaKey { alpha = 1, time = 1 } };

		public Color Evaluate(float time)
		{
			Key(colorKeys.Length, i => colorKeys[i].time, time, out int i0, out int i1, out float t);
			var col = Color.Lerp(colorKeys[i0].color, colorKeys[i1].color, t);
			Key(alphaKeys.Length, i => alphaKeys[i].time, time, out int a0, out int a1, out float u);
			col.a = alphaKeys[a0].alpha + (alphaKeys[a1].alpha - alphaKeys[a0].alpha) * u;
			return col;
		}

		void Key(int n, Func<int, float> at, float time, out int i0, out int i1, out float t)
		{
			i0 = 0; i1 = 0; t = 0;
			if (n == 0 || time <= at(0)) return;
			for (int i = 1; i < n; i++)
			{
				if (time <= at(i))
				{
					i0 = i - 1; i1 = i;
					t = mode == GradientMode.Fixed ? 1 : (time - at(i0)) / Math.Max(at(i) - at(i0), 1e-6f);
					if (mode == GradientMode.Fixed) i0 = i;
					return;
				}
			}
			i0 = i1 = n - 1;
		}
	}

	[Serializable]
	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }

		// Cubic Hermite between the keys, clamped outside.
		public float Evaluate(float time)
		{
			if (keys.Length == 0) return 0;
			// Outside the keys this stub always holds the end value; it has no preWrapMode or
			// postWrapMode, which Unity uses to loop or ping-pong there, with clamping only its
			// default.
			if (time <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
			{
				Keyframe a = keys[i - 1], b = keys[i];
				if (time > b.time) continue;
				float dt = b.time - a.time;
				if (dt <= 0) return b.value;
				float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
				return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * dt * a.outTangent
					+ (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * dt * b.inTangent;
			}
			return keys[keys.Length - 1].value;
		}
	}
}
