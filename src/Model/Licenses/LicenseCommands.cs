namespace Cascade.Model.Licenses
{
    /// <summary>
    /// Codes start at 0xF0 and each one must fit a single byte.
    /// </summary>
    public enum LicenseCommands : byte
    {
        LICENSE_COMMAND_ADD = 0xF0,    // add a license
        LICENSE_COMMAND_REMOVE = 0xF1,    // remove a license
        LICENSE_COMMAND_SERIAL = 0xF2,    // get serial number

        // The names the licence manager's callers use for the same codes.
        AddLicense = LICENSE_COMMAND_ADD,
        DeleteLicense = LICENSE_COMMAND_REMOVE,
        WriteSerial = LICENSE_COMMAND_SERIAL,
    }
}
