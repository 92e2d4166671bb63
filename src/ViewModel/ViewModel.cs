namespace Cascade.ViewModel
{
	using System;
	using System.ComponentModel;
	using System.Linq.Expressions;
	using System.Runtime.CompilerServices;
	using Cascade.Model;

	public class ViewModel : INotifyPropertyChanged
	{
		public bool DebugLoggingEnabled;

		private IFileIOProvider _fileIOProvider;

		public IFileIOProvider FileIOProvider
		{
			get => this._fileIOProvider;

			set
			{
				// Write-once: a second assignment throws even if the same instance is passed, so
				// set this exactly once per view model.
				if (this._fileIOProvider != null)
				{
					throw new ArgumentException(UiStrings.ResourceManager.GetString("SSP037"));
				}

				if (value == null)
				{
					throw new ArgumentNullException(UiStrings.ResourceManager.GetString("SSP032"));
				}

				this._fileIOProvider = value;
				// The hook runs only after the field is stored, so overrides can use
				// FileIOProvider; it runs once at most.
				this.OnFileIOProviderSet();
			}
		}

		protected virtual void OnFileIOProviderSet()
		{
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = "")
		{
			// Copying the delegate first avoids a race if the last handler unsubscribes between
			// the null check and the call.
			PropertyChangedEventHandler handler = this.PropertyChanged;
			handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		// The other names the view models use for OnPropertyChanged.
		protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "") => this.OnPropertyChanged(propertyName);

		protected void RaisePropertyChanged([CallerMemberName] string propertyName = "") => this.OnPropertyChanged(propertyName);

		protected void NotifyOfPropertyChange(string propertyName) => this.OnPropertyChanged(propertyName);

		protected void NotifyOfPropertyChange<T>(Expression<Func<T>> property) => this.OnPropertyChanged(((MemberExpression)property.Body).Member.Name);

		protected static class PropertyNotifier
		{
			internal static void RaisePropertyChanged(ViewModel viewModel, string propertyName) => viewModel.OnPropertyChanged(propertyName);
		}

		public virtual void OnDebugOptionsVisibleChanged()
		{
		}

		// Backing value for DebugOptionsVisible so that implementations can notify on its changing.
		private bool _debugOptionsVisible;

		public bool DebugOptionsVisible
		{
			get => this._debugOptionsVisible;

			set
			{
				// Note: this setter calls the overridable OnDebugOptionsVisibleChanged in all
				// cases including when _debugOptionsVisible hasn't changed value.
				this._debugOptionsVisible = value;
				// The hook runs before PropertyChanged, so bindings see any state the override
				// changes.
				this.OnDebugOptionsVisibleChanged();

				this.OnPropertyChanged(UiStrings.ResourceManager.GetString("SSP033"));
			}
		}

		// Backing value for LicManagerVisible so that implementations can notify on its changing.
		private bool _licManagerVisible;

		public bool LicManagerVisible
		{
			get => this._licManagerVisible;

			set
			{
				// Unlike the other visibility setters, no hook or event fires here; only
				// PropertyChanged is raised.
				this._licManagerVisible = value;

				this.OnPropertyChanged(UiStrings.ResourceManager.GetString("SSP034"));
			}
		}

		// Backing value for CorrectionOptionsVisible so that implementations can notify on its changing.
		private bool _correctionOptionsVisible;

		public event EventHandler CorrectionOptionsVisibleChanged;

		public bool CorrectionOptionsVisible
		{
			get => this._correctionOptionsVisible;

			set
			{
				this._correctionOptionsVisible = value;
				// Raised on every assignment, even when the value is unchanged, with null event
				// arguments.
				this.CorrectionOptionsVisibleChanged?.Invoke(this, null);
				this.OnPropertyChanged(UiStrings.ResourceManager.GetString("SSP035"));
			}
		}
	}
}
