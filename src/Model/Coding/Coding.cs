using System;
using System.Collections.Generic;
using Cascade.ViewModel;
using System.Linq;
using Cascade.Model.Coding.Bosch;
using Cascade.Model.Coding.Valderia;
using Cascade.Model.Coding.Siemens;
using Cascade.Model.Coding.Bridelix;
using Cascade.Resources;
using Cascade.Model.Testplans;
using Cascade.Model.Testplans.Valderia;
using System.Threading.Tasks;

namespace Cascade.Model.Coding
{
    public class Coding : ICoding
    {
        #region Fields

        /// <summary>
        /// Enabled codingtypes are saved in this list. SetEnabledCodingTypes should only be called once
        /// </summary>
        private List<CodeType> enabledCodeTypes;

        /// <summary>
        /// Valderia reverse variant for ValderiaID/ValderiaIDW
        /// </summary>
        public bool ValderiaReverseCode;

        private ICrInjector injector;
        private List<CodeCalulationOptions> codeCalculationOptions;

        /// <summary>
        /// Exact type of coding.
        /// This field should not be accessed directly. Use the property CodeObject or CodeType
        /// </summary>
        private CodingBase code;
        private bool areDebugOptionsEnabled;
        private bool codingEnabled;
        #endregion

        #region Properties

        /// <summary>
        /// Old code according to application data
        /// </summary>
        /// <remarks>
        /// Unrestricted string length
        /// </remarks>
        public string OldCode { get => code.OldCode; set => code.OldCode = value; }


        /// <summary>
        /// Identication strign for this coding system
        /// </summary>
        public string CodeIdentifierString => code.CodeIdentifierString;

        /// <summary>
        /// Describes the type of code
        /// </summary>
        public CodeType CodeType => code.CodeType;


        /// <summary>
        /// <see cref="ICrInjector"/> case might be used to 
        /// infer type of code for injector
        /// </summary>
        public ICrInjector InjectorForCoding
        {
            set
            {
                // Case order matters: more specific injector types must come before
                // CrInjectorBridelix and CrInjectorValderia, or a subclass would be matched by its base
                // case. Unknown injectors get InjectorCoding, so code is never null after a set.
                switch (value)
                {
                    case CrInjectorBoschSolenoid _:
                    case CrInjectorBoschPiezo _:
                    case CrInjectorBoschNew _:
                        this.code = new BoschIMA();
                        break;
                    case CrInjectorBridelixC4i _:
                        this.code = new BridelixC3i();
                        break;
                    case CrInjectorBridelixC3i _:
                        this.code = new BridelixC3i();
                        break;
                    case CrInjectorBridelix _:
                        this.code = new BridelixCoding();
                        break;
                    case CrInjectorValderia _:
                        if ((value as CrInjectorValderia).Testplan is CrTestPlanValderiaOtherDLW)
                            this.code = new ValderiaIDW();
                             else
                        {
                            // A Valderia plan that is not DLW still gets the ValderiaIDW code when it
                            // has at least one width-measuring step; otherwise the code falls back to
                            // ValderiaID.
                            if ((value as CrInjectorValderia).Testplan.Steps.OfType<CrTestPlanStepValderiaMeasureWidth>().Count() > 0)
                                this.code = new ValderiaIDW();
                            else
                                this.code = new ValderiaID();
                        }
                        break;
                    case CrInjectorSiemens _:
                        this.code = new SiemensID();
                        break;
                    default:
                        this.code = new InjectorCoding();
                        break;
                }
                // The new code object must read the injector before it is stored, so CodeType and
                // OldCode describe this injector from the start.
                this.code.InjectorForCoding = value;
                injector = value as CrInjector;
            }
            get => injector;
        }

        /// <summary>
        /// Debug Mode
        /// </summary>
        public bool DebugMode
        {
            // Forwards to the current code object only; setting a new injector creates a fresh
            // code object, so this must be set again afterwards.
            set => (code as ICoding).DebugMode = value;

        }

        /// <summary>
        /// Collection for selected codecalculation options
        /// </summary>
        public List<CodeCalulationOptions> CalculationOptions { get => codeCalculationOptions; set => codeCalculationOptions = value; }

