using UnityEngine;
using Util;

// An effect object taken from and given back to GameObjPool.
public class FXControl : MonoBehaviour
{
    public static FXControl Create(string name)
    {
        return Singleton<GameObjPool>.Inst().CreateObjSync(name).GetComponent<FXControl>();
    }

    public static void Destroy(FXControl fx)
    {
        Singleton<GameObjPool>.Inst().DestroyObj(fx.gameObject);
    }

    public void Play(Transform parent)
    {
        this.Show(parent);
    }
}
