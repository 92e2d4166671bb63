using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cascade.Model;

namespace Cascade.ViewModel
{
    public partial class CrModuleViewModel : TestModuleViewModel, GraphInterface, Cascade.ViewModel.ApplyAdjustments, IDialogCloseNotifier
    {
        private void ApplyInjectorOperation(object sender, EventArgs e)
        {
            Injector injector = sender as Injector;
            int operation = InstanceHolder055.Get(injector);
            // Operation codes other than 1 to 4 fall through the switch and do nothing.
            switch (operation)
            {
                case 1:
                    InjectorStarter.Start(ConfigReader.Read(this), InjectorConverter.Convert(injector));
                    return;
                case 2:
                    InjectorStopper.Stop(ConfigReader.Read(this), InjectorConverter.Convert(injector));
                    return;
                case 3:
                    InjectorResetter.Reset(ConfigReader.Read(this), InjectorConverter.Convert(injector));
                    return;
                case 4:
                    InjectorCalibrator.Calibrate(ConfigReader.Read(this), InjectorConverter.Convert(injector));
                    return;
            }
        }

        private void HandleInjectorSelected(object sender, EventArgs e)
        {
            InjectorSelectionService.Select(ConfigReader.Read(this), InjectorInfoProvider.Get(sender as Injector));
        }

        private void ApplyPiezoInjectorSettings(object sender, EventArgs e)
        {
            // Both the current injector and the sender are cast with "as", so a mismatched type
            // arrives here as null.
            PiezoInjectorUpdater.Update(CurrentInjector as Cascade.Model.Testplans.ICrInjectorPiezo, InstanceHolder055.Get(sender as Injector), InstanceHolder310.Get(sender as Injector));
            InstanceHolder434.Invoke(this, sender);
        }

        protected virtual void CrTester_StatusChanged(object sender, EventArgs e)
        {
            // Clamp the pump reading to the range 0 to EmbeddedData.GetInt(65) before it is shown;
            // a negative result becomes 0 and anything above the table limit is cut to that limit.
            int pump = CrTesterCommandSender.Send(crTester);
            if (pump < 0)
                pump = 0;
            if (pump > EmbeddedData.GetInt(65))
                pump = EmbeddedData.GetInt(65);
            CrTesterLevelUpdater.Update(this, CrTesterStateReader.Read(crTester));
            CommsLevelNotifier.Notify(this, pump);

            // The reading is clamped between EmbeddedData.GetDouble(0) and
            // EmbeddedData.GetDouble(13), so the displayed value never leaves that range whatever
            // the tester reports.
            double value = CrTesterValueReader.Read(crTester);
            if (value < EmbeddedData.GetDouble(0))
                value = EmbeddedData.GetDouble(0);
            else if (value > EmbeddedData.GetDouble(13))
                value = EmbeddedData.GetDouble(13);
            CrTesterValueNotifier.Notify(this, value);

            CrTesterModeSetter.Set(this, CrTesterSerialReader.Read(crTester));
            CrTesterFlagSetter.Set(this, InstanceHolder302.Get(crTester));
            CrTesterRefresher.Refresh(this);
            // A command counts as pending only while the tester flag equals
            // EmbeddedData.GetInt(55); this must be set before UpdateCommandStates runs below so
            // the buttons see the current value.
            isCommandPending = (int)InstanceHolder302.Get(crTester) == EmbeddedData.GetInt(55);

            // The module mode is set only when it differs from the tester's device state, so an
            // unchanged state does not trigger a redundant mode change.
            if (TesterState != crTester.TestState)
            {
                TesterState = crTester.TestState;
            }
            CommunicatorStatusSetter.Set(this, CommunicatorStateReader.Read(communicator));

            CrTesterTempSetter.Set(this, CrTesterTempReader.Read(crTester));
            OnPropertyChanged(StringTable.Get(6317));
            OnPropertyChanged(StringTable.Get(6160));
            CrTesterAlarmSetter.Set(this, CrTesterAlarmReader.Read(crTester));
            CrTesterLimitSetter.Set(this, CrTesterLimitReader.Read(crTester));
            // Command states are refreshed through the UI dispatcher because this status handler
            // may run off the UI thread.
            uiDispatcher.Invoke(new Action(UpdateCommandStates));
            OnPropertyChanged(StringTable.Get(6158));
            CrTesterPowerSetter.Set(this, CrTesterPowerReader.Read(crTester));
            CrTesterCalibrationSetter.Set(this, CrTesterCalibrationReader.Read(crTester));
        }

        public int Queue {
            get {
                return CommunicatorIdReader.Read(communicator);
            }
          }
    }
}
