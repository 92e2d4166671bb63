/*
 * Two enums: injector types with fixed unsigned values (zero is not defined), and the value types
 * an EEPROM setting can hold.
 */
namespace Cascade.Model
{
    //enum соотвествует libusbK.h, КЛЮЧ - USB_ParamCode.h

    public enum DetectedInjectorTypes : uint
    {
        INJECTOR_TYPE_NOTDEFINED = 0,
        INJECTOR_TYPE_SOLENOID = 1,
        INJECTRO_TYPE_PIEZO = 2
    }

    public enum EEPROMSettingTypes
    { 
        UINT,
        INT,
        DOUBLE,
        BOOL,
        STRING
    }
}
