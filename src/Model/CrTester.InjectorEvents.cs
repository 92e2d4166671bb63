/*
 * Reacts to pressure and injector events on the tester and keeps its injector lists in step with
 * the device. Pressure updates and injector refreshes both clear the stored flows on every
 * attached injector, so results measured under earlier conditions are dropped. Two events use
 * lock-free subscription accessors. When an injector is updated, its piezo voltage is copied to
 * the other attached injectors before the selection handler runs. Get_Available_Injectors
 * schedules a task, reads serial numbers and classifications from the device, then sorts injectors
 * into installed, attached and offline lists, and tries to reconnect when an error occurs.
 */
using Cascade.Model.DeviceCommunication;
using Cascade.Model.Testplans;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;

namespace Cascade.Model
{
    public partial class CrTester : CrTesterBase, ICrTestHost, IDevicePoller
    {
        private void PressureChanged(object a, EventArgs b)
        {
            this.RaiseCurrentPressureChanged(pressurePoller.CurrentPressure);
            this.RaiseCurrentTargetPressureChanged(pressurePoller.CurrentTargetPressure);

            // Flows are cleared only after the new readings have been raised.
            this.InvalidateMeasurementResults();
        }

        public void InvalidateMeasurementResults()
        {
            foreach (var cInjector in this.GetAttachedInjectors())
            {
                cInjector.ClearFlows();
            };
        }

        private void OnInjectorsRefreshed(object a, EventArgs b)
        {
            this.InvalidateMeasurementResults();
        }

        public event EventHandler InjectorISAClassesChanged
        {
            add
            {
                // Combines the handler with a snapshot of the field and stores the result only if
                // the field still holds that snapshot. If another thread changed the field in the
                // meantime, CompareExchange returns the newer value and the loop retries with it.
                EventHandler cCurrent = this.injectorIsaClassesChanged;
                EventHandler cPrevious;
                do
                {
                    cPrevious = cCurrent;
                    EventHandler cCombined = (EventHandler)Delegate.Combine(cPrevious, value);
                    cCurrent = Interlocked.CompareExchange(ref this.injectorIsaClassesChanged, cCombined, cPrevious);
                } while (cCurrent != cPrevious);
            }
            remove
            {
                // Uses the same retry loop as add. Delegate.Remove returns the list unchanged when
                // the handler was not subscribed, and returns null when the last handler is
                // removed.
                EventHandler cCurrent = this.injectorIsaClassesChanged;
                EventHandler cPrevious;
                do
                {
                    cPrevious = cCurrent;
                    EventHandler cRemaining = (EventHandler)Delegate.Remove(cPrevious, value);
                    cCurrent = Interlocked.CompareExchange(ref this.injectorIsaClassesChanged, cRemaining, cPrevious);
                } while (cCurrent != cPrevious);
            }
        }

        public event EventHandler InjectorPiezoVoltagesChanged
        {
            // Uses the same compare-and-swap retry loop as InjectorISAClassesChanged.
            add
            {
                EventHandler cCurrent = this.injectorPiezoVoltagesChanged;
                EventHandler cPrevious;
                do
                {
                    cPrevious = cCurrent;
                    EventHandler cCombined = (EventHandler)Delegate.Combine(cPrevious, value);
                    cCurrent = Interlocked.CompareExchange(ref this.injectorPiezoVoltagesChanged, cCombined, cPrevious);
                } while (cCurrent != cPrevious);
            }
            remove
            {
                EventHandler cCurrent = this.injectorPiezoVoltagesChanged;
                EventHandler cPrevious;
                do
                {
                    cPrevious = cCurrent;
                    EventHandler cRemaining = (EventHandler)Delegate.Remove(cPrevious, value);
                    cCurrent = Interlocked.CompareExchange(ref this.injectorPiezoVoltagesChanged, cRemaining, cPrevious);
                } while (cCurrent != cPrevious);
            }
        }

        private void RaisePiezoVoltagesChanged(object a, EventArgs b)
        {
            // The field is copied to a local first, so an unsubscribe on another thread between
            // the null check and the call cannot leave a null delegate to invoke. The event args
            // are passed on as null.
            EventHandler cHandler = this.injectorPiezoVoltagesChanged;
            if (cHandler == null) return;
            cHandler(a, null);
        }

        private void OnInjectorsUpdated(object a, EventArgs b)
        {
            // The sender must be an Injector; any other sender makes this cast throw
            // InvalidCastException.
            Injector cInjector = (Injector)a;

            foreach (var cItem in this.GetAttachedInjectors())
            {
                // The sender itself is skipped, and every other attached injector takes its piezo
                // voltage, so all attached injectors end up with the same value.
                if (cItem != cInjector)
                    cItem.PiezoVoltage = cInjector.PiezoVoltage;
            };

            EventHandler cHandler = this.injectorSelectedHandler;
            if (cHandler == null) return;
            cHandler(a, null);
        }

