using Cascade.Model.Coding.Bosch;
using Cascade.Model.DeviceCommunication;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Cascade.Model
{
    public class InjectorDetectionPollerHelper : DevicePollerBase, IDevicePoller
    {
        #region -------------------------------------------- Member Variables --------------------------------------------

        private CrTester crTester;
        private bool emptyPlanPolled;

        #endregion

        #region -------------------------------------------- Events --------------------------------------------

        public event EventHandler Detected;

        #endregion

        #region -------------------------------------------- Event-Handling Functions --------------------------------------------

        private void RaiseDetected()
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a null invocation.
            var temp = Detected;
            if (temp == null) return;

            var msg = EventArgs.Empty;
            temp(this, msg);
        }

        #endregion

        #region -------------------------------------------- Constructor --------------------------------------------

        public InjectorDetectionPollerHelper(CrTester tester, DeviceCommunicator com)
        {
            PollingFrequency = 16;
            this.crTester = tester;

            this.Communicator = com;
        }

        #endregion

        #region -------------------------------------------- Initialize --------------------------------------------

        // Method to initialize 'DevicePoller'
        public async Task InitializeAsync()
        {
            this.Communicator.RegisterPoller(this);
        }

        #endregion

        #region -------------------------------------------- Polling --------------------------------------------

        public override async Task Poll()
        {
            // Step 1: Poll the hardware to test if the injectors are detected
            DeviceTransducersDetectedResponse detectedResponse;
            {
                var command = new DeviceCommand { DeviceName = CrTester.DeviceName, Command = "ping_transducers" };
                detectedResponse = await this.Communicator.SendCommandWaitForResultAsync<DeviceTransducersDetectedResponse>(command);
            }

            // Step 2: Check for differences from the existing set of detected injectors
            bool differenceFound;
            {
                var detectedList = detectedResponse.Transducers;
                var existingList = crTester.Injectors.Where(i => i.IsEnabled).ToList();
                // An empty plan counts as a difference on the first poll, so it always fills the plan,
                // starts the session and raises Detected, even when the bench reports no
                // injectors; later polls with an empty plan count only when injectors are reported.
                if (existingList.Count == 0)
                {
                    differenceFound = !emptyPlanPolled || detectedList.Any();
                    emptyPlanPolled = true;
                }
                else
                {
                    differenceFound = false;

                    // Only additions are caught: an injector removed from the bench leaves the
                    // plan unchanged, and when the detected list is empty no difference is found.
                    foreach (var detectedInjector in detectedList)
                    {
                        if (existingList.Exists(i => i.Name == detectedInjector)) continue;
                        differenceFound = true;
                        break;
                    }
                }
            }

            // Step 3: If the injector detection differs from the currently-detected set, then update the UI
            if (differenceFound)
            {
                // The tester's injectors are enabled as the response lists them.
                foreach (var injector in crTester.Injectors)
                {
                    injector.IsEnabled = detectedResponse.Transducers.Contains(injector.Name);
                }

                RaiseDetected();
            }

            // The delay runs after every poll, whether or not a difference was found, and paces
            // the next one; the 16 set in the constructor is passed straight to Task.Delay as
            // milliseconds.
            await Task.Delay((Int32)PollingFrequency);
        }

        #endregion
    }
}
