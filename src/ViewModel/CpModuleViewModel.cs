/*
 * Sets up the view model for a test module screen by creating its commands, creating a set of
 * function-key buttons, and then binding each button to a command. InitializeCommands must run
 * before SetFCommandWindows, because the binding step copies the command objects held in the
 * properties onto the buttons, and a button bound earlier would get null. Buttons are matched by
 * their key name. Each match gets a localized caption, a command, an fcommand identifier and, for
 * some keys, a starting enabled state.
 */
using System.Windows;
using System.Windows.Input;
using Cascade.Model;
using Cascade.Model.DeviceCommunication;
using Cascade.Properties;
using Cascade.Resources;
using Cascade.View;
using Cascade.ViewModel.Commands;

namespace Cascade.ViewModel;

public class CpModuleViewModel : TestModuleViewModel
{
	/// <summary>
	/// Backing field for fbuttons. It stays null until InitializeFields creates the button set.
	/// </summary>
	private FCommandButtonsViewModel? commandButtonsViewModel;
	
	private ICommand _FKeyProcess;
	private ICommand _OpenOrCloseTestPlanCommand;
	private ICommand _AddResultCommand;
	private ICommand _DeleteResultCommand;
	private ICommand _SaveResultCommand;
	private ICommand _OpenReportPrintingWindow;
	private RelayCommand _RunTestCommand;
	private RelayCommand _StopTestCommand;
	private RelayCommand _PauseTestCommand;
	private RelayCommand _PreviousTestCommand;
	private RelayCommand _NextTestCommand;
	private RelayCommand _ExitCommand;
	private RelayCommand _PowerCommand;
	private RelayCommand _PumpCommand;
	private RelayCommand _HelpCommand;
	private DebugLogger log = DebugLogger.InitializeLogger();
	
	public FCommandButtonsViewModel fbuttons
	{
		get => commandButtonsViewModel;
		set => commandButtonsViewModel = value;
	}

	public CpModuleViewModel()
	{
		InitializeFields();
	}

	/// <summary>
	/// The order matters. Commands are created first, then the button collection, and only then are
	/// buttons bound, since SetFCommandWindows reads both.
	/// </summary>
	private void InitializeFields()
	{
		InitializeCommands();
		fbuttons = new FCommandButtonsViewModel();
		SetFCommandWindows();
	}

	public ICommand FKeyProcess { get => _FKeyProcess; private set => _FKeyProcess = value; }
	public ICommand OpenOrCloseTestPlanCommand { get => _OpenOrCloseTestPlanCommand; private set => _OpenOrCloseTestPlanCommand = value; }
	public ICommand AddResultCommand { get => _AddResultCommand; private set => _AddResultCommand = value; }
	public ICommand DeleteResultCommand { get => _DeleteResultCommand; private set => _DeleteResultCommand = value; }
	public ICommand SaveResultCommand { get => _SaveResultCommand; private set => _SaveResultCommand = value; }
	public ICommand OpenReportPrintingWindow { get => _OpenReportPrintingWindow; private set => _OpenReportPrintingWindow = value; }

	public RelayCommand RunTestCommand { get => _RunTestCommand; private set => _RunTestCommand = value; }
	public RelayCommand StopTestCommand { get => _StopTestCommand; private set => _StopTestCommand = value; }
	public RelayCommand PauseTestCommand { get => _PauseTestCommand; private set => _PauseTestCommand = value; }
	public RelayCommand PreviousTestCommand { get => _PreviousTestCommand; private set => _PreviousTestCommand = value; }
	public RelayCommand NextTestCommand { get => _NextTestCommand; private set => _NextTestCommand = value; }
	public RelayCommand ExitCommand { get => _ExitCommand; private set => _ExitCommand = value; }
	public RelayCommand PowerCommand { get => _PowerCommand; private set => _PowerCommand = value; }
	public RelayCommand PumpCommand { get => _PumpCommand; private set => _PumpCommand = value; }
	public RelayCommand HelpCommand { get => _HelpCommand; private set => _HelpCommand = value; }

