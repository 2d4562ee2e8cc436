/// <summary>
/// Signed-in account; its id joins type and openId, e.g. 2 and "abc" give "2abc".
/// </summary>
public class AccountPrefs : IPrefs<AccountPrefs>
{
    public int type;
    public string openId;
    public long loginTime;

    public string GetAccountId()
    {
        return type + openId;
    }
}
