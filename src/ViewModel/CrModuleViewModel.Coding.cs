/*
 * Builds result rows for a C3i injector's test plan, opens the code dialog, configures device
 * settings and shuts the module down on disposal. GenerateC3iResults loads the manufacturer list
 * and picks an injector, preferring the one whose plan name matches the current plan. For each
 * measure step, it adds one result row per result, but only when the step has results and the step
 * row at the same position carries the same step number. ShowCodeDialog hands Coder and
 * CodingReport to the dialog, then logs Coder's coding data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Cascade.Model;
using Cascade.Model.Testplans;

namespace Cascade.ViewModel
{
	public partial class CrModuleViewModel : TestModuleViewModel, GraphInterface, ApplyAdjustments, IDialogCloseNotifier
	{
		private async void GenerateC3iResults()
		{
			CrManufacturerUser manufacturerUser = new CrManufacturerUser();
			IList<ICrManufacturer> manufacturers = await manufacturerUser.GetResultsList();
			// First throws when no manufacturer's selected injector is a C3i, so the method then
			// stops.
			CrInjector injector = manufacturers.First(a => a.SelectedInjector is CrInjectorBridelixC3i).SelectedInjector;
			Tuple<object, string> lookupResult = LoadTestPlan(TestPlanName, manufacturers);
			if (lookupResult != null)
			{
				// A manufacturer whose plan name matches the current plan overrides the C3i
				// default.
				injector = (lookupResult.Item1 as CrManufacturer).SelectedInjector;
			}
			List<CrTestPlanStep> planSteps = await injector.Testplan.GetTestPlanSteps();
			// Starts at -1 so that the first step is index 0. It counts every step, measure or
			// not, so it matches step rows by position.
			int stepIndex = -1;
			foreach (CrTestPlanStep step in planSteps)
			{
				stepIndex++;
				if (step is CrTestPlanStepMeasure)
				{
					if ((step as CrTestPlanStepMeasure).Results == null)
					{
						continue;
					}
					// Keeps the ElementAt call below within the bounds of the step rows.
					if (stepIndex > TestPlanItems.OfType<TestPlanStepViewModel>().Count() - 1)
					{
						continue;
					}
					TestPlanStepViewModel stepViewModel = TestPlanItems.OfType<TestPlanStepViewModel>().ElementAt(stepIndex);
					// A position match alone is not enough; differing step numbers skip the step.
					if (stepViewModel.TestPlanStep.TestPlanStepNo != step.TestPlanStepNo)
					{
						continue;
					}
					foreach (CrTestPlanStepResult result in (step as CrTestPlanStepMeasure).Results)
					{
						TestPlanStepResultViewModel resultViewModel = new TestPlanStepResultViewModel();
						resultViewModel.Channels.AddRange(result.Channels);
						// The result's name is "U" plus the result number, e.g. ResultNumber 3 gives
						// "U3".
						resultViewModel.Name = "U" + result.ResultNumber.ToString();
						resultViewModel.ResultNumber = result.ResultNumber;
						resultViewModel.TestPlanStep = stepViewModel;
						// Result rows go to the end, and OfType counts only step rows, so later
						// ElementAt positions stay valid.
						TestPlanItems.Add(resultViewModel);
					}
				}
			}
		}

		private async Task ShowCodeDialog()
		{
			if (Manufacturer != null)
			{
				CodeDialogViewModel codeDialog = new CodeDialogViewModel(Coder, CodingReport);
				codeDialog.Injector = Manufacturer.SelectedInjector;
				ShowDialog(codeDialog);
				debuglogger.WriteCoding(Coder.CodingData);
			}
		}

		private async Task Setup()
		{
			Settings = new SettingsViewModel();
			Settings.ModuleType = ModuleType;
			List<DeviceBase> devices = new List<DeviceBase>();
			devices.Add(crTester);
			devices.Add(crTester.MeasurementDevice);
			devices.Add(crTester.StimulationDevice);
			devices.Add(Product);
			devices.Add(modelRoot);
			await Settings.ConfigureDevices(devices);
		}

		/// <summary>
		/// The manufacturer whose selected injector's plan carries the given name, with that name;
		/// null when none does.
		/// </summary>
		private static Tuple<object, string> LoadTestPlan(string testPlanName, IEnumerable<ICrManufacturer> catalog)
		{
			// A manufacturer with no injector or plan matches when testPlanName is null.
			ICrManufacturer match = catalog.FirstOrDefault(m => m.SelectedInjector?.Testplan?.Name == testPlanName);
			return match == null ? null : new Tuple<object, string>(match, testPlanName);
		}

		/// <summary>
		/// Null when no plan is current.
		/// </summary>
		private string TestPlanName => CurrentTestPlan?.Name;

		/// <summary>
		/// The result number the code dialog codes.
		/// </summary>
		public int CodingReport { get; set; }

		public Cascade.Model.Coding.ModuleType ModuleType { get; set; }

		private async void OnDisposing(object sender)
		{
			await ShutdownAsync();
		}
	}
}
