namespace MireNia.ClassContent
{
    /// <summary>
    /// A node of the device-number tree: one device-number slot (Num), its text (Header,
    /// containing the localised device label) and the device assigned to it (Items).
    /// </summary>
    public class DeviceNumDataItem : GroupDataItem
    {
    }
}
