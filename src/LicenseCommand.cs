/*
 * Defines a sealed command that carries a license string, which Json.NET reads and writes under
 * the JSON key "license" instead of the property name.
 */
using Cascade.Model;
using Newtonsoft.Json;

internal sealed class LicenseCommand : DeviceCommand
{
    // *************************************
    // ********** Private fields ***********
    // *************************************
    #region Private Fields

    private string _licenseString;

    #endregion
    // ************************************
    // ******** Public properties *********
    // ************************************
    #region Public Properties

    [JsonProperty("license")]
    public string LicenseString
    {
        get { return _licenseString; }
        // Stores any value as given, including null or empty, with no checks.
        set { _licenseString = value; }
    }

    #endregion
}
