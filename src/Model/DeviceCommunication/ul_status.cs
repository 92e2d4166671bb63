/*
 * Firmware load states numbered from zero: finding the port, bootloader, chip ID, initialisation,
 * writing and checking firmware, reboot, then DONE or FAILED.
 */
namespace Cascade.Model.DeviceCommunication
{
    /// <summary>
    /// User Load State
    /// </summary>
    public enum ul_status
    {
        FIND_PORT = 0,
        ENTER_BOOTLOADER,
        SWITCH_TO_BINARY,
        GET_CHIP_ID,
        LOWLEVEL_INIT,
        UPLOAD_INIT,
        WRITE_FW,
        CHECK_FW,
        REBOOT,
        DONE,
        FAILED,
        FLASH_APPLET_UPLOAD,
        LOWLEVEL_APPLET_UPLOAD
    }
}
