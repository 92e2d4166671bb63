using Newtonsoft.Json;

namespace Cascade.Model.Licenses
{
    /// <summary>
    /// One licence as the tester device holds it: the licence text, under the same JSON key as in
    /// LicenseCommand.
    /// </summary>
    public class License
    {
        [JsonProperty("license")]
        public string LicenseString { get; set; }
    }
}
