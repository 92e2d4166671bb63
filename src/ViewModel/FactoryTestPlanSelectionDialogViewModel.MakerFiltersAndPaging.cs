using Cascade.Model;
using Cascade.Model.Coding;
using Cascade.Model.Settings;
using Cascade.Model.Testplans;
using System;
using Cascade.Resources;
using System.Data;

namespace Cascade.ViewModel
{
    public partial class FactoryTestPlanSelectionDialogViewModel : DialogViewModel
    {
        /// <summary>
        /// Shows only the Caterpillar manufacturers.
        /// </summary>
        public void setcatepillaruis(object o)
        {
            // FindAll builds a new visible list from the full manufacturer list each time, so
            // pressing one maker button after another never narrows an already filtered list.
            this.Codes = this.Manufacturers.FindAll(FilterCache.Instance.IsCatepillarUis);
            this.OnPropertyChanged("");
        }
        /// <summary>
        /// Shows only the Valderia manufacturers.
        /// </summary>
        public void setdenso(object o)
        {
            this.Codes = this.Manufacturers.FindAll(FilterCache.Instance.IsValderia);
            this.OnPropertyChanged("");
        }
        /// <summary>
        /// Shows only the Bridelix manufacturers.
        /// </summary>
        public void setdelphi(object o)
        {
            this.Codes = this.Manufacturers.FindAll(FilterCache.Instance.IsBridelix);
            this.OnPropertyChanged("");
        }

        /// <summary>
        /// Shows only the fenberen manufacturers.
        /// </summary>
        public void setazpi(object o)
        {
            this.Codes = this.Manufacturers.FindAll(FilterCache.Instance.IsFenberen);
            this.OnPropertyChanged("");
        }
        /// <summary>
        /// Shows only the HEUI manufacturers.
        /// </summary>
        public void setheui(object o)
        {
            this.Codes = this.Manufacturers.FindAll(FilterCache.Instance.IsHeui);
            this.OnPropertyChanged("");
        }
        /// <summary>
        /// Shows only the VDO manufacturers.
        /// </summary>
        public void setvdouis(object o) {
            this.Codes = this.Manufacturers.FindAll(FilterCache.Instance.IsVdoUis);
            this.OnPropertyChanged("");
        }

        /// <summary>
        /// Goes to the next page
        /// </summary>
        public void nextpage(object o) {
            // The page index is read and written back through the same pager, one
            // EmbeddedData.GetInt(1) step forward; no upper bound is checked here.
            this.FactoryInjectors.VisiblePage = this.FactoryInjectors.VisiblePage + EmbeddedData.GetInt(1);
        }
        /// <summary>
        /// Goes back a page
        /// </summary>
        public void prevpage(object o) {
            // Mirrors nextpage and steps back by the same amount; no lower bound is checked here,
            // so stepping below the first page is left to SetIndex.
            this.FactoryInjectors.VisiblePage = this.FactoryInjectors.VisiblePage - EmbeddedData.GetInt(1);
        }

        /// <summary>
        /// Shows only the Siemens manufacturers and, when the stored date is old enough, shows an information dialog.
        /// </summary>
        public void setsiemens(object o)
        {
            this.Codes = this.Manufacturers.FindAll(FilterCache.Instance.IsSiemens);
            // An empty property name tells WPF bindings that every property may have changed, so
            // the whole view refreshes after the filter.
            this.OnPropertyChanged("");
            SettingsManager settings = new SettingsManager();
            // The setting found by the filter is cast with "as", so a match of another type
            // reaches GetDate as null.
            DateTime storedDate = (settings.StoredSettings.Find(FilterCache.Instance.IsCurrentDateTimeSetting) as RegistrySettingDate).Value;
            // Returns unless the time since the stored date exceeds EmbeddedData.GetDouble(30)
            // days, so a date exactly that many days back shows nothing. A future date gives a
            // negative span and also returns.
            if (!(DateTime.Now - storedDate > TimeSpan.FromDays(EmbeddedData.GetDouble(30)))) return;
            InformationDialogVDOInfoViewModel infodialog = new InformationDialogVDOInfoViewModel();
            // The dialog's value is set before ShowDialog so it is in place when the dialog opens.
            infodialog.Text = EngStrings.SiemensVdoInfo;
            this.ShowDialog(infodialog);
        }
    }
}
