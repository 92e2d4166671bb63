using System;
using Newtonsoft.Json;

namespace Cascade.Model
{
    /// <summary>
    /// Response from device
    /// </summary>
    public class DeviceResponse
    {
        //The received json string
        private string json;
        //The id of device
        private int id;
        //The return message for device
        private string response;
        //The device string
        private string device;
        //The return code
        private int code;

        /// <summary>
        /// Get or Sets Device json
        /// </summary>
        public string Json { get => json; set => json = value; }

        /// <summary>
        /// Device Response constructor
        /// </summary>
        public DeviceResponse()
        {
        }

        /// <summary>
        /// Deserializes the json response of the device
        /// </summary>
        /// <param name="responseJson"></param>
        public DeviceResponse(string responseJson)
        {
            // A failed parse leaves the fields at their defaults (Id and Code 0, strings null) but
            // keeps the raw text in Json.
            try
            {
                Json = responseJson;
                // PopulateObject fills the public properties by name, so the JSON keys must match
                // Id, Device, Response and Code.
                JsonConvert.PopulateObject(responseJson, this);
            }
            catch (Exception ex)
            {
                // The exception is logged and the raw reply reported instead of rethrown, so
                // callers always get an object back.
                ErrorLogger.Log(ExceptionDescriber.Describe(ex));
                ErrorReporter.Report(responseJson);
            }
        }

        /// <summary>
        /// gets or sets the id of device
        /// </summary>
        public int Id { get => id; set => id = value; }

        /// <summary>
        /// gets or sets response string
        /// </summary>
        public string Response { get => response; set => response = value; }

        /// <summary>
        /// gets or sets device string
        /// </summary>
        public string Device { get => device; set => device = value; }

        /// <summary>
        /// gets or sets return code
        /// </summary>
        public int Code { get => code; set => code = value; }
    }
}
