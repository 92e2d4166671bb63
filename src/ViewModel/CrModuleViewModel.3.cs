#region

using System;
using System.Collections.Generic;
using System.IO;
using Cascade.Model;
using Cascade.Model.Coding;
using Cascade.Model.Coding.Bridelix;
using Cascade.Model.Testplans;

#endregion

namespace Cascade.ViewModel;

public partial class CrModuleViewModel : TestModuleViewModel, GraphInterface, ApplyAdjustments, IDialogCloseNotifier
{
    private void SaveBridelixTarget(BridelixTarget target)
    {
        InformationDialogViewModel c = default, f = default;
        Stream b = null;
        try
        {
            try
            {
                // A null target is turned into an exception so it reaches the catch below and is
                // reported in the error dialog.
                if (target == null) throw InstanceHolder395.vtn(StringTable.rnf(41887));
                InstanceHolder376.vsb(target, Clock.ume());

                c = new InformationDialogViewModel();
                b = InstanceHolder380.vsj(InstanceHolder377.vsd(this),
                    string.Concat(InstanceHolder378.vsf(), InstanceHolder379.vsh(CurrentInjector as CrInjectorBridelix), StringTable.rnf(41981)));
                InstanceHolder381.vsl(target, b);
                InstanceHolder396.vtp(b);
                c.Message = (InstanceHolder384.vsr(new[]
                {
                    InstanceHolder382.vsn(),
                    StringTable.rnf(41866),
                    InstanceHolder379.vsh(CurrentInjector as CrInjectorBridelix),
                    StringTable.rnf(41866),
                    InstanceHolder383.vsp()
                }));
                ShowDialog(c);
            }
            catch (Exception e)
            {
                f = new InformationDialogViewModel();
                f.Message = (string.Concat(InstanceHolder385.vst(), StringTable.rnf(41866), ExceptionDescriber.Describe(e)));
                ShowDialog(f);
            }
        }
        finally
        {
            // The stream is released in finally so it is closed whether the write succeeded or the
            // error dialog was shown.
            if (b != null) InstanceHolder218.vfx(b);
        }

        // LastSearch is cleared on both the success and the failure path.
        LastSearch = null;
    }

    private int SelectedIndex
    {
        // Values outside the open range 0 to GetInt(23) read back as 1, so zero, negatives and the
        // upper bound itself all fall back to 1; the setter stores any value unchecked.
        get => currentIndex2 > 0 && currentIndex2 < EmbeddedData.GetInt(23) ? currentIndex2 : 1;
        set => currentIndex2 = value;
    }

    private bool EditTargetParameters()
    {
        TargetParametersDialogViewModel dialog = InstanceHolder398.vtt(ReportInfoProvider.ufo(this), InstanceHolder397.vtr(crTester.Injectors));
        dialog.ShowModal = true;
        ShowDialog(dialog);
        bool confirmed = (int)InstanceHolder399.vtv(dialog) == 1;
        if (!confirmed) return false;

        // Both selections and a non-empty code are required; a missing one ends the edit as not
        // confirmed.
        if (InstanceHolder400.vtx(dialog) == null || InstanceHolder401.vtz(dialog) == null || InstanceHolder402.vub(dialog).Length < 1) return false;

        // lastCode and the second value are updated only when the check on the two extracted ids
        // passes; a failed check still lets the code step below run.
        if (InstanceHolder403.vud(this, IdExtractor.svr(InstanceHolder401.vtz(dialog)), IdExtractor.svr(InstanceHolder400.vtx(dialog))))
        {
            lastCode = IdExtractor.svr(InstanceHolder401.vtz(dialog));
            InstanceHolder404.vuf(this, IdExtractor.svr(InstanceHolder400.vtx(dialog)));
        }

        // A code rejected here leaves the injector's code untouched and returns false, even if the
        // ids above were applied.
        if (!InstanceHolder405.vuh(this, InstanceHolder402.vub(dialog))) return false;

        InstanceHolder406.vuj(CurrentInjector as CrInjectorBridelix, InstanceHolder402.vub(dialog));
        return true;
    }

