using System.Collections.Generic;
using Newtonsoft.Json;

namespace Cascade.Model.DeviceCommunication
{
   public class ActivationCommand : DeviceCommand
   {
      /// <param name="isActivation">true if activation, false if deactivation</param>
      public ActivationCommand(bool isActivation)
      {
         // The flag is applied through IsActivation before Stop, so the command always carries
         // both the requested state and the stop call.
         if (isActivation) {
            this.IsActivation(trueValue: true);
         } else {
            this.IsActivation(trueValue: false);
         }

         this.Stop();
      }

      /// <summary>
      /// Order 100 places this list after members with a lower order in the serialized JSON; it
      /// stays null unless set inside the class.
      /// </summary>
      [JsonProperty("transducers", Order = 100)]
      public List<string> Transducers { get; private set; }

      /// <summary>
      /// Names the command and whether it activates or deactivates.
      /// </summary>
      private void IsActivation(bool trueValue)
      {
         Command = CommandNames.Activate;
         Action = trueValue ? "activate" : "deactivate";
      }

      /// <summary>
      /// Closes the set-up with an empty transducer list, which covers all of the device's
      /// transducers until some are added.
      /// </summary>
      private void Stop()
      {
         Transducers = new List<string>();
      }
   }
}
