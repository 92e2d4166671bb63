/*
 * Handles the module's tool-menu commands: the parameter is read as a command string, and most
 * commands open a fixed file or program from the program folder through OpenToolFile. Command24
 * instead asks for an injector code and decodes it. It checks licensing, shows a modal input
 * dialog, then branches on the runtime type of CurrentInjector and builds one text result. The
 * Bosch, Valderia and Siemens branches pair decoded offsets with steps of the injector's test
 * plan, either by step name or by position, and log lookup failures to debuglogger. The collected
 * text is shown in an information dialog and also written to the console.
 */
using Cascade.Model;
using Cascade.Model.Coding;
using Cascade.Model.Coding.Bosch;
using Cascade.Model.Coding.Siemens;
using Cascade.Model.Testplans;
using Cascade.Model.Testplans.Valderia;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Windows.Threading;

namespace Cascade.ViewModel
{
    public partial class CrModuleViewModel : TestModuleViewModel, GraphInterface, ApplyAdjustments, IDialogCloseNotifier
    {
        /// <summary>
        /// Coding counts as enabled while the tester's licences allow at least one coding type.
        /// </summary>
        private bool IsCodingEnabled => Enum.GetValues(typeof(LicensedFeature)).Cast<LicensedFeature>().Any(LicenseManagerViewModel.IsLicensed);