    private bool EnterBridelixCode()
    {
        CrInjectorBridelix injector = CurrentInjector as CrInjectorBridelix;
        // A null code on the injector is replaced with an empty string first, so the code read
        // into the dialog below is never null.
        if (InstanceHolder358.vqr(injector) == null) InstanceHolder406.vuj(injector, "");
        // C3i and C4i injectors take codes of length GetInt(20); every other Bridelix injector takes
        // GetInt(17). The two round-trip checks below are chosen by this length, not by type.
        int codeLength = CurrentInjector is CrInjectorBridelixC3i || CurrentInjector is CrInjectorBridelixC4i
            ? EmbeddedData.GetInt(20)
            : EmbeddedData.GetInt(17);

        InputDialogViewModel dialog = InstanceHolder408.vun(InstanceHolder407.vul(), InstanceHolder358.vqr(injector));
        dialog.ShowModal = true;
        ShowDialog(dialog);
        bool confirmed = (int)InstanceHolder399.vtv(dialog) == 1;
        if (!confirmed)
        {
            // On cancel the injector's code is overwritten with a table string, not left as it
            // was, and false is returned.
            InstanceHolder406.vuj(injector, StringTable.rnf(41931));
            return false;
        }

        // Length is checked before any decoding, so the round-trip checks only ever see codes of
        // the expected length.
        if (InstanceHolder409.vup(dialog).Length != codeLength)
        {
            ShowDialog(new InformationDialogViewModel(InstanceHolder410.vur()));
            return false;
        }

        if (codeLength == EmbeddedData.GetInt(17))
        {
            BridelixContext context = InstanceHolder411.vut();
            bool mismatch = InstanceHolder414.vuz(
                InstanceHolder413.vux(context, InstanceHolder412.vuv(context, InstanceHolder389.vtb(InstanceHolder409.vup(dialog)))),
                InstanceHolder389.vtb(InstanceHolder409.vup(dialog)));
            if (mismatch)
            {
                ShowDialog(new InformationDialogViewModel(InstanceHolder415.vvb()));
                return false;
            }
        }

        if (codeLength == EmbeddedData.GetInt(20))
        {
            if (CurrentInjector is CrInjectorBridelixC4i)
            {
                CurveCatalog catalog = InstanceHolder416.vvd();
                // C3i/C4i codes are checked by parsing into values, formatting back and comparing
                // to the entered code; a code that does not reproduce itself exactly is rejected.
                List<double> values = InstanceHolder417.vvf(catalog, InstanceHolder389.vtb(InstanceHolder409.vup(dialog)));
                string formatted = CurveFormatter.uca(catalog, values);
                List<double> reparsed = InstanceHolder417.vvf(catalog, formatted);
                bool mismatch = InstanceHolder414.vuz(formatted, InstanceHolder389.vtb(InstanceHolder409.vup(dialog)));
                if (mismatch)
                {
                    ShowDialog(new InformationDialogViewModel(InstanceHolder418.vvh()));
                    return false;
                }
            }
            else
            {
                CalibrationData calibration = ListCreator.uby();
                List<double> values = InstanceHolder417.vvf(calibration, InstanceHolder389.vtb(InstanceHolder409.vup(dialog)));
                string formatted = CurveFormatter.uca(calibration, values);
                List<double> reparsed = InstanceHolder417.vvf(calibration, formatted);
                bool mismatch = InstanceHolder414.vuz(formatted, InstanceHolder389.vtb(InstanceHolder409.vup(dialog)));
                if (mismatch)
                {
                    ShowDialog(new InformationDialogViewModel(InstanceHolder418.vvh()));
                    return false;
                }
            }
        }

        // The code is stored only after every check above has passed; any rejection returns false
        // with the injector's code unchanged.
        InstanceHolder406.vuj(injector, InstanceHolder389.vtb(InstanceHolder409.vup(dialog)));
        return true;
    }

