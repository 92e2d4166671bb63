/*
 * View model for a dialog that merges a list of test plan entries into one TestInfo for display,
 * with a command that opens a manual file. The constructor sets up ManualCommand, sets the title,
 * turns Next off and hands the list to the write-only TestPlanInfo setter, which rebuilds
 * TestInfo.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Input;
using System.Windows;
using Cascade.Model;
using Cascade.Model.Testplans;


namespace Cascade.ViewModel
{
    public class InformationDialogWithTestInfoViewModel : InformationDialogWithPictureViewModel
    {
        private ICommand _ManualCommand;
        public TestPlanInfo _TestInfo;
        public InformationDialogWithTestInfoViewModel()
          : this("", new List<TestPlanInfo>())
        { }
        /// <summary>
        /// The base parameterless constructor runs first, so Abort stays on and OK off; Next is
        /// then turned off here.
        /// </summary>
        public InformationDialogWithTestInfoViewModel(string title, List<TestPlanInfo> info)
        {
                        
            ManualCommand = new RelayCommand(ShowManual);
            Title = title;
            NextButton = false;
            TestPlanInfo = info;
        }

        public ICommand ManualCommand 
        {
          get { return _ManualCommand; }
          set { _ManualCommand = value; } 
        }

        public TestPlanInfo TestInfo
        {
            get { return _TestInfo; }
            private set { _TestInfo = value; RaisePropertyChanged("TestInfo"); }
        }

        public List<TestPlanInfo> TestPlanInfo
        {
            set
            {
                bool EventSet = false;
                // A fresh TestInfo replaces any earlier one, and its change notification fires
                // here, before any paths are merged in.
                TestInfo = new TestPlanInfo();
                foreach (TestPlanInfo msg in value)
                {
                    // Null entries are skipped; the flag reflects only the current entry.
                    EventSet = msg == null;
                    if (!EventSet)
                    {
                        // Lists are appended in input order with duplicates kept, e.g. Cf_Paths
                        // {a} and {b, c} become {a, b, c}.
                        foreach (string x in msg.Cf_Paths)
                            TestInfo.Cf_Paths.Add(x);
                        foreach (string x in msg.Mf_Paths)
                            TestInfo.Mf_Paths.Add(x);
                        foreach (string state in msg.SwitchStates)
                            TestInfo.SwitchStates.Add(state);
                    }
                }
                RaisePropertyChanged("TestPlanInfo");
            }
        }



        private void ShowManual(object a)
        {
            string directory = PropertyManager.Instance.ExecutableDirectory;
            // The command parameter is joined straight onto the directory text with no separator
            // added.
            string manualPath = directory + a;
            // With UseShellExecute the file opens in the application associated with its type.
            Process.Start(new ProcessStartInfo(manualPath) { UseShellExecute = true });
        }

        private void OnClose(object a)
        {
            Close();
        }

        

    }

}
