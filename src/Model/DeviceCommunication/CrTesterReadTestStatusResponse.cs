using System.Collections.Generic;
using Newtonsoft.Json;

namespace Cascade.Model.DeviceCommunication
{
   /// <summary>
   /// Snapshot of the bench during a test: set and measured voltages, pressure PWM, pulse count,
   /// and one entry per injector.
   /// </summary>
   public class CrTesterReadTestStatusResponse : DeviceResponse
   {
      /// <summary>
      /// Paired with actual_high_voltage; this is the current value reported under high_voltage,
      /// the other the measured one.
      /// </summary>
      [JsonProperty("high_voltage")]
      public double CurrentHighVoltage { get; set; }

      [JsonProperty("low_voltage")]
      public double CurrentLowVoltage { get; set; }

      [JsonProperty("actual_high_voltage")]
      public double ActualHighVoltage { get; set; }

      [JsonProperty("actual_low_voltage")]
      public double ActualLowVoltage { get; set; }

      [JsonProperty("current_pwm")]
      public double CurrentPressurePwm { get; set; }

      [JsonProperty("current_count")]
      public int CurrentPulseCount { get; set; }

      /// <summary>
      /// One TransducerStatus per injector; null if the response carries no transducers member.
      /// </summary>
      [JsonProperty("transducers")]
      public List<TransducerStatus> TransducerStatuses { get; set; }

      [JsonProperty("cr_tester_state")]
      public CrTesterState CrTesterState { get; set; }
   }

   /// <summary>
   /// Per-injector result within a test status response; the numeric fields keep the units given in
   /// their own comments.
   /// </summary>
   public class TransducerStatus
   {
      /// <summary>
      /// The Name of the injector / transducer
      /// </summary>
      [JsonProperty("injector_name")]
      public string InjectorName { get; set; }

      /// <summary>
      /// Is the transducer detected?
      /// </summary>
      [JsonProperty("is_detected")]
      public bool IsDetected { get; set; }

      /// <summary>
      /// Is the transducer currently being activated?
      /// </summary>
      [JsonProperty("is_active")]
      public bool IsActive { get; set; }

      /// <summary>
      /// Current Test State of the injector.
      /// </summary>
      [JsonProperty("test_state")]
      public InjectorTestState TestState { get; set; }

      /// <summary>
      /// Response Time in us
      /// </summary>
      [JsonProperty("response_time")]
      public int ResponseTime { get; set; }

      /// <summary>
      /// Flow in mm / s
      /// </summary>
      [JsonProperty("flow")]
      public double Flow { get; set; }

      /// <summary>
      /// Overflow in mm / s
      /// </summary>
      [JsonProperty("overflow")]
      public double Overflow { get; set; }

      /// <summary>
      /// Pulse Count
      /// </summary>
      [JsonProperty("pulse_count")]
      public int PulseCount { get; set; }

      /// <summary>
      /// Type of detected injector if Auto detection is active
      /// </summary>
      [JsonProperty("detected_type")]
      public DetectedInjectorTypes DetectedInjectorType { get; set; }

      /// <summary>
      /// Determined Pulse Power.
      /// </summary>
      [JsonProperty("pulse_power")]
      public double PulsePower { get; set; }

      /// <summary>
      /// Determined Resistance.
      /// </summary>
      [JsonProperty("resistance")]
      public double Resistance { get; set; }

      /// <summary>
      /// Determined BIP Time.
      /// </summary>
      [JsonProperty("biptime")]
      public double BIPTime { get; set; }

      /// <summary>
      /// Determined BIP Angle.
      /// </summary>
      [JsonProperty("realbipangle")]
      public double realBIPAngle { get; set; }
   }
}
