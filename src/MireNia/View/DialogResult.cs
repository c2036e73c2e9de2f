namespace MireNia.View
{
    /// <summary>
    /// Results of the add-in's own dialogs, as stored in the view model's uint fields.
    /// </summary>
    public enum DialogResult : uint
    {
        /// <summary>
        /// No replace method was chosen in DaliDeviceReplaceMethodView. ContentVm presets
        /// ReplaceAddrMethod to this value before showing the dialog; a chosen method is one of
        /// the method codes (ContentVm's default is 0x03), so the value is outside their range.
        /// </summary>
        DEVICE_REPLACE_METHOD = 0xFF,

        /// <summary>
        /// The project device takes the short address the new device has.
        /// </summary>
        DEVICE_REPLACE_KEEP_ADDRESS = 0x01,

        /// <summary>
        /// The new device gets the lost device's short address on the bus (ContentVm's default).
        /// </summary>
        DEVICE_REPLACE_COPY_ADDRESS = 0x03
    }
}
