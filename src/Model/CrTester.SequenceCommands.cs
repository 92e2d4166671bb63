/*
 * Sends commands to the tester device, mostly through one-shot command objects for pump rate,
 * vacuum state, injector selection and starting or stopping a test. The test-data path compares a
 * new configuration with the current one by reflection and hands the chosen properties to an
 * overload that only logs, waits and reports success. Starting a test emits a blank settings
 * message, then checks control, the running flag and the tester state before sending. Stopping
 * sets flags first, then sends two finish-loop commands in sequence.
 */
namespace Cascade.Model
{
    using Cascade.Model.Coding;
    using Cascade.Model.DeviceCommunication;
    using Cascade.Model.Settings;
    using Cascade.ViewModel;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;

    public partial class CrTester : CrTesterBase, ICrTestHost, IDevicePoller
    {
        public async Task<bool> SetHPPumpRate(int RPM)
        {
            return await HPPumpRPMSetCommand.OneShot(this, RPM);
        }

        /// <summary>
        /// Being async void, callers cannot await completion or observe exceptions; the flag
        /// becomes 1 for true and 0 for false.
        /// </summary>
        public async void SetVacuumPumpState(bool state)
        {
            await VacuumPumpSetStateCommand.OneShot(this, state ? 1 : 0);
        }

        /// <summary>
        /// Both accessors work on isCalibrating, and setting it also raises a status change.
        /// </summary>
        public bool CanRunTest
        {
            get
            {
                bool canRun;
                canRun = this.isCalibrating;
                return canRun;
            }
            set
            {
                this.isCalibrating = value;
                OnStatusChanged();
            }
        }

        /// <summary>
        /// Writable properties whose string values differ are kept; equal ones are kept only when
        /// liveUpdate is set and the property is declared on CrTestConfiguration itself; read-only
        /// properties are always kept. A null value on either side throws at ToString.
        /// </summary>
        public async Task<bool> SetTestDataAsync(CrTestConfiguration configuration, bool liveUpdate)
        {
            List<PropertyInfo> Properties = new List<PropertyInfo>();
            foreach (PropertyInfo Property in typeof(CrTestConfiguration).GetProperties())
            {
                if (Property.CanWrite)
                {
                    Printf.PrintLine(Property.Name);
                    if ((Property.GetValue(configuration).ToString()) == (Property.GetValue(this.testConfiguration).ToString()))
                    {
                        if (liveUpdate)
                            if (Property.DeclaringType == typeof(CrTestConfiguration))
                            {
                                Properties.Add(Property);
                                Printf.PrintLine("options in list " + Property.Name);
                            }
                    }
                    else
                    {
                        Properties.Add(Property);
                    }
                }
                else
                {
                    Properties.Add(Property);
                }
            }
            return await SetTestDataAsync(configuration, Properties, liveUpdate);
        }

        /// <summary>
        /// The log and 500 ms sleep run on the thread pool, and the result is true after that wait.
        /// </summary>
        public async Task<bool> SetTestDataAsync(CrTestConfiguration configuration, List<PropertyInfo> Properties, bool liveUpdate)
        {
            await Task.Run(() =>
            {
                Printf.PrintLine("listed property not enough! ignored.", LogOption.Red);
                Thread.Sleep(500);
            }).ConfigureAwait(false);
            return true;
        }

        public async Task<bool> SelectNextInjectorAsync()
        {
            return await InjectorNextCommand.OneShot(this);
        }

        /// <summary>
        /// Returns true at once without sending anything.
        /// </summary>
        public async Task<bool> SendStaticSettings(List<SoftwareSetting> settingsToSend)
        {
            return true;
        }

        public async Task<CommandErrorResult> StartTestAsync(CrTestConfiguration configuration, bool forced)
        {
            StartTestCommand C = new StartTestCommand(configuration);
            using (ManualResetEvent ManEvent = new ManualResetEvent(false))
            {
                // The message is emitted before the checks, so it goes out even when the method
                // returns NoControl or Busy.
                Parameter PParam = new Parameter(ParameterType.PSettingsTest, StepTestType.Blank, 0, Printf.ParameterNone, "");
                this.Messages.EmitMessageByParameters(PParam);
                if (!this.IsInControl)
                    return CommandErrorResult.NoControl;
                if (this.IsTestRunning)
                    return CommandErrorResult.Busy;
                // Forced bypasses only the Idle check, not the control or running checks.
                if (this.TestState == CrTesterState.Idle || forced)
                {
                    var result = await C.OneShot(this);
                    // The test counts as active only when the send reports SEND_OK.
                    IsTestActive = result == CommandErrorResult.SEND_OK;
                    return result;
                }
            }
            return CommandErrorResult.TestNotReady;
        }

        public async Task<bool> StopTestAsync()
        {
            // A stopped test reports no done.
            IsStopped = true;
            // Cleared before the commands go out.
            TestDoneAllowedToTrigger = false;
            // With short-circuit evaluation, the second finish-loop command is sent only if the
            // first returns true.
            return await FinishLoopCommand.OneShot(this) && await StopComponentFinishLoopCommand.OneShot(this);
        }
    }
}