        /// <summary>
        /// Selects the action from the command string, so every menu entry must pass one of the
        /// exact case strings. An unknown string, a non-string parameter or null matches no case,
        /// and nothing happens.
        /// </summary>
        private async void Open_Offset_Files_Tool(object parameter)
        {
            // The as cast yields null for a parameter of any other type, and a switch on a null
            // string takes no case, so such calls return without any action.
            string command = parameter as string;
            switch (command)
            {
                case "Command01":
                    OpenToolFile("File01");
                    break;
                case "Command02":
                    OpenToolFile("File02");
                    break;
                case "Command03":
                    OpenToolFile("File03");
                    break;
                case "Command04":
                    OpenToolFile("File04");
                    break;
                case "Command05":
                    OpenTool1();
                    break;
                case "Command06":
                    OpenTool2();
                    break;
                case "Command07":
                    OpenTool3();
                    break;
                case "Command08":
                    OpenTool4();
                    break;
                case "Command09":
                    break;
                case "Command10":
                    OpenTool5();
                    break;
                case "Command11":
                    OpenTool6();
                    break;
                case "Command12":
                    OpenTool7();
                    break;
                case "Command13":
                    OpenTool8();
                    break;
                case "Command14":
                    OpenTool9();
                    break;
                case "Command15":
                    OpenTool10();
                    break;
                case "Command16":
                    OpenTool11();
                    break;
                case "Command17":
                    OpenTool11();
                    break;
                case "Command18":
                    OpenTool11();
                    break;
                case "Command19":
                    OpenTool12();
                    break;
                case "Command20":
                    OpenTool13();
                    break;
                case "Command21":
                    OpenTool14();
                    break;
                case "Command22":
                    OpenTool15();
                    break;
                case "Command23":
                    OpenTool16();
                    break;
                case "Command24":
                    {
                        // Valderia injectors bypass the IsCodingEnabled check, so Valderia codes can be
                        // decoded even when coding is disabled. Every other type needs coding
                        // enabled.
                        if (!this.IsCodingEnabled && !(this.CurrentInjector is Cascade.Model.Testplans.CrInjectorValderia))
                        {
                            return;
                        }
                        // ShowModal is set to true before the dialog is shown. Only a Result that
                        // casts to 1 goes on to decoding; any other result ends the command
                        // without showing anything.
                        InputDialogViewModel inputDialog = new InputDialogViewModel();
                        inputDialog.SetMessage("Code");
                        inputDialog.ShowModal = true;
                        this.ShowDialog(inputDialog);
                        if ((int)inputDialog.Result == 1)
                        {
                            string code = inputDialog.Input;
                            // Each branch below appends to this text. An injector of no matched
                            // type, or a Bosch or Siemens injector without a plan, leaves it
                            // empty, and the information dialog then opens with an empty message.
                            string result = "";
                            // Besides the type check, both Testplan and Steps must be non-null.
                            // Otherwise nothing is decoded and result stays empty.
                            if (this.CurrentInjector is Cascade.Model.Testplans.CrInjectorBosch)
                            {
                                if (this.CurrentInjector.Testplan != null && this.CurrentInjector.Testplan.Steps != null)
                                {
                                    BoschIMA boschIma = new BoschIMA();
                                    boschIma.injector = (Cascade.Model.Testplans.CrInjectorBosch)this.CurrentInjector;
                                    // The injector is assigned to boschIma before decoding, and
                                    // its CodeType is used again below to build the description.
                                    List<BoschOffsetBase> boschOffsets = boschIma.GetBoschOffsetsFromCode(code);
                                    // The Where query is deferred, so it is re-run over the plan's
                                    // steps for every First call in the loop. Only steps with
                                    // IncludeInCsv set can match an offset.
                                    IEnumerable<Cascade.Model.Testplans.CrTestPlanStepMeasureBosch> measureSteps = this.CurrentInjector.Testplan.Steps.OfType<Cascade.Model.Testplans.CrTestPlanStepMeasureBosch>().Where(f => f.IncludeInCsv);
                                    foreach (BoschOffsetBase offset in boschOffsets)
                                    {
                                        try
                                        {
                                            // First throws when no step has the offset's name, and
                                            // the catch turns that into a "No step for" line
                                            // instead of ending the loop. Tolerance is NominalFlow
                                            // minus the offset value: a NominalFlow of 20 and an
                                            // offset of 1.5 give 18.5.
                                            Cascade.Model.Testplans.CrTestPlanStepMeasureBosch measure = measureSteps.First(s => s.Name == offset.Name);
                                            result = result + offset.Name + " = " + offset.Value + "  Tolerance = " + (measure.NominalFlow - offset.Value) + "\n";
                                        }
                                        catch (Exception)
                                        {
                                            result = result + "\nNo step for " + offset.Name + " = " + offset.Value;
                                        }
                                    }
                                    // The same description is built twice from the injector's
                                    // CodeType, once for the debug log and once to append after
                                    // the offset lines.
                                    this.debuglogger.Log(new BoschCodeBuilder(boschIma.injector.CodeType).BuildDescription(boschOffsets));
                                    result = result + "\nCode: " + new BoschCodeBuilder(boschIma.injector.CodeType).BuildDescription(boschOffsets);
                                }
                            }
                            else if (this.CurrentInjector is Cascade.Model.Testplans.CrInjectorValderia)
                            {
                                // The width-based path applies to the three DLW-style plan types.
                                // It also applies to a user plan that holds at least one
                                // width-measure step. Every other Valderia plan uses the encoder path
                                // below.
                                if (this.CurrentInjector.Testplan is Cascade.Model.Testplans.CrTestPlanValderiaOtherDLW || this.CurrentInjector.Testplan is Cascade.Model.Testplans.CrTestPlanValderiaDLWR || (this.CurrentInjector.Testplan is Cascade.Model.Testplans.CrTestPlanUser && this.CurrentInjector.Testplan.Steps.OfType<CrTestPlanStepValderiaMeasureWidth>().ToList<CrTestPlanStepValderiaMeasureWidth>().Count > 0))
                                {
                                    ValderiaMeasureContext valderiaContext = new ValderiaMeasureContext();
                                    // For code types 3 and 5 a leading "0" is added before
                                    // parsing, so an entered "1234" is parsed as "01234". The
                                    // encoder path below applies the same rule.
                                    if ((int)(this.CurrentInjector as Cascade.Model.Testplans.CrInjectorValderia).CodeType == 3 || (int)(this.CurrentInjector as Cascade.Model.Testplans.CrInjectorValderia).CodeType == 5)
                                    {
                                        code = "0" + code;
                                    }
                                    // Width steps are taken in plan order without the IncludeInCsv
                                    // filter that the other branches use.
                                    List<CrTestPlanStepValderiaMeasureWidth> widthSteps = this.CurrentInjector.Testplan.Steps.OfType<CrTestPlanStepValderiaMeasureWidth>().ToList<CrTestPlanStepValderiaMeasureWidth>();
                                    int valderiaIndex = 0;
                                    // After Reverse, factor 0 pairs with the last width step of
                                    // the plan. With steps W1, W2 and W3, W3 gets factor 0 and W1
                                    // gets factor 2.
                                    widthSteps.Reverse();
                                    try
                                    {
                                        // A malformed code (status not hex) throws here and is
                                        // logged like a missing factor.
                                        List<double> valderiaFactors = valderiaContext.ParseCode(code).Values;
                                        foreach (CrTestPlanStepValderiaMeasureWidth widthStep in widthSteps)
                                        {
                                            // If there are fewer factors than width steps, this
                                            // index throws. The catch logs it, and the lines
                                            // already built are still shown.
                                            double valderiaOffset = valderiaFactors[valderiaIndex];
                                            // Value is the step's PulseWidth plus the decoded
                                            // offset: 300 plus 2.5 gives 302.5.
                                            result = result + widthStep.Name + " Offset = " + valderiaOffset.ToString() + "  Value = " + (widthStep.PulseWidth + valderiaOffset).ToString() + "\r\n";
                                            valderiaIndex++;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        this.debuglogger.Log(ex.ToString());
                                    }
                                }
                                else
                                {
                                    ValderiaCodeEncoder valderiaEncoder = new ValderiaCodeEncoder();
                                    if ((int)(this.CurrentInjector as Cascade.Model.Testplans.CrInjectorValderia).CodeType == 3 || (int)(this.CurrentInjector as Cascade.Model.Testplans.CrInjectorValderia).CodeType == 5)
                                    {
                                        code = "0" + code;
                                    }
                                    // This parse runs outside the try below, so an exception it
                                    // raises is not caught in this method.
                                    List<double> calcFactors = valderiaEncoder.ParseCode(code).Values;
                                    // This takes steps of any type that have IncludeInCsv set, in
                                    // plan order.
                                    List<CrTestPlanStep> calcSteps = this.CurrentInjector.Testplan?.Steps.OfType<CrTestPlanStep>().Where(f => f.IncludeInCsv).ToList<CrTestPlanStep>();
                                    int calcIndex = 0;
                                    // Here the factors are reversed, not the steps, so the last
                                    // decoded factor pairs with the first step. Factors a, b and c
                                    // go to steps 0, 1 and 2 as c, b and a.
                                    calcFactors.Reverse();
                                    try
                                    {
                                        foreach (double calcValue in calcFactors)
                                        {
                                            // If there are more factors than IncludeInCsv steps, or
                                            // no plan, this index throws. The exception is only
                                            // logged, and the dialog shows the partial result.
                                            CrTestPlanStep calcStep = calcSteps[calcIndex];
                                            // Tolerance is ToleranceMeasure1 minus the factor: 10
                                            // minus 1.5 gives 8.5.
                                            result = result + calcStep.Name + " Offset = " + calcValue.ToString() + "  Tolerance = " + (calcStep.ToleranceMeasure1 - calcValue).ToString() + "\n";
                                            calcIndex++;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        this.debuglogger.Log(ex.ToString());
                                    }
                                }
                            }
                            // The code is read along the plan's coding steps, so without a plan the
                            // dialog stays empty, as for Bosch.
                            else if (this.CurrentInjector is Cascade.Model.Testplans.CrInjectorSiemens && this.CurrentInjector.Testplan != null)
                            {
                                // The code is decoded into offsets, and a second SiemensCode
                                // rebuilds a code from those offsets into str2. That rebuilt code
                                // is appended after the offset lines.
                                List<SiemensOffset> siemensOffset = new SiemensCode(this.CurrentInjector as Cascade.Model.Testplans.CrInjectorSiemens).GetOffsetsFromCode(code);
                                string str2 = new SiemensCode(this.CurrentInjector as Cascade.Model.Testplans.CrInjectorSiemens).GetCodeFromOffsets(siemensOffset);
                                // Offsets pair by position with the coding steps that have
                                // IncludeInCsv set, in plan order. The lines carry no step name.
                                List<CrTestPlanStepSiemensCoding> list5 = this.CurrentInjector.Testplan.Steps.OfType<CrTestPlanStepSiemensCoding>().Where(f => f.IncludeInCsv).ToList<CrTestPlanStepSiemensCoding>();
                                int num15 = 0;
                                try
                                {
                                    foreach (SiemensOffset current in siemensOffset)
                                    {
                                        // Unlike the other branches, the offset is added to
                                        // ToleranceMeasure1. For example, 5 plus 1.5 gives 6.5. With
                                        // fewer coding steps than offsets the index throws; as in the
                                        // other branches it is logged and the partial result shown.
                                        result = result + "Offset = " + current.OffsetValue.ToString() + "  Tolerance = " + (list5[num15].ToleranceMeasure1 + current.OffsetValue).ToString() + "\n";
                                        ++num15;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    this.debuglogger.Log(ex.ToString());
                                }
                                // This line runs after the try, so the rebuilt code is shown even
                                // when the offset loop stopped early.
                                result = result + "\n" + str2;
                            }
                            // A C4i code is a C3i code (Coding gives C4i injectors the C3i coding), so C4i
                            // injectors take the C3i branch.
                            else if (this.CurrentInjector is Cascade.Model.Testplans.CrInjectorBridelixC3i)
                            {
                                // The code is parsed, formatted back into a code string and parsed
                                // again. Parse errors here are not caught in this method.
                                CalibrationData calibrationData = new CalibrationData();
                                C3iOffsets c3iOffsets = calibrationData.ParseOffsets(code);
                                C3iOffsets c3iRefOffsets = calibrationData.ParseOffsets(calibrationData.FormatOffsets(c3iOffsets));
                                // Only BaseOffset reaches the dialog, as A0. The other fields
                                // below go to the debug log only.
                                result = result + "A0 = " + c3iOffsets.BaseOffset.ToString() + "\n";
                                this.debuglogger.Log("method_chk: " + c3iOffsets.method_chk.ToString());
                                this.debuglogger.Log("O1_400: " + c3iOffsets.Offset1At400.ToString());
                                this.debuglogger.Log("O2_400: " + c3iOffsets.Offset2At400.ToString());
                                this.debuglogger.Log("O1_800: " + c3iOffsets.Offset1At800.ToString());
                                this.debuglogger.Log("O2_800: " + c3iOffsets.Offset2At800.ToString());
                                this.debuglogger.Log("O3_800: " + c3iOffsets.Offset3At800.ToString());
                                this.debuglogger.Log("O4_800: " + c3iOffsets.Offset4At800.ToString());
                                this.debuglogger.Log("O1_pmax: " + c3iOffsets.O1_pmax.ToString());
                                this.debuglogger.Log("O2_pmax: " + c3iOffsets.O2_pmax.ToString());
                                this.debuglogger.Log("O3_pmax: " + c3iOffsets.O3_pmax.ToString());
                                this.debuglogger.Log("O4_pmax: " + c3iOffsets.O4_pmax.ToString());
                                this.debuglogger.Log("Qmin_800: " + c3iOffsets.MinFlowAt800.ToString());
                                this.debuglogger.Log("Qmax_800: " + c3iOffsets.MaxFlowAt800.ToString());
                                this.debuglogger.Log("Qmin_pmax: " + c3iOffsets.Qmin_pmax.ToString());
                                this.debuglogger.Log("Qmax_pmax: " + c3iOffsets.Qmax_pmax.ToString());
                            }
                            else if (this.CurrentInjector is Cascade.Model.Testplans.CrInjectorBridelix)
                            {
                                // The decoded factors are not matched to plan steps. They are
                                // listed with a 1-based index, so a first factor of 0.5 shows as
                                // "1: 0.5".
                                Cascade.Model.Coding.Bridelix.BridelixContext bridelixContext = new Cascade.Model.Coding.Bridelix.BridelixContext();
                                List<double> bridelixFactors = bridelixContext.Decode(code);
                                int bridelixIndex = 1;
                                foreach (double bridelixValue in bridelixFactors)
                                {
                                    result = result + bridelixIndex.ToString() + ": " + bridelixValue.ToString() + "\n";
                                    bridelixIndex++;
                                }
                            }
                            // This runs for every injector type once the input dialog returned 1,
                            // so the dialog opens even when result is empty.
                            InformationDialogViewModel vm = new InformationDialogViewModel();
                            vm.Message = result;
                            this.ShowDialog(vm);
                            // The same text also goes to standard output, which may help where the
                            // dialog is not visible.
                            Console.WriteLine(result);
                        }
                        break;
                    }
                case "Command25":
                    OpenTool17();
                    break;
            }
        }

        /// <summary>
        /// Opens a tool-menu entry: the named file or program in the program's folder, started
        /// through the shell. A missing file is logged and nothing opens.
        /// </summary>
        private void OpenToolFile(string name)
        {
            // The path is joined to the application base directory, not the current working
            // directory, so the name is found next to the program however it was started.
            try
            {
                // UseShellExecute lets the shell open the name with its associated handler: a
                // document opens in its viewer, an executable runs. Any exception from
                // Process.Start is logged, not only a missing file.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name)) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                // The exception is swallowed after logging, so the tool menu shows no message when
                // a launch fails.
                this.debuglogger.Log(ex.ToString());
            }
        }

        /// <summary>
        /// Each OpenToolN wrapper passes one fixed name to OpenToolFile, so every launch failure is
        /// logged the same way and none propagates to the command handler.
        /// </summary>
        private void OpenTool1() => OpenToolFile("Tool01");

        private void OpenTool2() => OpenToolFile("Tool02");

        private void OpenTool3() => OpenToolFile("Tool03");

        private void OpenTool4() => OpenToolFile("Tool04");

        private void OpenTool5() => OpenToolFile("Tool05");

        private void OpenTool6() => OpenToolFile("Tool06");

        private void OpenTool7() => OpenToolFile("Tool07");

        private void OpenTool8() => OpenToolFile("Tool08");

        private void OpenTool9() => OpenToolFile("Tool09");

        private void OpenTool10() => OpenToolFile("Tool10");

        /// <summary>
        /// This wrapper is reached from three menu commands, Command16, Command17 and Command18.
        /// </summary>
        private void OpenTool11() => OpenToolFile("Tool11");

        private void OpenTool12() => OpenToolFile("Tool12");

        private void OpenTool13() => OpenToolFile("Tool13");

        private void OpenTool14() => OpenToolFile("Tool14");

        private void OpenTool15() => OpenToolFile("Tool15");

        private void OpenTool16() => OpenToolFile("Tool16");

        /// <summary>
        /// Command25 uses this wrapper; as with the other tools, a failed launch is only logged.
        /// </summary>
        private void OpenTool17() => OpenToolFile("Tool17");
    }
}
