/*
 * A view model for an information dialog that closes in three ways: the OK command runs, the timer
 * ticks, or the attached notifier raises a close request whose sender is that notifier. The
 * constructor creates the timer before it sets Timeout, because the Timeout setter writes the
 * timer's interval. The timer runs only after StartTimer is called, and only when Timeout is above
 * zero. Close detaches from the notifier before the base class closes the dialog.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Cascade.Model;

namespace Cascade.ViewModel
{
	public class InformationDialogViewModel : DialogViewModel
	{
		private IDialogCloseNotifier _notifier;
		private int _timeout;
		private DispatcherTimer _dispatcherTimer;
		private string _text;
		private ICommand _okCommand;

		public InformationDialogViewModel()
			: this("", null, 0) { }

		public InformationDialogViewModel(string message)
			: this(message, null, 0) { }

		public IDialogCloseNotifier Notifier
		{
			get { return _notifier; }
			set
			{
				// A null value is ignored, so the notifier can't be cleared. Setting the same
				// notifier again is skipped, so its handler isn't attached twice.
				if (null != value && !ReferenceEquals(value, _notifier))
				{
					if (null != _notifier)
					{
						_notifier.CloseDialogRequest -= _notifier_DialogClose;
					}
					_notifier = value;
					_notifier.CloseDialogRequest += _notifier_DialogClose;
				}
			}
		}

		public int Timeout
		{
			get { return _timeout; }
			set
			{
				// The value is in seconds, so 5 gives a five-second interval. With 0, StartTimer
				// leaves the timer stopped.
				_dispatcherTimer.Interval = TimeSpan.FromSeconds(value);
				_timeout = value;
			}
		}

		public void StartTimer()
		{
			if (0 < Timeout)
			{
				_dispatcherTimer.Start();
			}
		}

		public InformationDialogViewModel(string message, IDialogCloseNotifier note, int time)
		{
			_dispatcherTimer = new DispatcherTimer();
			_dispatcherTimer.Tick += new EventHandler(OnDispatcherTimerTick);

			TextType = LocalizedTextType.DIALOG_INFORMATION;
			Notifier = note;
			Text = message;
			Timeout = time;

			AutoClose = true;

			_okCommand = new RelayCommand(OnOkCommand);
		}

		private void OnDispatcherTimerTick(object sender, EventArgs e)
		{
			Close();
		}

		void _notifier_DialogClose(object sender, EventArgs e)
		{
			if (sender == Notifier)
			{
				Close();
			}
		}

		public override void Close()
		{
			if (null != Notifier)
			{
				Notifier.CloseDialogRequest -= _notifier_DialogClose;
			}
			base.Close();
		}


		public string Text
		{
			get { return _text; }
			set { _text = value; RaisePropertyChanged("Text"); }
		}

		/// <summary>
		/// The name the callers give the text.
		/// </summary>
		public string Message
		{
			get { return Text; }
			set { Text = value; }
		}

		public LocalizedTextType TextType { get; set; }

		public bool AutoClose { get; set; }

		public ICommand OkCommand
		{
			get => _okCommand;
			private set => _okCommand = value;
		}

		private void OnOkCommand(object pram)
			=> Close();
	}

	/// <summary>
	/// The kind of text a dialog shows.
	/// </summary>
	public enum LocalizedTextType
	{
		DIALOG_INFORMATION
	}
}
