/*
 * Exposes injector data for binding: the distinct result numbers found in the current injector's
 * test plan, plus the manufacturer, injector name and pulse profile name. Debug-option visibility
 * is passed on to the flow meter. The three name properties have private setters that send a
 * change notification by name, so bound views update when the class assigns them.
 */
using Cascade.Model;
using Cascade.Model.Coding;
using Cascade.Model.DeviceCommunication;
using Cascade.Model.Testplans;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Windows;

namespace Cascade.ViewModel
{
    public partial class CrModuleViewModel : TestModuleViewModel, GraphInterface, ApplyAdjustments, IDialogCloseNotifier
    {
        /// <summary>
        /// Rebuilt on every read by walking the measure steps of the current injector's test plan
        /// and their results. Each entry pairs a result number with its string form, in first-seen
        /// order.
        /// </summary>
        public List<Tuple<int, string>> ResultSelectionList
        {
            get
            {
                var List = new List<Tuple<int, string>>(); ;
                try
                {
                    IEnumerable<CrTestPlanStepMeasure> Measures = CurrentInjector.Testplan.Steps.OfType<CrTestPlanStepMeasure>();

                    foreach (CrTestPlanStepMeasure crTestPlanStepMeasure in Measures)
                    {
                        if (crTestPlanStepMeasure.Results != null)
                        {
                            foreach (var result in crTestPlanStepMeasure.Results)
                            {
                                // Duplicates are found by comparing string forms, so a result
                                // number 3 that appears in two steps gives only one entry.
                                if (List.Find(p => p.Item2 == result.ResultNumber.ToString()) == null)
                                {
                                    List.Add(new Tuple<int, string>((int)result.ResultNumber, result.ResultNumber.ToString()));
                                }
                            }
                        }
                    }
                    return List;
                }
                catch (NullReferenceException)
                {
                    // Any null reference hit while building the list, such as a missing injector
                    // or test plan, returns an empty list rather than a partial one.
                    return new List<Tuple<int, string>>();
                }
            }
        }

        public override void OnDebugOptionsVisibleChanged()
        {
            // Toggling debug options is handed on to the flow meter.
            FlowMeter.DebugOptionsVisible = DebugOptionsVisible;
        }

        public CrManufacturer Manufacturer
        {
            get
            {
                return manufacturer;
            }
            // Can only be set inside the class, and every set calls OnPropertyChanged without
            // checking whether the value changed.
            private set
            {
                manufacturer = value;
                OnPropertyChanged("Manufacturer");
            }
        }

        public string InjectorName
        {
            get
            {
                return injectorName;
            }
            private set
            {
                injectorName = value;
                OnPropertyChanged("InjectorName");
            }
        }

        public string PulseProfileName
        {
            get
            {
                return pulseProfileName;
            }
            private set
            {
                pulseProfileName = value;
                OnPropertyChanged("PulseProfileName");
            }
        }
    }
}
