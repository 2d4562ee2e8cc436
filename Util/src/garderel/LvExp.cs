namespace garderel
{
    // A level and the progress within it.
    public struct LvExp
    {
        public int lv;
        public RangeValue exp;
    }
}
