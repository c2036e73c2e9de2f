namespace System.IO.DaliInfo
{
    /// <summary>
    /// Everything known of one device index (0 to 63) on a bus, as DaliInfo's tables hold it.
    /// </summary>
    [Serializable]
    public class DEV_INFO
    {
    }
}
