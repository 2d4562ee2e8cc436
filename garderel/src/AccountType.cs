// Third-party account kinds that ThirdpartLogin signs in with.
public enum AccountType
{
    Wechat,
}
