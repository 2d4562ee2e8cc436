namespace garderel
{
    // messageTip ids read through CodeStr.
    public enum CodeStrType
    {
        显示的桌位 = ClientErrorCode.Manage_StartLockTable,
    }
}
