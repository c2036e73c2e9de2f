namespace MireNia.ViewModel
{
    /// <summary>
    /// View model of the About window.
    /// </summary>
    public class AboutVm
    {
    }
}
