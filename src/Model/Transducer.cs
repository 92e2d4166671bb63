using Newtonsoft.Json;

namespace Cascade.Model
{
    /// <summary>
    /// This class wraps a name of a transducer (sensor or actuator). The reason it exists is to make
    /// the JSON output sensor instead of just sensor name, and actuator instead of just a value for the actuator.
    /// JSON output used for exporting a test plan to the device.
    /// </summary>
    public class Transducer
    {
        /// <summary>
        /// Only one of sensor and actuator is set by the factory methods; the other stays null.
        /// </summary>
        private string sensor;
        private string actuator;
        private bool parameter;

        /// <summary>
        /// Create a sensor with the given parameter flag.
        /// </summary>
        public static Transducer CreateSensor(string name, bool parameter)
        {
            // Sets only the sensor name, so this object reads as a sensor.
            return new Transducer
            {
                Sensor = name, 
                Parameter = parameter
            };
        }

        /// <summary>
        /// Create an actuator with the given parameter flag.
        /// </summary>
        public static Transducer CreateActuator(string name, bool parameter)
        {
            // Sets only the actuator name, so this object reads as an actuator.
            return new Transducer
            {
                Actuator = name, 
                Parameter = parameter
            };
        }

        /// <summary>
        /// Sensor, only used when creating JSON.
        /// </summary>
        [JsonProperty("sensor")]
        public string Sensor
        {
            get => sensor;
            set => sensor = value;
        }

        /// <summary>
        /// Actuator, only used when creating JSON.
        /// </summary>
        [JsonProperty("actuator")]
        public string Actuator
        {
            get => actuator;
            set => actuator = value;
        }

        /// <summary>
        /// Additional information parameter, only used when creating JSON.
        /// </summary>
        [JsonProperty("parameter")]
        public bool Parameter
        {
            get => parameter;
            set => parameter = value;
        }
    }
}
