namespace Cascade.ViewModel
{
	/// <summary>
	/// Adds nothing to the base dialog model; all behaviour is inherited.
	/// </summary>
	public class OpenFileDialogViewModel : FileDialogViewModel
	{
		public OpenFileDialogViewModel()
		{ }

		/// <summary>
		/// True when a file was chosen and it exists.
		/// </summary>
		public bool FileExists => DialogResult == true && System.IO.File.Exists(FileName);
    }
}
