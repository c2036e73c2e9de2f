namespace MireNia.ClassContent
{
    /// <summary>
    /// Work queued on the dispatcher that takes no arguments and returns nothing.
    /// </summary>
    public delegate void NoArgDelegate();
}
