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
        DEVICE_REPLACE_METHOD = 0xFF
    }
}
