namespace TViewClient_A
{
    /// <summary>
    /// Off is zero, the default. Channel1 is 1 and Channel2 is 2.
    /// </summary>
    public enum OffZeroOne
    {
        Off =0,
        Channel1,
        Channel2,

    }
}