        public async Task Get_Available_Injectors()
        {
            // The loops run only while the task status reads Running (inner loop) or Running or
            // Ended (outer loop). Any other status when a condition is checked ends the method.
            ActionTask task = new ActionTask(this, "Get_Available_Injectors");

            this._taskScheduler.ScheduleTask(task);

            while (task.Status == TaskStatus.Running || task.Status == TaskStatus.Ended)
            {
                while (task.Status == TaskStatus.Running)
                {
                    try
                    {
                        // Without a connection the method returns and leaves the lists untouched.
                        if (Connected == false) return;
                        if (ConnectDisconnectCommand.IsRunning == true)
                        {
                            // While a connect or disconnect is in progress, the method waits for
                            // it to finish and sets the status to Start instead of querying the
                            // device.
                            await ConnectDisconnectCommand.TaskCompletionSource.Task;
                            task.Status = TaskStatus.Start;
                        }
                        else
                        {
                            // The device reads run one after another. An exception from any of
                            // them skips the remaining reads and goes to the catch.
                            await UpdateTimeCommand.ExecuteAsync();
                            await UpdateConfigurationCommand.ExecuteAsync();
                            await GetInjectorSerialNumbersCommand.ExecuteAsync();
                            await GetInjectorISA_M_Classification_InternalCommand.ExecuteAsync();
                            await GetInjectorISA_M_Classification_ExternalCommand.ExecuteAsync();
                            await GetInjectorISA_M_Classification_UserDefinedCommand.ExecuteAsync();
                            await GetInjectorISA_C_Classification_InternalCommand.ExecuteAsync();
                            await GetInjectorISA_C_Classification_ExternalCommand.ExecuteAsync();
                            await GetInjectorISA_C_Classification_UserDefinedCommand.ExecuteAsync();

                            Boolean Found;

                            // Drains Installed_Injectors one item per pass. Each item is removed
                            // inside the foreach, so the loop breaks at once rather than continue
                            // over a changed collection, then starts again. It stops when a pass
                            // finds the list empty.
                            do
                            {
                                Found = false;

                                foreach (CrInjectorBosch item in Installed_Injectors)
                                {
                                    // Matching is by IVM_Unit, not by reference. The item is
                                    // removed from Attached_Injectors only when no attached
                                    // injector shares its unit.
                                    if (Attached_Injectors.Where(item1 => ((CrInjectorBosch)item1).IVM_Unit == item.IVM_Unit).Count() == 0)
                                        Attached_Injectors.Remove(item);

                                    // An injector whose unit is missing from the current installed
                                    // report is added to Offline_Injectors.
                                    if (!Get_Installed_Injectors().Where(item1 => item1.IVM_Unit == item.IVM_Unit).Any())
                                        Offline_Injectors.Add(item);

                                    Installed_Injectors.Remove(item);
                                    Found = true;
                                    break;
                                };
                            } while (Found);

                            // Rebuilds Installed_Injectors from the current report, leaving out
                            // injectors already in Attached_Injectors.
                            foreach (var item1 in Get_Installed_Injectors())
                            {
                                if (!Attached_Injectors.Contains(item1))
                                    Installed_Injectors.Add(item1);
                            };

                            IsInactiveChanged();

                            foreach (var cItem in Offline_Injectors)
                            {
                                CrInjectorBosch cInjector = cItem as CrInjectorBosch;

                                cInjector.IsOnline = false;
                            };

                            // This loop runs after the offline loop, so an injector that is in
                            // both Offline_Injectors and the current report ends with IsOnline
                            // true.
                            foreach (var cItem in Get_Installed_Injectors())
                            {
                                CrInjectorBosch cInjector = cItem as CrInjectorBosch;

                                cInjector.IsOnline = true;
                            };

                            // Marks success, but the status is set to Start again after the wait
                            // at the end of the inner loop.
                            task.Status = TaskStatus.End;
                        };
                    }
                    catch (Exception e)
                    {
                        try
                        {
                            // If the failure happened during a connect or disconnect, the method
                            // waits for it and retries instead of prompting the user.
                            if (ConnectDisconnectCommand.IsRunning == true)
                            {
                                await ConnectDisconnectCommand.TaskCompletionSource.Task;
                                task.Status = TaskStatus.Start;
                            }
                            else
                            {
                                MessageBox.Show(App.Current.MainWindow, e.Message + "\nPlease connect the tester.", "Device Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                                // A new TaskCompletionSource is stored before the command runs, so
                                // the await that follows waits on the source for this reconnect
                                // attempt. The command itself is executed on the UI dispatcher.
                                ConnectDisconnectCommand.TaskCompletionSource = new TaskCompletionSource<int>();
                                Application.Current.Dispatcher.Invoke(new System.Action(() =>
                                {
                                    ConnectDisconnectCommand.Execute(null);
                                }));
                                await ConnectDisconnectCommand.TaskCompletionSource.Task;
                                if (!Connected) return;
                                task.Status = TaskStatus.Start;
                            };
                        }
                        catch(Exception ex1)
                        {
                            // An error raised during recovery is only shown to the user, and
                            // control then goes on to the wait below.
                            MessageBox.Show(ex1.Message, "Device Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                        };
                    };
                    // Every pass of the inner loop waits here for Installed_Injectors_Changed,
                    // whether it succeeded, reconnected or failed, and then sets the status to
                    // Start.
                    await Installed_Injectors_Changed;
                    task.Status = TaskStatus.Start;
                };
            };
        }
    }
}
