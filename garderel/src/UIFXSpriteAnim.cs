/*
 * Plays a list of sprites on the sibling Image at fps frames per second, forward or backward. Play
 * only arms the state; Update advances a frame whenever more than 1/fps seconds have built up.
 * Once stops at either end, Loop wraps around, and Time wraps until timePass reaches time. m_image
 * is fetched in Awake, so no frame can be shown before that.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UnityEngine.UI.Image))]
public class UIFXSpriteAnim : BehaviorWrapper
{
	UnityEngine.UI.Image m_image;
	int m_curFrame = 0;
	float m_delta = 0;
	public List<Sprite> sprites;
	public float fps = 5;
	public bool forward = true;
	public bool setNativeSize = true;
	public int frameCount { get { return sprites.Count; } }
	public bool isPlaying=false;
	public bool autoPlay=false;
	public PlayType type=PlayType.Once;
	public float time=0;
	float timePass;


	public enum PlayType
	{
		Once,
		Loop,
		Time
	}
	void Awake()
	{
		m_image = GetComponent<UnityEngine.UI.Image>();
	}

	private void OnEnable()
	{
		if (autoPlay)
		{
			Play(forward, time);
		}
	}
	private void SetSprite(int idx)
	{
		m_image.sprite = sprites[idx];
		if (setNativeSize) m_image.SetNativeSize();
	}

	public void Play(bool forward = true, float time = 0)
	{
		this.isPlaying = true;
		this.forward = forward;
		// Past or at the last frame of this direction, play starts over from its first frame.
		if (forward ? m_curFrame >= frameCount - 1 : m_curFrame <= 0) m_curFrame = forward ? -1 : frameCount;
		timePass = 0;
		this.time = time;
	}

	public void Update()
	{
		_Update(Time.deltaTime);
	}

	void _Update(float dt)
	{
		if (!isPlaying || frameCount == 0)
			return;
		m_delta += dt;
		timePass += dt;
		if (m_delta > (1.0f / fps))
		{
			// Resets to 0 instead of subtracting the interval, so leftover time is dropped. At fps
			// 5 a frame advances only after more than 0.2 s.
			m_delta = 0;
			if (forward)
				m_curFrame++;
			else
				m_curFrame--;
			// In Once mode, running past either end stops playback without drawing a new sprite,
			// so the last frame stays on screen.
			if(m_curFrame >= frameCount)
			{
				if(type==PlayType.Loop || type == PlayType.Time)
				{
					m_curFrame = 0;
				}
				else
				{
					isPlaying = false;
					return;
				}
			}else if(m_curFrame < 0)
			{
				if (type == PlayType.Loop || type == PlayType.Time)
				{
					m_curFrame = frameCount - 1;
				}
				else
				{
					isPlaying = false;
					return;
				}
			}
			SetSprite(m_curFrame);
			// The Time limit is only checked when a frame is drawn, so playback ends at the first
			// frame boundary after time has passed.
			if (type == PlayType.Time)
			{
				if (timePass>=time)
				{
					isPlaying = false;
				}
					
			}
		}
	}

	public void Pause()
	{
		isPlaying = false;
	}
	/// <summary>
	/// Leaves timePass and the current frame untouched, so playback continues from where it
	/// stopped.
	/// </summary>
	public void Resume()
	{
		if (!isPlaying)
		{
			isPlaying = true;
		}
			
	}
	public void Stop()
	{
		SetSprite(m_curFrame = 0);
		isPlaying = false;
	}
	/// <summary>
	/// Play(true, 0) sets time to 0, so under PlayType.Time playback stops after its next frame.
	/// </summary>
	public void Rewind()
	{
		SetSprite(m_curFrame = 0);
		Play(true, 0);
	}
}
