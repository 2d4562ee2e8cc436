/*
 * Fades a given sprite in, holds it for WaitTime seconds and fades it out, with CloseGo shown for
 * the whole sequence. ShowPlayTheGame resets the counters and starts the sequence. Update then
 * moves the alpha by Speed per second until it falls back to zero.
 */
using UnityEngine;

public class PlayGame : MonoBehaviour
{
    public SpriteRenderer m_Sprite;
    public GameObject CloseGo;
    public float Speed = 1f;
    public float WaitTime;
    float alpha;
    float m_waitTime;
    bool m_openShow;
    // Start is called before the first frame update
    void Start()
    {
    }

    public void ShowPlayTheGame(Sprite sprite)
    {
        alpha = 0;
        m_waitTime = 0;
        m_openShow = true;
        CloseGo.SetActive(true);
        m_Sprite.sprite = sprite;
        if (m_Sprite.color.a > 0)
        {
            m_Sprite.color = new Vector4(1, 1, 1, 0);
        }
    }

    // Update is called once per frame
    void Update()
    {
        //open
        if (m_openShow)
        {
            // m_waitTime stays 0 only until the fade-in ends, so this branch cannot fire again
            // during the hold or the fade-out.
            if (m_Sprite.color.a < 1 && m_waitTime == 0)
            {
                ChangeSpriteColor(Time.deltaTime * Speed);
            }
            else if (m_waitTime < WaitTime)
            {
                m_waitTime += Time.deltaTime;
            }
            else
            {
                // With no hold, m_waitTime would otherwise stay 0, and the first branch would fade
                // back in as soon as the alpha dropped below 1.
                if (WaitTime == 0)
                {
                    m_waitTime += Time.deltaTime;
                }
                ChangeSpriteColor(-Time.deltaTime * Speed);
                if (alpha <= 0)
                {
                    m_openShow = false;
                    CloseGo.SetActive(false);
                }
            }
        }
    }

    void ChangeSpriteColor(float deltaAlpha)
    {
        alpha += deltaAlpha;
        m_Sprite.color = new Vector4(1, 1, 1, alpha);
    }
}
