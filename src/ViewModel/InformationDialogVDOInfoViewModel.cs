using System;
using System.Linq;
using System.Windows.Input;
using Cascade.Model.Settings;

namespace Cascade.ViewModel
{
    /// <summary>
    /// A view model for <see cref="Controls.InformationDialog"/> that is specific to the FT VdO.
    /// <para>Provides additional information on why we need your VIN/email.</para>
    /// <para>Includes a checkbox to enable extended VdO testing.</para>
    /// <para>Includes a checkbox to stop showing the information dialog.</para>
    /// </summary>
    public class InformationDialogVDOInfoViewModel : DialogViewModel
    {
        private string text;
        private bool isUnderstood;
        private bool isHidden;

        #region Constructors

        /// <summary>
        /// Initializes a new <see cref="InformationDialogVDOInfoViewModel"/> with <see cref="string.Empty"/> as <see cref="Text"/>.
        /// </summary>
        public InformationDialogVDOInfoViewModel() : this("", null, EmbeddedData.GetInt(0))
        {
        }

        /// <summary>
        /// Initializes a new <see cref="InformationDialogVDOInfoViewModel"/> with the specified <see cref="Text"/>.
        /// </summary>
        /// <param name="message">Message to display. <see cref="Environment.NewLine"/> is replaced by an empty line.</param>
        public InformationDialogVDOInfoViewModel(string message) : this(message, null, EmbeddedData.GetInt(0))
        {
        }

        /// <summary>
        /// Initializes a new <see cref="InformationDialogVDOInfoViewModel"/> with the specified <see cref="Text"/>.
        /// As an <see cref="IDialogCloseNotifier"/> can be specified, which will be notified when the Dialog is closed.
        /// As <paramref name="time"/> the time after which the dialog closes if green, in ms. <see cref="Timeout.Infinite"/> stops the dialog auto closing.
        /// Can't be zero.
        /// </summary>
        /// <param name="message">Message to display. <see cref="Environment.NewLine"/> is replaced by an empty line.</param>
        /// <param name="note">(Optional) Notifier that's called when the dialog is closed.</param>
        /// <param name="time">Time after which the dialog closes if green. 0 used for default.</param>
        public InformationDialogVDOInfoViewModel(string message, IDialogCloseNotifier note, int time)
        {
            // A null message is stored as an empty string, so Text is never null.
            Text = String.IsNullOrEmpty(message) ? "" : message;

            // Both flags start false, so the dialog cannot close and nothing is saved until the
            // user changes them.
            understood = false;
            Hide = false;

            OkCommand = new RelayCommand(Ok_Click);
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// See base. Only closes once the user has confirmed having understood the information.
        /// </summary>
        public override void Close()
        {
            // Close is a no-op until the user confirms, so every close path, including OkCommand,
            // is blocked until understood is set to true.
            if (!understood)
            {
                return;
            }

            // The stop-showing choice is only saved when the dialog actually closes, so ticking
            // Hide and leaving the dialog open never writes the setting.
            if (Hide)
            {
                // Save the time the user chose to stop showing the dialog to software settings
                SettingsManager settings = new SettingsManager();
                // The setting is found by its ID string and the first match is used; a null entry
                // in StoredSettings is skipped by the ?. check, and if no setting matches nothing
                // is saved.
                SoftwareSetting vinEmailRequestSetting = settings.StoredSettings.FirstOrDefault(x => x?.Label == "VinEmailRequestENABLED");

                if (vinEmailRequestSetting is RegistrySettingDate date) date.Value = DateTime.Now;
            }

            // Reached only after the optional save, so any closing listener sees the stored time
            // already written.
            base.Close();
        }

        #endregion Methods

        #region Properties

        /// <summary>
        /// Message to display.
        /// </summary>
        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                OnPropertyChanged(nameof(Text));
            }
        }

        /// <summary>
        /// True if the user wants to close the dialog and proceed with the integrated validation process.
        /// </summary>
        public bool understood
        {
            get { return isUnderstood; }
            set
            {
                isUnderstood = value;
                // The property name is raised exactly as declared, lowercase included, so bindings
                // must use "understood".
                OnPropertyChanged(nameof(understood));
            }
        }

        /// <summary>
        /// True if the user wants to stop showing this dialog.
        /// </summary>
        public bool Hide
        {
            get { return isHidden; }
            set
            {
                isHidden = value;
                OnPropertyChanged(nameof(Hide));
            }
        }

        #endregion Properties

        #region Commands

        /// <summary>
        /// <see cref="ICommand"/> for the positive button(s). Close this dialog and start the integrated validation process.
        /// </summary>
        public ICommand OkCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Executed when <see cref="OkCommand"/> is executed.
        /// </summary>
        /// <param name="o">Dummy variable. Needed for <see cref="ICommand"/>.</param>
        private void Ok_Click(object o)
        {
            // OkCommand goes through CloseCommand, so the understood check in Close still applies
            // to the positive button.
            CloseDialogCommand.Execute(null);
        }

        #endregion Commands
    }
}
