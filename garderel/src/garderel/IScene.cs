/*
 * Scene contract: enter, leave, and preload a GameObject via an IEnumerator.
 */
namespace garderel {
    public interface IScene {
        void Enter();
        void Leave();
        System.Collections.IEnumerator PreLoad(UnityEngine.GameObject go);
    }
}
