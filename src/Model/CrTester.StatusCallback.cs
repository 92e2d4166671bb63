/*
 * Polls the tester for its test status, copies each injector's transducer readings and the
 * tester-wide levels into this object, and adjusts polling of the flow meter and pressure poller
 * to the reported tester state. The start-test and prepare-test commands are sent through the same
 * communicator and report success only when the device answers with code 0. Starting a test resets
 * the sequence counter that each later status poll advances by the change in pulse count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Cascade.Model.DeviceCommunication;
using Cascade.Model.Settings;

namespace Cascade.Model
{
	public partial class CrTester : CrTesterBase, ICrTestHost, IDevicePoller
	{
		private async Task LocalReadStatusCallback(CrTesterReadTestStatusResponse deviceResponse)
		{
			DeviceCommand state = new DeviceCommand { DeviceName = BaseDeviceName, Command = "Status", Action = "ReadTestStatus" };
			// The incoming deviceResponse argument is not read; a fresh status is requested.
			// Nothing is updated if the reply is missing or of another type.
			DeviceResponse response = await Communicator.SendCommandWaitForResultAsync<CrTesterReadTestStatusResponse>(state, EmbeddedData.GetInt(105)).ConfigureAwait(false);
			CrTesterReadTestStatusResponse testStatusResponse = response as CrTesterReadTestStatusResponse;
			if (testStatusResponse != null)
			{
				for (int num = 0; num < Injectors.Count; num++)
				{
					// Each injector takes the transducer status reported under its own name; a missing
					// one yields null.
					TransducerStatus transducerStatus = testStatusResponse.TransducerStatuses.FirstOrDefault((TransducerStatus x) => x.InjectorName == Injectors[num].Name);
					Injector injector = Injectors[num];
					if (transducerStatus != null)
					{
						injector.IsEnabled = transducerStatus.IsDetected;
						injector.DetectedInjectorType = transducerStatus.DetectedInjectorType;
						injector.FlowPulseCount = transducerStatus.PulseCount;
						injector.ResponseTime = transducerStatus.ResponseTime;
						injector.PulsePower = transducerStatus.PulsePower;
						injector.Resistance = transducerStatus.Resistance;
						// Only a numeric test state of 1 marks the injector as running; every
						// other value clears the flag.
						injector.IsTestRunning = (int)transducerStatus.TestState == 1;
						injector.BIPTime = transducerStatus.BIPTime;
						injector.realBIPAngle = transducerStatus.realBIPAngle;
					}
					else
					{
						// With no status for this injector, its flags are cleared and its
						// response time is set to null rather than left at the last value.
						injector.IsEnabled = false;
						injector.IsTestRunning = false;
						injector.ResponseTime = null;
					}
				}
				// The change is compared before TestState is overwritten below, so the log line is
				// written only when the state differs from the previous poll.
				if ((int)TestState != (int)testStatusResponse.CrTesterState)
				{
					DebugLogWriter.Write(this.dbg, "Tester state: " + testStatusResponse.CrTesterState);
				}
				TestState = testStatusResponse.CrTesterState;
				CrTesterState currentState = testStatusResponse.CrTesterState;
				switch (currentState)
				{
				// Flow meter polling stops here even when completion is not allowed to trigger.
				case CrTesterState.Done:
					FlowMeter.IsDevicePollingEnabled = false;
					if (TestDoneAllowedToTrigger)
					{
						await CompleteTestAsync();
					}
					break;
				case CrTesterState.Error:
				case CrTesterState.Running_wait_pressure_shutdown:
				case CrTesterState.PressureError:
				case CrTesterState.MotorError:
					// Error and shutdown states raise pressure polling to its maximum and stop
					// flow meter polling.
					pressurePoller.PollingFrequency = pressurePoller.MaxPollingfrequency;
					FlowMeter.IsDevicePollingEnabled = false;
					IsTestRunning = false;
					break;
				case CrTesterState.Idle:
				// Idle and any unlisted state restore the high flow-rate polling frequency and
				// drop pressure polling to its minimum.
				default:
					IsTestRunning = false;
					PollingFrequency = flowRateHigh;
					pressurePoller.PollingFrequency = pressurePoller.MinPollingfrequency;
					break;
				case CrTesterState.Running_main_pulses:
					if (!FlowMeter.IsDevicePollingEnabled)
					{
						FlowMeter.IsDevicePollingEnabled = true;
					}
					IsTestRunning = true;
					break;
				case CrTesterState.Paused:
				case CrTesterState.Running:
				case CrTesterState.Running_wait_motor:
				case CrTesterState.Running_wait_voltage:
				case CrTesterState.Running_wait_pressure:
				case CrTesterState.Running_prepare_pulses:
					pressurePoller.PollingFrequency = pressurePoller.MaxPollingfrequency;
					IsTestRunning = true;
					break;
				// Results_ok changes no polling or running flags.
				case CrTesterState.Results_ok:
					break;
				}
				CurrentPressurePwm = testStatusResponse.CurrentPressurePwm;
				// A missing previous count counts as 0. For example, a previous count of 40 and a
				// reported 55 give a delta of 15, so sequenceId grows by 15.
				int statusDelta = testStatusResponse.CurrentPulseCount - (CurrentPulseCount.HasValue ? CurrentPulseCount.Value : 0);
				CurrentPulseCount = testStatusResponse.CurrentPulseCount;
				sequenceId += (uint)statusDelta;
				CurrentHighVoltageLevel = testStatusResponse.CurrentHighVoltage;
				CurrentLowVoltageLevel = testStatusResponse.CurrentLowVoltage;
				ActualHighVoltageLevel = testStatusResponse.ActualHighVoltage;
				ActualLowVoltageLevel = testStatusResponse.ActualLowVoltage;
				IsTestPaused = (int)testStatusResponse.CrTesterState == EmbeddedData.GetInt(22);
				OnStatusChanged();
			}
		}

		private async Task<bool> LocalStartTestCommandAsync()
		{
			// Reset so that the pulse deltas added during status polls count from the start of
			// this test.
			sequenceId = 0u;
			currentInjector = ActiveInjector;
			DeviceCommand deviceCommand = new DeviceCommand { DeviceName = BaseDeviceName, Command = "TestWrite", Action = "StartTest" };
			// Flow meter polling is off while the start command is in flight. It is turned back on
			// only if completion may trigger, whatever the command's outcome.
			FlowMeter.IsDevicePollingEnabled = false;
			DeviceResponse deviceResponse = await Communicator.SendCommandWaitForResultAsync(deviceCommand, EmbeddedData.GetInt(105));
			if (TestDoneAllowedToTrigger)
			{
				FlowMeter.IsDevicePollingEnabled = true;
			}
			// A missing reply or any nonzero code counts as failure.
			if (deviceResponse == null || deviceResponse.Code != 0)
			{
				return false;
			}
			return true;
		}

		private async Task<bool> LocalPrepareTestCommandAsync(List<SoftwareSetting> softwareSettings)
		{
			DoorClosedDetectionCommand prepareCommand = new DoorClosedDetectionCommand { DeviceName = BaseDeviceName, Command = "PrepareTest", Action = "PrepareTest" };
			// First throws if no setting label starts with this prefix, and the cast throws unless
			// Value holds a boolean.
			prepareCommand.DoorClosedDetection = (bool)softwareSettings.First((SoftwareSetting item) => item.Label.StartsWith("prep_test_pulses_all_injectors")).Value;
			DeviceResponse deviceResponse = await Communicator.SendCommandWaitForResultAsync(prepareCommand, EmbeddedData.GetInt(105));
			if (deviceResponse == null || deviceResponse.Code != 0)
			{
				return false;
			}
			return true;
		}
	}
}
