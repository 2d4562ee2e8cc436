namespace garderel.pps
{
    // Main-task ids: once the main task is this one and over, the guide bar goes away.
    public enum complete
    {
        complete_10313 = 10313,
    }
}
