/*
 * Holds one EEPROM setting as a name, a JSON value and its type.
 */
using Newtonsoft.Json.Linq;

namespace Cascade.Model
{
    public class EEPROMSettingsModel
    {
        public string Name;
        public JToken Value;
        public EEPROMSettingTypes Type;
    }
}
