namespace Cascade.ViewModel
{
	/// <summary>
	/// Adds nothing to the base dialog model; all behaviour is inherited.
	/// </summary>
	public class OpenFileDialogViewModel : FileDialogViewModel
	{
		public OpenFileDialogViewModel()
		{ }
    }
}
