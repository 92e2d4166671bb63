/*
 * Temperature status codes: zero is OK, and the rest mark invalid, fault, missing, tank heating or
 * tank cooling.
 */
namespace Cascade.Model.DeviceCommunication
{
    public enum TemperatureStatusEnum
    {
        TEMPERATURE_OK = 0,
        TEMPERATURE_INVALID,
        TEMPERATURE_FAULT,
        TEMPERATURE_MISSING,
        TEMPERATURE_TANK_HEATING,
        TEMPERATURE_TANK_COOLING
    }
}
