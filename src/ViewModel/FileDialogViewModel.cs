/*
 * Holds a file dialog's settings and results as plain properties for the dialog view models that
 * derive from it. The settings are the filter, the starting folder and name, and whether several
 * files may be picked; the results are the picked file or files.
 */
using System.Collections.Generic;
using Cascade.ViewModel.Commands;

namespace Cascade.ViewModel
{
    public abstract class FileDialogViewModel : DialogViewModel
    {
        private string _SelectedFile;
        private List<string> _SelectedFiles;
        private bool _MultiSelect;
        private string _Filter;
        private bool _IsFileSelected;
        private string _InitialFolder;
        private string _InitialFileName;

        protected FileDialogViewModel() { }

        /// <summary>
        /// SelectedFile and FileName share one field, as do InitialFolder and InitialDirectory, so
        /// a write through either name is seen through both.
        /// </summary>
        public string SelectedFile { get => _SelectedFile; set => _SelectedFile = value; }
        /// <summary>
        /// This list stays null until a caller assigns one, and nothing here fills it from
        /// SelectedFile or MultiSelect.
        /// </summary>
        public List<string> SelectedFiles { get => _SelectedFiles; set => _SelectedFiles = value; }
        public bool MultiSelect { get => _MultiSelect; set => _MultiSelect = value; }
        public string Filter { get => _Filter; set => _Filter = value; }
        /// <summary>
        /// This flag is set by callers and is not worked out from SelectedFile.
        /// </summary>
        public bool IsFileSelected { get => _IsFileSelected; set => _IsFileSelected = value; }
        public string InitialFolder { get => _InitialFolder; set => _InitialFolder = value; }
        public string InitialFileName { get => _InitialFileName; set => _InitialFileName = value; }
        // The names the callers use for SelectedFile and InitialFolder.
        public string FileName { get => _SelectedFile; set => _SelectedFile = value; }
        public string InitialDirectory { get => _InitialFolder; set => _InitialFolder = value; }
    }
}