	/// <summary>
	/// Most ICommand and RelayCommand properties share the OpenCm29Port handler.
	/// PreviousTestCommand is the only one routed to WriteCm29.
	/// </summary>
	private void InitializeCommands()
	{
		FKeyProcess = new RelayCommand(OpenCm29Port);
		OpenOrCloseTestPlanCommand = new RelayCommand(OpenCm29Port);
		AddResultCommand = new RelayCommand(OpenCm29Port); 
		DeleteResultCommand = new RelayCommand(OpenCm29Port); 
		SaveResultCommand = new RelayCommand(OpenCm29Port);
		OpenReportPrintingWindow = new RelayCommand(OpenCm29Port);
		RunTestCommand = new RelayCommand(OpenCm29Port); 
		StopTestCommand = new RelayCommand(OpenCm29Port); 
		PauseTestCommand = new RelayCommand(null); 
		PreviousTestCommand = new RelayCommand(WriteCm29); 
		NextTestCommand = new RelayCommand(null); 
		ExitCommand = new RelayCommand(null); 
		PowerCommand = new RelayCommand(null);
		PumpCommand = new RelayCommand(null);
		HelpCommand = new RelayCommand(null);
	}

	/// <summary>
	/// Each button's FKeyName is matched as an exact string such as "F1". A button whose name has
	/// no case falls into default and keeps its existing caption and command. A name that appears
	/// twice in the collection is bound twice to the same command.
	/// </summary>
	private void SetFCommandWindows()
	{
		foreach (var button in fbuttons.FCommandButtonsCollection)
		{
			switch (button.FKeyName)
			{
				case "F1":
					button.CommandText = Strings.F1Charging;
					button.Command = RunTestCommand;
					button.fcommand_id = fcommand.F1;
					// Setting IsEnabled through button.Command affects RunTestCommand itself,
					// because the button was just given that property's value. F1 therefore starts
					// disabled and F2 starts enabled.
					button.Command.IsEnabled = false;
					break;
				case "F2":
					button.CommandText = Strings.F2Continue;
					button.Command = PauseTestCommand;
					button.fcommand_id = fcommand.F2;
					button.Command.IsEnabled = true;
					break;
				case "F3":
					button.CommandText = Strings.F3Discharging;
					button.Command = StopTestCommand;
					button.fcommand_id = fcommand.F3;
					break;
				case "F4":
					button.CommandText = Strings.F4ViewMeasurementData;
					button.Command = PreviousTestCommand;
					button.fcommand_id = fcommand.F4;
					break;
				case "F5":
					button.CommandText = Strings.F5ReportPrinting;
					button.Command = NextTestCommand;
					button.fcommand_id = fcommand.F5;
					// NextTestCommand is disabled through the property rather than through
					// button.Command. Either path reaches the command just assigned to this
					// button.
					NextTestCommand.IsEnabled = false;
					break;
				case "F9":
					button.CommandText = Strings.F1PowerComm;
					button.Command = PowerCommand;
					button.fcommand_id = fcommand.F9;
					PowerCommand.IsEnabled = false;
					break;
				case "F7":
					button.CommandText = Strings.F2PumpComm;
					button.Command = PumpCommand;
					button.fcommand_id = fcommand.F7;
					break;
				case "F8":
					button.CommandText = Strings.F7HelpComm;
					button.Command = HelpCommand;
					button.fcommand_id = fcommand.F8;
					break;
				case "F10":
					button.CommandText = Strings.F10Close;
					button.Command = ExitCommand;
					button.fcommand_id = fcommand.F10;
					break;
				case "F6":
					button.CommandText = Strings.F6AddNew;
					// The cast is needed because the property is typed ICommand while the button
					// takes a RelayCommand. It succeeds here only because InitializeCommands
					// stores a RelayCommand in AddResultCommand. Any other ICommand stored there
					// would throw InvalidCastException at this point.
					button.Command = (RelayCommand)AddResultCommand;
					button.fcommand_id = fcommand.F6;
					break;

				default:
					break;
			}
		}
	}

	private void OpenCm29Port(object arg)
	{
	}

	/// <summary>
	/// Forwards the command parameter unchanged, which lets PreviousTestCommand hand its argument
	/// to WriteCm29Data.
	/// </summary>
	private void WriteCm29(object arg) => WriteCm29Data(arg);

	/// <summary>
	/// Like OpenCm29Port, the pump module has no device link yet to write to.
	/// </summary>
	private void WriteCm29Data(object arg)
	{
	}
}
