/*
 * These are the dialog's bindable properties and their backing fields. The command properties are
 * plain get/set pairs over private fields: they only store and return a command, none creates one,
 * so each stays null until something assigns it. Four members raise change notices: Manufacturer,
 * LoadButtonEnabled, CodeButtonEnabled and UseShortPlan. Setting Manufacturer also fires the
 * injectorChanged handlers, so a change of maker reaches both bindings and subscribers.
 */
using Cascade.Model.Coding;
using Cascade.Model.Testplans;
using Cascade.ViewModel.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace Cascade.ViewModel
{
	public partial class FactoryTestPlanSelectionDialogViewModel : DialogViewModel
	{
		/// <summary>
		/// None of the command properties raises a change notice, so a view that has already read a
		/// command will not see a later reassignment unless it reads the property again.
		/// </summary>
		public ICommand OpenSelectedFactoryTestPlanCommand
		{
			get { return this.openSelectedFactoryTestPlanStore; }
			set { this.openSelectedFactoryTestPlanStore = value; }
		}

		public ICommand OpenSelectedFactoryCodingTestPlanCommand
		{
			get { return this.openSelectedFactoryCodingTestPlanStore; }
			set { this.openSelectedFactoryCodingTestPlanStore = value; }
		}

		/// <summary>
		/// SwitchToUserTestplans is typed as RelayCommand, not ICommand, as are
		/// OpenAsUserTestplanCommand and ReloadList. Callers can therefore use RelayCommand's own
		/// members, and only a RelayCommand can be assigned to these three.
		/// </summary>
		public RelayCommand SwitchToUserTestplans
		{
			get { return this.switchToUserTestplansStore; }
			set { this.switchToUserTestplansStore = value; }
		}

		public RelayCommand OpenAsUserTestplanCommand
		{
			get { return this.openAsUserTestplanStore; }
			set { this.openAsUserTestplanStore = value; }
		}

		public ICommand MakeUserTargetCommand
		{
			get { return this.makeUserTargetStore; }
			set { this.makeUserTargetStore = value; }
		}

		public ICommand CodeWithUserTargetCommand
		{
			get { return this.codeWithUserTargetStore; }
			set { this.codeWithUserTargetStore = value; }
		}

		public ICommand CodeWithFactoryTargetCommand
		{
			get { return this.codeWithFactoryTargetStore; }
			set { this.codeWithFactoryTargetStore = value; }
		}

		/// <summary>
		/// Each Set… command has its own backing field further down, so adding another maker
		/// command needs both a property here and a matching private field.
		/// </summary>
		public ICommand SetBosch
		{
			get { return this.setBoschStore; }
			set { this.setBoschStore = value; }
		}

		public ICommand SetPetrol
		{
			get { return this.setPetrolStore; }
			set { this.setPetrolStore = value; }
		}

		public ICommand SetPetrolVdo
		{
			get { return this.setPetrolVdoStore; }
			set { this.setPetrolVdoStore = value; }
		}

		public ICommand SetPetrol6bar
		{
			get { return this.setPetrol6barStore; }
			set { this.setPetrol6barStore = value; }
		}

		public ICommand SetPetrolBoschPiezo
		{
			get { return this.setPetrolBoschPiezoStore; }
			set { this.setPetrolBoschPiezoStore = value; }
		}

		public ICommand SetBoschNew
		{
			get { return this.setBoschNewStore; }
			set { this.setBoschNewStore = value; }
		}

		public ICommand SetBoschDCI2
		{
			get { return this.setBoschDci2Store; }
			set { this.setBoschDci2Store = value; }
		}

		public ICommand SetBoschUIS
		{
			get { return this.setBoschUisStore; }
			set { this.setBoschUisStore = value; }
		}

		public ICommand SetBridelixUIS
		{
			get { return this.setBridelixUisStore; }
			set { this.setBridelixUisStore = value; }
		}

		public ICommand SetCatepillarUIS
		{
			get { return this.setCatepillarUisStore; }
			set { this.setCatepillarUisStore = value; }
		}

		public ICommand SetVDOUIS
		{
			get { return this.setVdoUisStore; }
			set { this.setVdoUisStore = value; }
		}

		public ICommand SetValderia
		{
			get { return this.setValderiaStore; }
			set { this.setValderiaStore = value; }
		}

		public ICommand SetBridelix
		{
			get { return this.setBridelixStore; }
			set { this.setBridelixStore = value; }
		}

		public ICommand SetFenberen
		{
			get { return this.setFenberenStore; }
			set { this.setFenberenStore = value; }
		}

		public ICommand SetSiemens
		{
			get { return this.setSiemensStore; }
			set { this.setSiemensStore = value; }
		}

		public ICommand SetHEUI
		{
			get { return this.setHeuiStore; }
			set { this.setHeuiStore = value; }
		}

		public ICommand SetiArt
		{
			get { return this.setIArtStore; }
			set { this.setIArtStore = value; }
		}

		public ICommand Set4pinUIS
		{
			get { return this.set4pinUisStore; }
			set { this.set4pinUisStore = value; }
		}

		public RelayCommand ReloadList
		{
			get { return this.reloadListStore; }
			set { this.reloadListStore = value; }
		}

		/// <summary>
		/// CloseCommand is the only command with a private setter, so only this class can replace
		/// it; outside code can only read it.
		/// </summary>
		public ICommand CloseCommand
		{
			get { return this.closeStore; }
			private set { this.closeStore = value; }
		}

		public ICommand NextPage
		{
			get { return this.nextPageStore; }
			set { this.nextPageStore = value; }
		}

		public ICommand PrevPage
		{
			get { return this.prevPageStore; }
			set { this.prevPageStore = value; }
		}

		/// <summary>
		/// Manufacturers is a plain List with no change notice on set, so neither replacing the
		/// list nor editing it in place updates a bound view by itself.
		/// </summary>
		public List<CrManufacturer> Manufacturers
		{
			get { return this.manufacturersList; }
			set { this.manufacturersList = value; }
		}

		public CrManufacturer Manufacturer
		{
			get
			{
				return this.selectedManufacturer;
			}
			set
			{
				this.selectedManufacturer = value;
				OnPropertyChanged(nameof(Manufacturer));
				// Setting a maker raises SelectionChanged (the injectorChanged handlers) with this
				// dialog as sender and null args, after the change notice for Manufacturer, so
				// handlers read the new value. It fires on every set, even when the same maker is
				// assigned again.
				this.injectorChanged?.Invoke(this, null);
			}
		}

		/// <summary>
		/// The value is kept in the public field _ResultTestplan, so code can read or write that
		/// field directly and bypass this property; both always hold the same reference.
		/// </summary>
		public ICrInjector ResultInjector
		{
			get
			{
				return this._ResultTestplan;
			}
			set
			{
				this._ResultTestplan = value;
			}
		}

		/// <summary>
		/// Only this class can change the flag, because the setter is private. Each set raises a
		/// notice even when the value is unchanged, so repeated toggling costs a refresh each time.
		/// </summary>
		public bool LoadButtonEnabled
		{
			get
			{
				return this.loadButtonEnabledStore;
			}
			private set
			{
				this.loadButtonEnabledStore = value;
				OnPropertyChanged(nameof(LoadButtonEnabled));
			}
		}

		public bool CodeButtonEnabled
		{
			get
			{
				return this.codeButtonEnabledStore;
			}
			private set
			{
				this.codeButtonEnabledStore = value;
				OnPropertyChanged(nameof(CodeButtonEnabled));
			}
		}

		/// <summary>
		/// The notice uses the literal "UseShortPlan" rather than nameof, so if the property is
		/// renamed the string must change with it, or bindings stop hearing updates.
		/// </summary>
		public bool UseShortPlan
		{
			get
			{
				return this.useShortPlanStore;
			}
			set
			{
				this.useShortPlanStore = value;
				OnPropertyChanged("UseShortPlan");
			}
		}

		private ICommand openSelectedFactoryTestPlanStore;

		private ICommand openSelectedFactoryCodingTestPlanStore;

		private RelayCommand switchToUserTestplansStore;

		private RelayCommand openAsUserTestplanStore;

		private ICommand makeUserTargetStore;

		private ICommand codeWithUserTargetStore;

		private ICommand codeWithFactoryTargetStore;

		private ICommand setBoschStore;

		private ICommand setPetrolStore;

		private ICommand setPetrolVdoStore;

		private ICommand setPetrol6barStore;

		private ICommand setPetrolBoschPiezoStore;

		private ICommand setBoschNewStore;

		private ICommand setBoschDci2Store;

		private ICommand setBoschUisStore;

		private ICommand setBridelixUisStore;

		private ICommand setCatepillarUisStore;

		private ICommand setVdoUisStore;

		private ICommand setValderiaStore;

		private ICommand setBridelixStore;

		private ICommand setFenberenStore;

		private ICommand setSiemensStore;

		private ICommand setHeuiStore;

		private ICommand setIArtStore;

		private ICommand set4pinUisStore;

		private RelayCommand reloadListStore;

		private ICommand closeStore;

		private ICommand nextPageStore;

		private ICommand prevPageStore;

		/// <summary>
		/// The maker list and the selected maker both start null, so readers of Manufacturers or
		/// Manufacturer must handle null before anything is assigned.
		/// </summary>
		private List<CrManufacturer> manufacturersList = null;

		private CrManufacturer selectedManufacturer = null;

		public ICrInjector _ResultTestplan = null;

		private bool loadButtonEnabledStore = false;

		private bool codeButtonEnabledStore = false;

		private bool useShortPlanStore = false;

		/// <summary>
		/// These flags and the selected injector have no property in this file. They start false or
		/// null and are read and written only by name inside the class.
		/// </summary>
		private bool isSearching;

		private bool codeWithUserTargetButtonEnabled;

		private bool codeWithFactoryTargetButtonEnabled;

		private bool isFiltering;

		private CrInjector selectedInjector;

		public ObservableCollection<CrTestPlanBridelix> _FactoryTestplansBridelix;

		public InjectorListingObject _FactoryInjectors;

		public ObservableCollection<CrInjectorBridelix> _BridelixFactoryInjectors;

		public string _searchString;

		/// <summary>
		/// Of the two EventHandler fields, only injectorChanged is invoked here, by the
		/// Manufacturer setter; selectionChangedHandler is declared but never raised in this file.
		/// </summary>
		private EventHandler selectionChangedHandler;

		private IList<ICrInjector> injectorList;

		private EventHandler injectorChanged;

		private bool isBusy;

		/// <summary>
		/// LastSearch is created with the object, so it is never null unless something assigns null
		/// to this public field.
		/// </summary>
		public LastSearchObject LastSearch = new LastSearchObject();
	}
}
