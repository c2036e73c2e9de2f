namespace MainEquipmentUpdate
{
    /// <summary>
    /// Firmware of a device that can be updated; an entry of DataService.ItemBacnetDevices.
    /// </summary>
    public class FirmwareInfo
    {
    }
}
