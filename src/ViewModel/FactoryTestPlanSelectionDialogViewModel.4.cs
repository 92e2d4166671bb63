using Cascade.Model;
using Cascade.Model.Coding;
using Cascade.Model.Settings;
using Cascade.Model.Testplans;
using System;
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
            SingletonHolder348.SetVisibleManufacturers(this, SingletonHolder352.FindAll(SingletonHolder351.GetManufacturers(this), FilterCache.Instance.IsManufacturerKind12));
            SingletonHolder349.NotifyPropertyChanged(this, "");
        }
        /// <summary>
        /// Shows only the Valderia manufacturers.
        /// </summary>
        public void setdenso(object o)
        {
            SingletonHolder348.SetVisibleManufacturers(this, SingletonHolder352.FindAll(SingletonHolder351.GetManufacturers(this), FilterCache.Instance.IsManufacturerKind13));
            SingletonHolder349.NotifyPropertyChanged(this, "");
        }
        /// <summary>
        /// Shows only the Bridelix manufacturers.
        /// </summary>
        public void setdelphi(object o)
        {
            SingletonHolder348.SetVisibleManufacturers(this, SingletonHolder352.FindAll(SingletonHolder351.GetManufacturers(this), FilterCache.Instance.IsManufacturerKind14));
            SingletonHolder349.NotifyPropertyChanged(this, "");
        }

        /// <summary>
        /// Shows only the fenberen manufacturers.
        /// </summary>
        public void setazpi(object o)
        {
            SingletonHolder348.SetVisibleManufacturers(this, SingletonHolder352.FindAll(SingletonHolder351.GetManufacturers(this), FilterCache.Instance.IsManufacturerKind15));
            SingletonHolder349.NotifyPropertyChanged(this, "");
        }
        /// <summary>
        /// Shows only the HEUI manufacturers.
        /// </summary>
        public void setheui(object o)
        {
            SingletonHolder348.SetVisibleManufacturers(this, SingletonHolder352.FindAll(SingletonHolder351.GetManufacturers(this), FilterCache.Instance.IsManufacturerKind16));
            SingletonHolder349.NotifyPropertyChanged(this, "");
        }
        /// <summary>
        /// Shows only the VDO manufacturers.
        /// </summary>
        public void setvdouis(object o) {
            SingletonHolder348.SetVisibleManufacturers(this, SingletonHolder352.FindAll(SingletonHolder351.GetManufacturers(this), FilterCache.Instance.IsManufacturerKind17));
            SingletonHolder349.NotifyPropertyChanged(this, "");
        }

        /// <summary>
        /// Goes to the next page
        /// </summary>
        public void nextpage(object o) {
            // The page index is read and written back through the same pager, one
            // EmbeddedData.GetInt(1) step forward; no upper bound is checked here.
            SingletonHolder360.SetIndex(SingletonHolder358.GetPager(this), SingletonHolder359.GetIndex(SingletonHolder358.GetPager(this)) + EmbeddedData.GetInt(1));
        }
        /// <summary>
        /// Goes back a page
        /// </summary>
        public void prevpage(object o) {
            // Mirrors nextpage and steps back by the same amount; no lower bound is checked here,
            // so stepping below the first page is left to SetIndex.
            SingletonHolder360.SetIndex(SingletonHolder358.GetPager(this), SingletonHolder359.GetIndex(SingletonHolder358.GetPager(this)) - EmbeddedData.GetInt(1));
        }

        /// <summary>
        /// Shows only the Siemens manufacturers and, when the stored date is old enough, shows an information dialog.
        /// </summary>
        public void setsiemens(object o)
        {
            SingletonHolder348.SetVisibleManufacturers(this, SingletonHolder352.FindAll(SingletonHolder351.GetManufacturers(this), FilterCache.Instance.IsManufacturerKind18));
            // An empty property name tells WPF bindings that every property may have changed, so
            // the whole view refreshes after the filter.
            SingletonHolder349.NotifyPropertyChanged(this, "");
            SettingsManager settings = SettingsManagerSource.Get();
            // The setting found by the filter is cast with "as", so a match of another type
            // reaches GetDate as null.
            DateTime storedDate = SingletonHolder361.GetDate(SettingFinder.Find(settings.StoredSettings, FilterCache.Instance.IsSoftwareSettingMatch) as RegistrySettingDate);
            // Returns unless the time since the stored date exceeds EmbeddedData.GetDouble(30)
            // days, so a date exactly that many days back shows nothing. A future date gives a
            // negative span and also returns.
            if (!SingletonHolder364.IsGreaterThan(SingletonHolder362.Subtract(Clock.Now(), storedDate), SingletonHolder363.FromDays(EmbeddedData.GetDouble(30)))) return;
            InformationDialogVDOInfoViewModel infodialog = SingletonHolder365.Create();
            // The dialog's value is set before ShowDialog so it is in place when the dialog opens.
            SingletonHolder367.SetValue(infodialog, SingletonHolder366.GetValue());
            InstanceHolder142.ShowDialog(this, infodialog);
        }
    }
}
