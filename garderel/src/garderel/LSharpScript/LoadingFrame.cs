using UnityEngine.UI;

namespace garderel.LSharpScript
{
    // The frame shown while a map loads (LoadingManager.defaultframe).
    public class LoadingFrame : ILoadingBaseFrame
    {
        protected override Text tipText
        {
            get { return api.transform.GetComponentInChildren<Text>(); }
        }
    }
}
