namespace garderel
{
    // States of CustomerObj as other classes name them.
    public enum CustomerState
    {
        Wait = CustomerObj.State.Wait,
        Idieing = CustomerObj.State.AskService,
        Service = CustomerObj.State.Service,
    }
}
