/*
 * Saves a Bridelix target to a per-injector file, checks injector codes typed by the user or
 * passed in, and reads a number from the user, reporting each failure in a dialog.
 * EditTargetParameters collects a result, a channel and a code in one dialog, then sends the code
 * through ApplyBridelixCode. ApplyBridelixCode runs the same length and round-trip checks as
 * EnterBridelixCode. Both store an accepted code, uppercased, in the injector's OldCode, which
 * EnterBridelixCode offers as the dialog's starting text. The methods cast CurrentInjector to
 * CrInjectorBridelix, so they expect the current injector to be of that type.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using Cascade.Model;
using Cascade.Model.Coding;
using Cascade.Model.Coding.Bridelix;
using Cascade.Model.Testplans;
using Cascade.Resources;

#endregion

namespace Cascade.ViewModel;

public partial class CrModuleViewModel : TestModuleViewModel, GraphInterface, ApplyAdjustments, IDialogCloseNotifier
{
    /// <summary>
    /// Stamps the target with the current time, serializes it into one file per injector id, and
    /// confirms with a dialog; the inner catch turns any exception into a failure dialog, so none
    /// reaches the caller.
    /// </summary>
    private void SaveBridelixTarget(BridelixTarget target)
    {
        InformationDialogViewModel c = default, f = default;
        Stream b = null;
        try
        {
            try
            {
                // This check sits inside the inner try, so a null target ends in the failure
                // dialog rather than an exception for the caller.
                if (target == null) throw new ArgumentNullException(nameof(target), StringTable.rnf(41887));
                target.Time = DateTime.Now;

                c = new InformationDialogViewModel();
                // The path is the default folder, the injector id and a fixed suffix joined with
                // no separator added between them.
                b = FileIOProvider.OpenFileForWrite(
                    string.Concat(SoftwareConfiguration.UserBridelixTargetsFolderDefaultPath, (CurrentInjector as CrInjectorBridelix).InjectorId, StringTable.rnf(41981)));
                target.Serialize(b);
                // The flush comes before the success dialog, so buffered data is written before
                // the user is told it was saved.
                b.Flush();
                c.Message = (string.Concat(new[]
                {
                    Strings.MsgTargetSaved,
                    StringTable.rnf(41866),
                    (CurrentInjector as CrInjectorBridelix).InjectorId,
                    StringTable.rnf(41866),
                    SoftwareConfiguration.UserBridelixTargetsFolderDefaultPath
                }));
                ShowDialog(c);
            }
            catch (Exception e)
            {
                f = new InformationDialogViewModel();
                f.Message = (string.Concat(Strings.MsgTargetSaveFailed, StringTable.rnf(41866), ExceptionDescriber.Describe(e)));
                ShowDialog(f);
            }
        }
        finally
        {
            // The outer finally closes the stream after either the success path or the failure
            // dialog, and skips it when opening failed and b is still null.
            if (b != null) b.Close();
        }

        // LastSearch is cleared after both a success and a failure, because the catch lets control
        // reach this line.
        LastSearch = null;
    }

    private int SelectedIndex
    {
        // The stored index is returned only when it is above 0 and below GetInt(23); for example a
        // stored 0 or a negative value reads as 1, while the setter stores any value unchecked.
        get => currentIndex2 > 0 && currentIndex2 < EmbeddedData.GetInt(23) ? currentIndex2 : 1;
        set => currentIndex2 = value;
    }

    /// <summary>
    /// Returns false on cancel, on a missing channel, result or code, or on a rejected code;
    /// lastCode and SelectedIndex are set before the code is checked, so they can change even when
    /// the method returns false.
    /// </summary>
    private bool EditTargetParameters()
    {
        TargetParametersDialogViewModel dialog = new TargetParametersDialogViewModel(ResultSelectionList, crTester.Injectors.Count);
        dialog.ShowModal = true;
        ShowDialog(dialog);
        bool confirmed = (int)dialog.Result == 1;
        if (!confirmed) return false;

        if (dialog.SelectedChannel == null || dialog.SelectedResult == null || dialog.Text.Length < 1) return false;

        // The result and channel are taken only if EvaluateInjectorCondition accepts the pair; if
        // it refuses, the code is still applied.
        if (EvaluateInjectorCondition(dialog.SelectedResult.Item1, dialog.SelectedChannel.Item1))
        {
            lastCode = dialog.SelectedResult.Item1;
            SelectedIndex = dialog.SelectedChannel.Item1;
        }

        if (!ApplyBridelixCode(dialog.Text)) return false;

        (CurrentInjector as CrInjectorBridelix).OldCode = dialog.Text;
        return true;
    }

    private bool EnterBridelixCode()
    {
        CrInjectorBridelix injector = CurrentInjector as CrInjectorBridelix;
        // A null OldCode becomes an empty string, so the input dialog always gets a string as its
        // starting text.
        if (injector.OldCode == null) injector.OldCode = "";
        // C3i and C4i injectors take codes of length GetInt(20); every other Bridelix injector takes
        // GetInt(17). The two round-trip checks below are chosen by this length, not by type.
        int codeLength = CurrentInjector is CrInjectorBridelixC3i || CurrentInjector is CrInjectorBridelixC4i
            ? EmbeddedData.GetInt(20)
            : EmbeddedData.GetInt(17);

        InputDialogViewModel dialog = new InputDialogViewModel(Strings.MsgEnterBridelixCode, injector.OldCode);
        dialog.ShowModal = true;
        ShowDialog(dialog);
        bool confirmed = (int)dialog.Result == 1;
        if (!confirmed)
        {
            // On cancel, OldCode is reset to a fixed string-table entry, and the next prompt
            // starts from that entry instead of the last code.
            injector.OldCode = StringTable.rnf(41931);
            return false;
        }

        if (dialog.Text.Length != codeLength)
        {
            ShowDialog(new InformationDialogViewModel(Strings.MsgCodeLengthWrong));
            return false;
        }

        // A code of this length is valid only if decoding it and encoding the result gives back
        // the same uppercased text, so any character the codec drops or changes makes it invalid.
        if (codeLength == EmbeddedData.GetInt(17))
        {
            BridelixContext context = BridelixContext.Instance;
            bool mismatch = context.Encode(context.Decode(dialog.Text.ToUpper())) != dialog.Text.ToUpper();
            if (mismatch)
            {
                ShowDialog(new InformationDialogViewModel(Strings.MsgCodeInvalid));
                return false;
            }
        }

        if (codeLength == EmbeddedData.GetInt(20))
        {
            // Both branches take the same steps: the code is parsed into measurement values and
            // formatted back, and it is accepted only if the formatted string equals the
            // uppercased input.
            if (CurrentInjector is CrInjectorBridelixC4i)
            {
                CalibrationData catalog = new CalibrationData();
                List<double> values = catalog.LoadMeasurementValues(dialog.Text.ToUpper());
                string formatted = catalog.BuildResultMessage(values);
                List<double> reparsed = catalog.LoadMeasurementValues(formatted);
                bool mismatch = formatted != dialog.Text.ToUpper();
                if (mismatch)
                {
                    ShowDialog(new InformationDialogViewModel(Strings.MsgCodeInvalid));
                    return false;
                }
            }
            else
            {
                CalibrationData calibration = new CalibrationData();
                List<double> values = calibration.LoadMeasurementValues(dialog.Text.ToUpper());
                string formatted = calibration.BuildResultMessage(values);
                List<double> reparsed = calibration.LoadMeasurementValues(formatted);
                bool mismatch = formatted != dialog.Text.ToUpper();
                if (mismatch)
                {
                    ShowDialog(new InformationDialogViewModel(Strings.MsgCodeInvalid));
                    return false;
                }
            }
        }

        // Only a code that passed every check is stored, always in upper case.
        injector.OldCode = dialog.Text.ToUpper();
        return true;
    }

    private bool ApplyBridelixCode(string code)
    {
        // Same rules as EnterBridelixCode, but the code comes from the caller instead of a dialog,
        // and nothing is written to the injector on failure.
        CrInjectorBridelix injector = CurrentInjector as CrInjectorBridelix;
        if (injector.OldCode == null) injector.OldCode = "";
        int codeLength = CurrentInjector is CrInjectorBridelixC3i || CurrentInjector is CrInjectorBridelixC4i
            ? EmbeddedData.GetInt(20)
            : EmbeddedData.GetInt(17);

        // The code reaches this line unchecked, so a null code throws here instead of showing a
        // dialog.
        if (code.Length != codeLength)
        {
            ShowDialog(new InformationDialogViewModel(Strings.MsgCodeLengthWrong));
            return false;
        }

        if (codeLength == EmbeddedData.GetInt(17))
        {
            BridelixContext context = BridelixContext.Instance;
            bool mismatch = context.Encode(context.Decode(code.ToUpper())) != code.ToUpper();
            if (mismatch)
            {
                ShowDialog(new InformationDialogViewModel(Strings.MsgCodeInvalid));
                return false;
            }
        }

        if (codeLength == EmbeddedData.GetInt(20))
        {
            if (CurrentInjector is CrInjectorBridelixC4i)
            {
                CalibrationData catalog = new CalibrationData();
                List<double> values = catalog.LoadMeasurementValues(code.ToUpper());
                string formatted = catalog.BuildResultMessage(values);
                List<double> reparsed = catalog.LoadMeasurementValues(formatted);
                bool mismatch = formatted != code.ToUpper();
                if (mismatch)
                {
                    ShowDialog(new InformationDialogViewModel(Strings.MsgCodeInvalid));
                    return false;
                }
            }
            else
            {
                CalibrationData calibration = new CalibrationData();
                List<double> values = calibration.LoadMeasurementValues(code.ToUpper());
                string formatted = calibration.BuildResultMessage(values);
                List<double> reparsed = calibration.LoadMeasurementValues(formatted);
                bool mismatch = formatted != code.ToUpper();
                if (mismatch)
                {
                    ShowDialog(new InformationDialogViewModel(Strings.MsgCodeInvalid));
                    return false;
                }
            }
        }

        // Nothing is written to the injector on any failure path above; only an accepted code
        // changes OldCode.
        injector.OldCode = code.ToUpper();
        return true;
    }

    /// <summary>
    /// Returns the number the user typed, or 0 when the test plan type is not 0, the text is not an
    /// integer, or EvaluateInjectorCondition rejects the value, so 0 also serves as the failure
    /// result.
    /// </summary>
    private int PromptForNumber()
    {
        int result = 0;
        InformationDialogViewModel errorDialog;
        bool blocked = (int)CurrentInjector.Testplan.TestPlanType != 0;
        if (blocked)
        {
            ShowDialog(new InformationDialogViewModel(Strings.Error_HandlingInvalidPlan));
            result = 0;
            return result;
        }

        InputDialogViewModel dialog = new InputDialogViewModel();
        dialog.Message = Strings.MsgEnterNumber;
        // The dialog's result is not checked, so whatever text it holds is parsed.
        ShowDialog(dialog);

        int value;
        try
        {
            // int.Parse fails on null, empty or non-numeric text and on values outside the int
            // range; for example "12a" or "2147483648" both reach the catch.
            value = int.Parse(dialog.Text);
        }
        catch (Exception)
        {
            errorDialog = new InformationDialogViewModel();
            errorDialog.Message = (Strings.MsgNotANumber);
            ShowDialog(errorDialog);
            result = 0;
            return result;
        }

        // The value is checked with 1 as the first argument; for example, if the condition accepts
        // 5, the method returns 5, and if it rejects 5, it returns 0.
        result = EvaluateInjectorCondition(1, value) ? value : 0;
        return result;
    }
}
