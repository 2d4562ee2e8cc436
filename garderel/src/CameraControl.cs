using UnityEngine;

// The scene camera and taps on the scene.
public class CameraControl : Singleton<CameraControl>
{
    public Camera camera3d { get; private set; }

    public void Attach(Camera camera)
    {
        camera3d = camera;
    }

    public Collider2D GetRayHit(Vector2 screenPos, int layerMask)
    {
        return Physics2D.OverlapPoint(camera3d.ScreenToWorldPoint(screenPos), layerMask);
    }
}
