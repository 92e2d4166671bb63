/*
 * Adds, removes and exports measurement results for the module's test plan, and reacts to dialog,
 * injector and temperature events. An added result is stored in two places: in the step's
 * ResultsList and as a row in TestPlanItems placed after the step's existing results. Removing a
 * result takes it out of both, matched by ResultNumber.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cascade.Model;
using Cascade.Model.Coding.Bosch;
using Cascade.Model.Testplans;
using Cascade.View;

namespace Cascade.ViewModel
{
    public partial class CrModuleViewModel : TestModuleViewModel, GraphInterface, ApplyAdjustments, IDialogCloseNotifier
    {
        private void AttachInjector(object sender, EventArgs e)
        {
            ApplyAdjustments(CurrentInjector, CurrentTestPlanItem.TestPlanStep);
        }

        private void UpdateInjectorState(object a)
        {
            // Like the other command handlers here, this does nothing unless the module's
            // parameters are open for editing.
            if (!IsEditParametersEnabled) return;

            // Without at least one injector on the tester, no result can be added.
            if (crTester.Injectors.Count() < 1) return;

            // The screen button passes the selected item; the keys and the F-key bar pass none
            // (the bar's view model or null), so the selection is meant.
            var controller = (a as TestPlanItemViewModel ?? SelectedTestPlanItem) as TestPlanStepViewModel;
            if (controller == null)  return;

            // A new dialog view model is created on each call and kept in the field. IsResultAdded
            // and Result are read from it once OpenDialog returns.
            resultAddingViewModel = new TestResultAddingViewModel();
            this.OpenDialog(this.resultAddingViewModel);

            if (this.resultAddingViewModel.IsResultAdded == false)
            {
                return;
            }

            var result = this.resultAddingViewModel.Result;
            this.SaveStepResult(controller, result);
            // After saving, the new result row becomes the selected item.
            SelectedTestPlanItem = result;
        }


#region Events
        public void DialogViewModel_Closed(object sender, EventArgs e)
        {
            // The cast throws if the sender is not a TestPlanSelectionBaseDialogViewModel.
            var dialog = (TestPlanSelectionBaseDialogViewModel)sender;
            if (dialog.SelectedTestPlan == null) return;

            ApplyManufacturer(dialog.SelectedTestPlan as CrManufacturer);
            // LastSearch is only replaced when the dialog has one, so an earlier search is kept
            // otherwise.
            if(dialog.LastSearch != null) LastSearch = dialog.LastSearch;
        }

        private void SaveStepResult(TestPlanStepViewModel controller, TestPlanStepResultViewModel result)
        {
            // Only measurement steps take results; for any other step type the method returns
            // before anything is changed.
            var isCrTestResult = controller.StepType == TestPlanItemViewModel.step_type.MEASUREMENT_STEP;
            if (!isCrTestResult) return;

            result.TestPlanStep = controller;

            var testPlanStepMeasure = controller.TestPlanStep as CrTestPlanStepMeasure;
            // The step's result list is created on its first result.
            if (testPlanStepMeasure.Results == null)
                testPlanStepMeasure.Results = new ResultsList();

            var simpleResult = result.GetResultForOriginalStep();

            // ResultNumber is read after AddNext, so the name and the view model carry whatever
            // number the list entry holds from then on.
            testPlanStepMeasure.Results.AddNext(simpleResult);
            // The view model keeps the number of the stored result so SelectStepMeasure can find and
            // remove the matching entry from the step's result list later.
            result.ResultNumber = simpleResult.ResultNumber;
            // The display name is a string-table prefix followed by the number, so result 3 shows
            // as that prefix plus "3".
            result.Name = string.Concat(StringTable.Get(13393), simpleResult.ResultNumber.ToString());

            var predicate = new Func<TestPlanItemViewModel, bool>(i => (i as TestPlanStepResultViewModel)?.TestPlanStep == controller);
            var measuredPlanItems = TestPlanItems.Where(predicate).ToList();

            int index;

            // The new row goes after this step's last result row, or directly after the step if it
            // has none. For a step at index 4 with results at 5 and 6, the index is 7; with no
            // results it is 5.
            if (measuredPlanItems.Any())
                index = TestPlanItems.IndexOf( measuredPlanItems.Last() ) + 1;
            else
                index = TestPlanItems.IndexOf(controller) + 1;

            // The result records the overflow temperature at the time it is saved.
            result.TemperatureOfDevice = OverFlowTemperature;

            // The insert runs through uiDispatcher so the bound list changes on the UI thread. The
            // graph is then told to refresh.
            uiDispatcher.Invoke(new Action(() => this.TestPlanItems.Insert(index, result)));
            OnGraphItemChanged();
        }

        private void SelectStepMeasure(object a)
        {
            if (!IsEditParametersEnabled) return;

            var simpleResult = (a as TestPlanItemViewModel ?? SelectedTestPlanItem) as TestPlanStepResultViewModel;
            if (simpleResult == null) return;

            // Selection moves to the row above the removed result, so a result at index 5 leaves
            // index 4 selected.
            var index = this.TestPlanItems.IndexOf(simpleResult);
            if(index > 0) index -= 1;

            SelectedTestPlanItem = this.TestPlanItems[index];

            this.TestPlanItems.Remove(simpleResult);

            // The owning step is taken from the result itself, not from the current selection.
            var testPlanStepMeasure = simpleResult.TestPlanStep.TestPlanStep as CrTestPlanStepMeasure;

            // The result is removed from both the displayed item list and the step's stored result
            // list, matched by ResultNumber.
            var measureResult =
                testPlanStepMeasure.Results.Find(i => i.ResultNumber == simpleResult.ResultNumber);

            (simpleResult.TestPlanStep.TestPlanStep as CrTestPlanStepMeasure).Results.Remove(measureResult);
        }

        private void ExportResults(object a)
        {
            if (!IsEditParametersEnabled) return;

            SaveFileDialogViewModel saveFileDialog = new SaveFileDialogViewModel();
            saveFileDialog.Filter = "Table Files (.xls)|*.xls";

            string str = "";
            // The default file name is the current time in ddMMyyyy hhmmss form followed by a
            // string-table suffix.
            str = str + DateTime.Now.ToString("ddMMyyyy hhmmss") + StringTable.Get(13965);
            saveFileDialog.FileName = str;
            saveFileDialog.Title = "Xuất biểu đồ";

            OpenDialog(saveFileDialog);

            bool? dialogResult = saveFileDialog.DialogResult;
            if (dialogResult != true) return;

            string filePath = saveFileDialog.FileName;
            var isTableFile = filePath.EndsWith(StringTable.Get(13963));

            // A table export with no result rows shows a message and stops before any file is
            // written.
            if (isTableFile && !TestPlanItems.Any(i => i is TestPlanStepResultViewModel))
            {
                str = Properties.Resources.SaveDiaLogCanNotExcute;
                var informationDialog = new InformationDialogViewModel();
                informationDialog.Message = str;
                OpenDialog(informationDialog);
                return;
            }

            System.IO.Stream stream = null;
            try
            {
                // The tester supplies the stream for the chosen path and the report is saved into
                // it. Errors are only written to standard error, and the finally block closes any
                // stream that was opened.
                stream = this.crTester.ExportTable(filePath);
                ReportSource.Save(stream);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message + ex.InnerException?.Message);
            }
            finally
            {
                if (stream != null) stream.Close();
            }
        }

        /// <summary>
        /// What F4 exports: the plan's steps with their results, as the report holds them.
        /// </summary>
        private Report.ReportViewModel ReportSource => new Report.ReportViewModel { TestPlanItems = TestPlanItems };

        private void OnTemperaturesChanged(object a, EventArgs b)
        {
            // All four thermo values are copied before the display update, so
            // CombinedFlowTemperature is re-read from a consistent set.
            this.TankTemperature = crTester.ThermoController.TankTemperature;
            this.FlowTemperature = crTester.ThermoController.FlowTemperature;
            this.OverFlowTemperature = crTester.ThermoController.OverFlowTemperature;
            this.TankStatusEnum = crTester.ThermoController.TankStatus;
            UpdateTemperatureDisplay();
        }

        /// <summary>
        /// Only a change notice is raised, so bindings re-read the combined value from the fields
        /// set above.
        /// </summary>
        private void UpdateTemperatureDisplay() => OnPropertyChanged(nameof(CombinedFlowTemperature));
#endregion

    }
}
