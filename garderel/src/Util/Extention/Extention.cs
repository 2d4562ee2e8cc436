namespace Util.Extention
{
    public static class Extention
    {
        // The wrapper's script as Tt, or null.
        public static Tt As<Tt>(this BehaviorWrapper wrapper) where Tt : class
        {
            return garderel.LSharpScript.T.As<Tt>(wrapper);
        }
    }
}
