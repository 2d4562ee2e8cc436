/*
 * UITweener subclass that blends a renderer's material color from one value to another using the
 * tween factor. Begin reuses or adds the component on a GameObject, sets it up and starts it, and
 * Awake falls back to the first Renderer in the children when none is assigned.
 */
using UnityEngine;

public class TweenColor : UITweener
{
    
	public Renderer render;
	public Color from, to;

	void Awake()
	{
	    if (!render)
	    {
	        render = GetComponentInChildren<Renderer>();
	    }
	}

    void SetTweenTarget(string nodeName)
    {
        if (!string.IsNullOrEmpty(nodeName))
        {
            var tran = this.transform.Find(nodeName);
            if (tran)
            {
                render = tran.GetComponent<Renderer>();
            }
        }
    }
    
    static public global::TweenColor Begin(GameObject go, float duration, Color from, Color to, Renderer render)
    {
        global::TweenColor comp = go.GetComponent<global::TweenColor>();
	    if (comp == null)
        {
            comp = go.AddComponent<global::TweenColor>();
        }

        // The passed renderer replaces any found in Awake, even when it is null, in which case
        // OnStep does nothing.
        comp.render = render;
        comp.duration = duration;
        comp.from = from;
        comp.to = to;
        comp.Play(true);
        return comp;
    }

    protected override void OnStep(float factor)
    {
        if (render && render.material)
        {
            // Linear blend, e.g. factor 0.25 from black to white gives 0.25 gray;
            // Renderer.material gives this renderer its own material instance.
            render.material.color = from * (1f - factor) + to * factor;
        }
    }
}
