/*
 * Builds the dialog's view model by binding each command to a handler, keeping only manufacturers
 * that have test plans, and restoring the previous search's manufacturer and search string when
 * one is given. It then subscribes HandleSelectionChanged and runs it once. The filter handlers
 * below each choose one manufacturer from that list with a predicate and reset the search string
 * to empty.
 */
using Cascade.Model.Testplans;
using Cascade.ViewModel.Commands;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cascade.ViewModel
{
	public partial class FactoryTestPlanSelectionDialogViewModel : DialogViewModel
	{
		#region Public Properties

		/// <summary>
		/// Writes go through SearchString rather than the field, so the lowercase name runs the
		/// same setter logic as SearchString.
		/// </summary>
		public string searchString { get => _searchString; set { SearchString = value;} }

		#endregion Public Properties

		#region Public Constructors

		public FactoryTestPlanSelectionDialogViewModel(List<CrManufacturer> manufacturers, LastSearchObject search)
		{
			OpenSelectedFactoryTestPlanCommand = new RelayCommand(OpenSelectedFactoryTestPlan);

			SetBosch = new RelayCommand(setbosch);
			SetBoschNew = new RelayCommand(setboschnew);
			FilterBoschNewManufacturersCommand = new RelayCommand(FilterBoschNewManufacturers);
			SetBoschUIS = new RelayCommand(setboschuis);
			SetBridelix = new RelayCommand(setdelphi);
			SetBridelixUIS = new RelayCommand(setdelphiuis);
			SetCatepillarUIS = new RelayCommand(setcatepillaruis);
			SetValderia = new RelayCommand(setdenso);
			SetFenberen = new RelayCommand(setazpi);
			SetHEUI = new RelayCommand(setheui);
			SetSiemens = new RelayCommand(setsiemens);
			SetVDOUIS = new RelayCommand(setvdouis);
			SetiArt = new RelayCommand(setiart);
			FilterBoschDci2ManufacturersCommand = new RelayCommand(FilterBoschDci2Manufacturers);
			Filter4PinUisManufacturersCommand = new RelayCommand(Filter4PinUisManufacturers);
			ClearSearchAndFilterCommand = new RelayCommand(ClearSearchAndFilter);
			FilterPetrolManufacturersCommand = new RelayCommand(FilterPetrolManufacturers);
			FilterUserManufacturersCommand = new RelayCommand(FilterUserManufacturers);

			OpenSelectedFactoryCodingTestPlanCommand = new RelayCommand(OpenSelectedFactoryCodingTestPlan);
			ExportCommand = new RelayCommand(RunAsyncAction);
			CheckInjectorCommand = new RelayCommand(CheckInjectorAsync);
			SelectionChangedCommand = new RelayCommand(OnSelectionChanged);

			SwitchToUserTestplans = new RelayCommand(switchtoplans);

			OpenAsUserTestplanCommand = new RelayCommand(OpenAsUserTestplan);
			MakeUserTargetCommand = new RelayCommand(MakeUserTarget);

			// The lambda reads SortColumn each time the command runs, so a reload uses the current
			// sort, not the one set at construction.
			ReloadList = new RelayCommand(async o => await ReloadFactoryTestplans(SortColumn));
			CodeWithUserTargetCommand = new RelayCommand(o => CodeWithTarget(TargetType.TARGET_TYPE_USER));
			// Both coding commands share CodeWithTarget and differ only in the target type they
			// pass.
			CodeWithFactoryTargetCommand = new RelayCommand(o => CodeWithTarget(TargetType.TARGET_TYPE_FACTORY));

			PrevPage = new RelayCommand(prevpage);
			NextPage = new RelayCommand(nextpage);

			// A manufacturer with an empty TestPlans is dropped here, so the Find calls below can
			// never select it.
			Manufacturers = manufacturers.Where(x => x.TestPlans.Any()).ToList();

			// One RelayCommand instance serves both CloseDialogCommand and CloseCommand.
			CloseDialogCommand = CloseCommand = new RelayCommand(OnCloseRequested);

			if (search != null)
			{
				// The last search's maker is the earlier dialog's; this dialog lists its own of that kind.
				if (search.Manufacturer != null) this.Manufacturer = Manufacturers.Find(m => m.GetType() == search.Manufacturer.GetType());
				// A null search string leaves the current SearchString unchanged rather than
				// clearing it.
				if (search.SearchString != null) this.SearchString = search.SearchString;
			}

			// The handler is subscribed before the direct call, so later selection changes reach
			// it as well.
			SelectionChanged += new EventHandler(HandleSelectionChanged);
			// The dialog opens with the plans of its maker and search listed.
			HandleSelectionChanged(this, EventArgs.Empty);
		}

		#endregion Public Constructors

		void FilterBoschNewManufacturers(object o)
		{
			// List.Find returns null when no manufacturer matches, which leaves Manufacturer null.
			this.Manufacturer = Manufacturers.Find(FilterCache.Instance.IsBoschNew);
			this.SearchString = "";
		}

		void FilterBoschDci2Manufacturers(object o)
		{
			this.Manufacturer = Manufacturers.Find(FilterCache.Instance.IsBoschDci2);
			this.SearchString = "";
		}

		void setiart(object o)
		{
			// The name is compared exactly and is case-sensitive.
			this.Manufacturer = Manufacturers.Find(x => x.Name == "Iart");
			this.SearchString = "";
		}

		void Filter4PinUisManufacturers(object o)
		{
			this.Manufacturer = Manufacturers.Find(FilterCache.Instance.Is4PinUis);
			this.SearchString = "";
		}

		void ClearSearchAndFilter(object o)
		{
			// Like the other filters, this also empties the search string.
			this.Manufacturer = Manufacturers.Find(FilterCache.Instance.IsAny);
			this.SearchString = "";
		}

	}
}
