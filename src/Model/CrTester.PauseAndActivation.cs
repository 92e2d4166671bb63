/*
 * Sends injector activation and test-pause commands to the tester through Communicator and awaits
 * each result, logging failures through dbg instead of passing exceptions to the caller. A static
 * constructor fills nameList with the names of injector numbers One to Four. RunTestDoneCheck sets
 * TestDoneAllowedToTrigger again after a one-second blocking delay.
 */
using Cascade.Model.Coding;
using Cascade.Model.DeviceCommunication;
using Cascade.Model.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Cascade.Model
{
	/// <summary>
	/// Derived class from CrTesterBase contains everything related to opration of Common Rail tester.
	/// </summary>
	public partial class CrTester : CrTesterBase, ICrTestHost, IDevicePoller
	{
		public async Task ChangeInjectorActivationStateAsync(Injector injector, bool state)
		{
			// A null injector throws before any command is built or sent.
			if (injector == null)
				throw new System.NullReferenceException("Improper!");

			try
			{
				var activateOrDeactivateInjectors = new ActivationCommand(state);
				// The command targets only this injector, named by its string form.
				activateOrDeactivateInjectors.Transducers.Add(injector.ToString());
				dbg.Info("Injector activation");

				var response = await Communicator.SendCommandWaitForResultAsync(activateOrDeactivateInjectors);
				if (response != null)
					dbg.Info($"{nameof(ChangeInjectorActivationStateAsync)}{injector} {state}");
			}
			catch (Exception e)
			{
				// Any exception, including a communication failure, is logged and swallowed, so
				// the returned task still completes normally.
				dbg.Info($"{nameof(ChangeInjectorActivationStateAsync)}{injector} " + e);
			}
		}

		public async Task PauseTestAsync()
		{
			try
			{
				DeviceResponse response;
				var pauseTestCommand = new PauseTestCommand();
				response = await Communicator.SendCommandWaitForResultAsync(pauseTestCommand);
				return;
			}
			catch (Exception e)
			{
				dbg.Info($"{nameof(PauseTestAsync)} " + e);
			}
		}

		#region Helpers

		static CrTester()
		{
			nameList = new List<string>()
			{
				DeviceCommand.Enums.InjectorNumber.One.ToString(),
				DeviceCommand.Enums.InjectorNumber.Two.ToString(),
				DeviceCommand.Enums.InjectorNumber.Three.ToString(),
				DeviceCommand.Enums.InjectorNumber.Four.ToString(),
			};
		}

		private void RunTestDoneCheck()
		{
			// Thread.Sleep blocks the calling thread for the whole second before the flag is set.
			Thread.Sleep(1000);
			TestDoneAllowedToTrigger = true;
		}

		#endregion Helpers
	}
}
