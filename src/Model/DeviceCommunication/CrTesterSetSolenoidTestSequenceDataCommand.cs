/*
 * Command that carries the solenoid part of a test sequence. It covers the boost, first and main
 * pulses, plus negative and close voltages. The constructor sets the command name shared with
 * CrTesterSetTestSequenceDataCommand and the "solenoid" action, and callers fill the values before
 * serialization. Every property is emitted under its attribute name, including any left at its
 * default value.
 */
using Newtonsoft.Json;

namespace Cascade.Model.DeviceCommunication
{
   public class CrTesterSetSolenoidTestSequenceDataCommand : DeviceCommand
   {
      public CrTesterSetSolenoidTestSequenceDataCommand()
      {
         this.SetSolenoidMode();
      }

      /// <summary>
      /// Names the command as the solenoid pulse data of the test sequence.
      /// </summary>
      private void SetSolenoidMode()
      {
         Command = CrTesterSetTestSequenceDataCommand.CommandName;
         Action = "solenoid";
      }

      [JsonProperty("boost_pulse_voltage")]
      public double BoostPulseVoltage { get; set; }

      [JsonProperty("boost_pulse_current")]
      public double BoostPulseCurrent { get; set; }

      /// <summary>
      /// Unlike the other widths in this class, the boost maximum width is a double, so it can be
      /// fractional.
      /// </summary>
      [JsonProperty("boost_pulse_max_width")]
      public double BoostPulseMaxWidth { get; set; }

      [JsonProperty("first_pulse_voltage")]
      public double FirstPulseVoltage { get; set; }

      [JsonProperty("first_pulse_current")]
      public double FirstPulseCurrent { get; set; }

      /// <summary>
      /// The first-pulse width and the main-pulse widths are ints.
      /// </summary>
      [JsonProperty("first_pulse_width")]
      public int FirstPulseWidth { get; set; }

      [JsonProperty("main_pulse_voltage")]
      public double MainPulseVoltage { get; set; }

      [JsonProperty("negative_pulse_voltage")]
      public double NegativePulseVoltage { get; set; }

      [JsonProperty("main_pulse_current")]
      public double MainPulseCurrent { get; set; }

      [JsonProperty("main_pulse_min_width")]
      public int MainPulseMinWidth { get; set; }

      [JsonProperty("main_pulse_shutdown_width")]
      public int MainPulseShutdownWidth { get; set; }

      [JsonProperty("close_voltage")]
      public double CloseVoltage { get; set; }
   }
}
