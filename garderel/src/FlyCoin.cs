using UnityEngine;

// Coin effect: waits timeToBoom, then flies from the drop point to the target in timeToCollect.
public class FlyCoin : MonoBehaviour
{
    public float timeToBoom = 0.3f;
    public float timeToCollect = 0.5f;
    public float timeToStop = 0.2f;
    public float timeFlyOffset = 0.1f;
    Vector3 m_from, m_to;
    float m_startAt = -1;

    public void PlayAnmition(Vector3 from, Vector3 to)
    {
        m_from = from;
        m_to = to;
        m_startAt = Time.time;
        transform.position = from;
    }

    void Update()
    {
        if (m_startAt < 0) return;
        transform.position = m_from + (m_to - m_from) * Mathf.Clamp01((Time.time - m_startAt - timeToBoom) / timeToCollect);
    }
}
