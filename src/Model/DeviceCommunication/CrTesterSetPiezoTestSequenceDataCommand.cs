/*
 * Command that carries the piezo part of a test sequence. The constructor sets the command name
 * and action. Callers then fill the numeric properties, which Json.NET writes under the snake_case
 * names given in the attributes. The solenoid and second-coil variants use the same command name
 * from CrTesterSetTestSequenceDataCommand, so only the "piezo" action tells this payload apart
 * from them.
 */
using Newtonsoft.Json;

namespace Cascade.Model.DeviceCommunication
{
   public class CrTesterSetPiezoTestSequenceDataCommand : DeviceCommand
   {
      public CrTesterSetPiezoTestSequenceDataCommand()
      {
         this.SetPiezoMode();
      }

      /// <summary>
      /// Names the command as the piezo pulse data of the test sequence.
      /// </summary>
      private void SetPiezoMode()
      {
         Command = CrTesterSetTestSequenceDataCommand.CommandName;
         // This action string is the only value that separates this payload from the other two
         // variants that share the command name.
         Action = "piezo";
      }

      [JsonProperty("piezo_measure_delay")]
      public int PiezoMeasureDelay { get; set; }

      [JsonProperty("piezo_pulse_voltage")]
      public double PiezoVoltage { get; set; }

      /// <summary>
      /// There is one voltage for each injector, numbered 1 to 4, alongside the shared
      /// piezo_pulse_voltage above.
      /// </summary>
      [JsonProperty("piezo_pulse_injector1_voltage")]
      public double PiezoVoltageInjector1 { get; set; }

      [JsonProperty("piezo_pulse_injector2_voltage")]
      public double PiezoVoltageInjector2 { get; set; }

      [JsonProperty("piezo_pulse_injector3_voltage")]
      public double PiezoVoltageInjector3 { get; set; }

      [JsonProperty("piezo_pulse_injector4_voltage")]
      public double PiezoVoltageInjector4 { get; set; }

      [JsonProperty("piezo_pulse_current")]
      public double PiezoCurrent { get; set; }

      [JsonProperty("piezo_boost_time")]
      public double PiezoBoostTime { get; set; }

      [JsonProperty("piezo_discharge_time")]
      public double PiezoDischargeTime { get; set; }

      [JsonProperty("piezo_pulse_energy")]
      public double PiezoPulseEnergy { get; set; }
   }
}
