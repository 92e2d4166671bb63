/*
 * Command that carries the second-coil part of a test sequence. Construction sets the shared
 * command name from CrTesterSetTestSequenceDataCommand and the "second_coil" action. That action
 * is what separates it from the piezo and solenoid variants. Callers set the properties
 * afterwards, and Json.NET serializes each property under the name in its attribute.
 */
using Newtonsoft.Json;

namespace Cascade.Model.DeviceCommunication
{
   public class CrTesterSetSecondCoilTestSequenceDataCommand : DeviceCommand
   {
      public CrTesterSetSecondCoilTestSequenceDataCommand()
      {
         this.SetSecondCoilMode();
      }

      /// <summary>
      /// Names the command as the second-coil pulse data of the test sequence.
      /// </summary>
      private void SetSecondCoilMode()
      {
         Command = CrTesterSetTestSequenceDataCommand.CommandName;
         Action = "second_coil";
      }

      [JsonProperty("second_coil_boost_current")]
      public double SecondCoilBoostCurrent { get; set; }

      /// <summary>
      /// Widths and the start offset are ints, while currents and voltages are doubles, so
      /// fractional widths cannot be sent.
      /// </summary>
      [JsonProperty("second_coil_first_max_width")]
      public int SecondCoilFirstMaxWidth { get; set; }

      [JsonProperty("second_coil_high_voltage")]
      public double SecondCoilHighVoltage { get; set; }

      [JsonProperty("second_coil_first_current")]
      public double SecondCoilFirstCurrent { get; set; }

      [JsonProperty("second_coil_hold_current")]
      public double SecondCoilHoldCurrent { get; set; }

      [JsonProperty("second_coil_low_voltage")]
      public double SecondCoilLowVoltage { get; set; }

      [JsonProperty("second_coil_pulse_width")]
      public int SecondCoilPulseWidth { get; set; }

      [JsonProperty("second_coil_start_offset")]
      public int SecondCoilStartOffset { get; set; }
   }
}
