/*
 * Non-generic base of the list contract that list items hold.
 */
public interface IListBase
{
}