        /// <summary>
        /// The last code computed, with its scheme, channel and result set, for the debug log.
        /// </summary>
        public string CodingData { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Sets the codingtypes that are enabled depending on the software protection
        /// </summary>
        /// <param name="manager">LicenseManager</param>
        public void SetEnabledCodingTypes(LicenseManagerViewModel manager)
        {
            // Each call rebuilds the list from scratch, so a later call replaces whatever
            // InitAsync set. areDebugOptionsEnabled is only set by InitAsync, so it is false
            // unless that ran first.
            enabledCodeTypes = new List<CodeType>();
            if (manager.IsLicensed(LicensedFeature.CodingNew)) enabledCodeTypes.Add(CodeType.BOSCH_IMA);
            if (manager.IsLicensed(LicensedFeature.CodingBosch))
            {
                enabledCodeTypes.AddRange(new List<CodeType> { CodeType.BOSCH_IMA });
            }
            if (manager.IsLicensed(LicensedFeature.CodingValderia)) enabledCodeTypes.AddRange(new List<CodeType> { CodeType.VALDERIA_ID });
            if (manager.IsLicensed(LicensedFeature.CodingBridelix))
            {
                enabledCodeTypes.Add(CodeType.BRIDELIX_C3I);
                enabledCodeTypes.Add(CodeType.BRIDELIX_C4I);
            }
            if (manager.IsLicensed(LicensedFeature.CodingValderiaWDLLR)) enabledCodeTypes.Add(CodeType.VALDERIA_IDW);
            // With debug options on, VALDERIA_ID is enabled even without a licence; it may then
            // appear twice, which Any tolerates.
            if (areDebugOptionsEnabled) enabledCodeTypes.Add(CodeType.VALDERIA_ID);
        }

        /// <summary>
        /// Fills the enabled codingtypes without a LicenseManager
        /// </summary>
        /// <returns></returns>
        private async Task InitCodeTypesAsync()
        {
            // When coding is disabled the list stays empty, so GetCode returns the no-licence
            // message for every injector.
            enabledCodeTypes = new List<CodeType>();
            if (codingEnabled)
            {
                enabledCodeTypes.AddRange(new List<CodeType>
                {
                    CodeType.BOSCH_IMA,
                    CodeType.BRIDELIX_C3I,
                    CodeType.VALDERIA_IDW
                });
                if (areDebugOptionsEnabled) enabledCodeTypes.Add(CodeType.VALDERIA_ID);
            }
        }

        /// <summary>
        /// Init asynchon
        /// </summary>
        /// <param name="CodingEnabled"></param>
        /// <param name="DebugOptionsEnabled"></param>
        /// <returns></returns>
        public async Task InitAsync(bool CodingEnabled, bool DebugOptionsEnabled)
        {
            this.codingEnabled = CodingEnabled;
            this.areDebugOptionsEnabled = DebugOptionsEnabled;
            // InitCodeTypesAsync has no awaits and completes synchronously.
            await InitCodeTypesAsync();
        }

        /// <summary>
        /// enabledCodeTypes stays null until SetEnabledCodingTypes or InitAsync runs; GetCode
        /// requires one of them first, and InjectorForCoding must be set before any property reads
        /// code.
        /// </summary>
        public Coding()
        {
            CalculationOptions = new List<CodeCalulationOptions>();
        }

        /// <summary>
        /// Returns the Code string of the injector
        /// </summary>
        /// <returns></returns>
        public string GetCode(int channel, int resultno)
        {
            // The scheme passes only if the type picked when InjectorForCoding was set is in the
            // enabled list. The name SetCodeType notwithstanding, the predicate only compares and
            // changes nothing.
            if (!enabledCodeTypes.Any(SetCodeType)) return Strings.Error_NoLicenseToCode;

            // These are copied on every call, because the code object is replaced whenever
            // InjectorForCoding is set and would otherwise lose the caller's settings.
            code.ValderiaReverseCode = ValderiaReverseCode;
            code.CalculationOptions = CalculationOptions;

            try
            {
                // An injector without a record number counts as no valid result set, so no code
                // is produced for it.
                if (InjectorForCoding.DataRecordID == 0) return Strings.Error_Resultset10;
                // The requested result set must be measured on this channel and within bounds.
                if (!code.AreAllResultsMeasured(resultno, channel)) return Strings.NoResultAvailable;
                if (!code.AreResultsValid(channel, InjectorForCoding.Testplan)) return Strings.NoTestRunAvailable;
                if (InjectorForCoding is CrInjectorBoschPiezo)
                    if (InjectorForCoding.Testplan.Steps.OfType<CrTestPlanStepMeasure>().LastOrDefault()?.Results?.LastOrDefault()?.GetChannel(channel) == null) return Strings.Error_NoValidTestrunPresent;
            }
            catch (Exception)
            {
                // Any exception from the checks above, such as a plan without the expected steps,
                // is reported as a message rather than thrown to the caller.
                return Strings.Error_HandlingInvalidPlan;
            }

            string strCodeString = (code as ICoding).GetCode(channel, resultno);
            CodingData = CodeIdentifierString + " " + channel + "/" + resultno + ": " + strCodeString;

            // An empty code from the scheme is returned as "Unknown code", so callers always get a
            // non-empty string.
            return strCodeString.Length > 0 ? strCodeString : "Unknown code";
        }

        /// <summary>
        /// Returns the Code string asynchron of the injector
        /// </summary>
        /// <returns></returns>
        public async Task<string> GetCodeAsync(int channel, int resultno)
        {
            // Runs the whole synchronous GetCode on a thread-pool thread, so the caller is not
            // blocked while results are read.
            return await Task.Run(() =>
            {
                return GetCode(channel, resultno);
            });
        }

        private bool SetCodeType(CodeType type) => type == CodeType;


        #endregion
    }
}
