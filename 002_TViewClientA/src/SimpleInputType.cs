namespace TViewClient_A
{
    /// <summary>
    /// None is zero, the default. Email is 1 and IPAddress is 2.
    /// </summary>
    public enum SimpleInputType
    {
        None =0,
        Email,
        IPAddress
    }
}