    private bool ApplyBridelixCode(string code)
    {
        // Same rules as EnterBridelixCode, but the code comes from the caller instead of a dialog,
        // and nothing is written to the injector on failure.
        CrInjectorBridelix injector = CurrentInjector as CrInjectorBridelix;
        if (InstanceHolder358.vqr(injector) == null) InstanceHolder406.vuj(injector, "");
        int codeLength = CurrentInjector is CrInjectorBridelixC3i || CurrentInjector is CrInjectorBridelixC4i
            ? EmbeddedData.GetInt(20)
            : EmbeddedData.GetInt(17);

        if (code.Length != codeLength)
        {
            ShowDialog(new InformationDialogViewModel(InstanceHolder410.vur()));
            return false;
        }

        if (codeLength == EmbeddedData.GetInt(17))
        {
            BridelixContext context = InstanceHolder411.vut();
            bool mismatch = InstanceHolder414.vuz(
                InstanceHolder413.vux(context, InstanceHolder412.vuv(context, InstanceHolder389.vtb(code))),
                InstanceHolder389.vtb(code));
            if (mismatch)
            {
                ShowDialog(new InformationDialogViewModel(InstanceHolder415.vvb()));
                return false;
            }
        }

        if (codeLength == EmbeddedData.GetInt(20))
        {
            if (CurrentInjector is CrInjectorBridelixC4i)
            {
                CurveCatalog catalog = InstanceHolder416.vvd();
                List<double> values = InstanceHolder417.vvf(catalog, InstanceHolder389.vtb(code));
                string formatted = CurveFormatter.uca(catalog, values);
                List<double> reparsed = InstanceHolder417.vvf(catalog, formatted);
                bool mismatch = InstanceHolder414.vuz(formatted, InstanceHolder389.vtb(code));
                if (mismatch)
                {
                    ShowDialog(new InformationDialogViewModel(InstanceHolder418.vvh()));
                    return false;
                }
            }
            else
            {
                CalibrationData calibration = ListCreator.uby();
                List<double> values = InstanceHolder417.vvf(calibration, InstanceHolder389.vtb(code));
                string formatted = CurveFormatter.uca(calibration, values);
                List<double> reparsed = InstanceHolder417.vvf(calibration, formatted);
                bool mismatch = InstanceHolder414.vuz(formatted, InstanceHolder389.vtb(code));
                if (mismatch)
                {
                    ShowDialog(new InformationDialogViewModel(InstanceHolder418.vvh()));
                    return false;
                }
            }
        }

        InstanceHolder406.vuj(injector, InstanceHolder389.vtb(code));
        return true;
    }

    private int PromptForNumber()
    {
        int result = 0;
        InformationDialogViewModel errorDialog;
        // A non-zero state on the current injector blocks entry; the notice is shown and 0 is
        // returned without prompting.
        bool blocked = (int)InstanceHolder419.vvj(InjectorAccessor.uae(CurrentInjector)) != 0;
        if (blocked)
        {
            ShowDialog(new InformationDialogViewModel(InstanceHolder420.vvl()));
            result = 0;
            return result;
        }

        InputDialogViewModel dialog = InstanceHolder421.vvn();
        InstanceHolder423.vvr(dialog, InstanceHolder422.vvp());
        ShowDialog(dialog);

        int value;
        try
        {
            // Input that cannot be parsed shows an error dialog and yields 0 instead of throwing.
            value = InstanceHolder148.vam(InstanceHolder409.vup(dialog));
        }
        catch (Exception)
        {
            errorDialog = new InformationDialogViewModel();
            errorDialog.Message = (InstanceHolder424.vvt());
            ShowDialog(errorDialog);
            result = 0;
            return result;
        }

        // A parsed value that fails the check against 1 also yields 0, so 0 means no valid
        // selection.
        result = InstanceHolder403.vud(this, 1, value) ? value : 0;
        return result;
    }
}
