/*
 * Holds one award entry: an LvType category and an integer Id.
 */
namespace garderel.LSharpScript
{
    public class Award
    {
        public LvType type;
        public int Id;
    }
}
