namespace garderel.LSharpScript
{
    // Script of the drop panels (AdGetFrame's "bg/@dropItemPanel", the "@drop" lists); no logic of its own.
    public class DropItemPanel : ILSharpScript
    {
    }
}
