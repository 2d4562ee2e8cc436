/*
 * Central cache for render resources. Shader property IDs are resolved once when the static fields
 * initialize. Shaders are looked up by name on first access and kept. A single shared gray UI
 * material is built from the cached gray2d shader.
 */
using UnityEngine;

public class RenderManager 
{
	public static readonly _Uniforms uniforms = new _Uniforms();

	public class _Uniforms {
		public readonly int _NoiseTexture = Shader.PropertyToID("_NoiseTex");
		public readonly int _DissolvePower = Shader.PropertyToID("_DissolvePower");
		public readonly int _TintColor = Shader.PropertyToID("_TintColor");
		public readonly int _Color = Shader.PropertyToID("_Color");
	}

	public static readonly _Shader shader = new _Shader();

	public class _Shader {
		private Shader m_ldiff;
		private Shader m_diffs;
		private Shader m_gray3d;
		private Shader m_gray2d;
		private Shader m_dissolve;
		private Shader m_noise;
		private Shader m_unreal;

		public Shader diff
		{
			get
			{
				// Unity's bool operator on objects is false for a null or destroyed shader, so a
				// failed or lost lookup is retried on the next access; Shader.Find returns null
				// when the shader is not in the build.
				if (!m_ldiff)
					m_ldiff = Shader.Find("Legacy Shaders/Diffuse");
				return m_ldiff;
			}
		}

		public Shader mobileDiff
		{
			get
			{
				if (!m_diffs)
					m_diffs = Shader.Find("Mobile/Diffuse");
				return m_diffs;
			}
		}

		public Shader gray3d
		{
			get
			{
				if (!m_gray3d)
					m_gray3d = Shader.Find("Custom/GrayFunc");
				return m_gray3d;
			}
		}

		public Shader gray2d
		{
			get
			{
				if (!m_gray2d)
					m_gray2d = Shader.Find("Custom/UIGray");
				return m_gray2d;
			}
		}

		public Shader dissolve
		{
			get
			{
				if (!m_dissolve)
					m_dissolve = Shader.Find("Custom/Dissolve");
				return m_dissolve;
			}
		}

		public Shader noise
		{
			get
			{
				if (!m_noise)
					m_noise = Shader.Find("Custom/SimpleGrabPassBlur");
				return m_noise;
			}
		}

		public Shader unreal
		{
			get
			{
				if (!m_unreal)
					m_unreal = Shader.Find("Custom/Unreal");
				return m_unreal;
			}
		}
	}

	public static readonly _Material material = new _Material();

	public class _Material {
		private Material m_gray2d;

		public Material gray2d {
			get {
				// One material instance is shared by every caller, so changing its properties
				// affects all users.
				if (!m_gray2d)
					m_gray2d = new Material(shader.gray2d);
				return m_gray2d;
			}
		}
	}
}
