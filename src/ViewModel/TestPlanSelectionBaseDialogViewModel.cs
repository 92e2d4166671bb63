namespace Cascade.ViewModel
{
  using Cascade.Model;
  using Cascade.Model.Testplans;
  using Cascade.ViewModel.Commands;
  using System;
  using System.Collections.Generic;
  using System.Windows.Input;

  public partial class TestPlanSelectionBaseDialogViewModel: DialogViewModel
  {

    public ICommand CloseCommand;

    public LastSearchObject LastSearch;

    /// <summary>
    /// The plan, user plan or result the closing tab handed back (a maker holding its injector);
    /// null when it was cancelled. The module reads it as SelectedTestPlan.
    /// </summary>
    public object UserData;

    public object SelectedTestPlan => UserData;

    RelayCommand tere;
    public RelayCommand Tere
    {
      get { return tere; }
      set
      {
        tere = value;
      }
    }

    FactoryTestPlanSelectionDialogViewModel factorytestplansviewmodel;
    public FactoryTestPlanSelectionDialogViewModel FactoryTestplansViewModel
    {
      get { return factorytestplansviewmodel; }
      set { factorytestplansviewmodel = value; }
    }

    ResultsSelectionDialogViewModel resultsselectionviewmodel;
    public ResultsSelectionDialogViewModel ResultsSelectionViewModel
    {
      get { return resultsselectionviewmodel; }
      set { resultsselectionviewmodel = value; }
    }

    UserTestPlanSelectionDialogViewModel testplansusersviewmodel;
    public UserTestPlanSelectionDialogViewModel UserTestplansViewModel
    {
      get { return testplansusersviewmodel; }
      set { testplansusersviewmodel = value; this.NotifyPropertyChanged(nameof(this.UserTestplansViewModel)); }
    }

    /// <summary>
    /// Helper property for the "New" creation dialog to select the current tab page.
    /// </summary>
    int tabpageindex;
    /// <summary>
    /// Raises no change notification itself; callers that set it must notify.
    /// </summary>
    public int TabPageIndex
    {
      get { return tabpageindex; }
      set { tabpageindex = value; }
    }

    /// <summary>
    /// Builds the three tab view models and routes their dialogs (editor, file dialogs, messages),
    /// closing and switch events to this dialog. The lastsearch argument goes only to the factory tab; the LastSearch field
    /// starts empty here.
    /// </summary>
    public TestPlanSelectionBaseDialogViewModel(LastSearchObject lastsearch, List<CrManufacturer> visible_manufacturers)
      : base()
    {
      CloseCommand = new RelayCommand(CloseDialog);

      if (LastSearch == null)
        LastSearch = new LastSearchObject();

      this.ResultsSelectionViewModel = new ResultsSelectionDialogViewModel(visible_manufacturers);
      this.FactoryTestplansViewModel = new FactoryTestPlanSelectionDialogViewModel(visible_manufacturers, lastsearch);
      this.UserTestplansViewModel = new UserTestPlanSelectionDialogViewModel(visible_manufacturers);

      this.UserTestplansViewModel.NewDialog += NotifyTestplanFileSelection;
      this.ResultsSelectionViewModel.Closing += ChildDialog_Closing;
      this.FactoryTestplansViewModel.NewDialog += NotifyTestplanFileSelection;
      this.FactoryTestplansViewModel.Closing += ChildDialog_Closing;
      this.UserTestplansViewModel.Closing += ChildDialog_Closing;
      this.ResultsSelectionViewModel.NewDialog += NotifyTestplanFileSelection;
      this.FactoryTestplansViewModel.SwitchToUserTestplansEvent += FactoryTestplansViewModel_SwitchToPlans;
    }

    protected override void OnFileIOProviderSet()
    {
      this.UserTestplansViewModel.FileIOProvider = this.FileIOProvider;
      this.FactoryTestplansViewModel.FileIOProvider = this.FileIOProvider;
      // The results tab gets its own provider instead of the one set on this dialog.
      this.ResultsSelectionViewModel.FileIOProvider = Cascade.Model.FileIOProvider.GetInstance();
    }

    private void NotifyTestplanFileSelection(object sender, EventArgs e)
    {
      // A tab's dialog is shown through this dialog's owner.
      this.OnNewDialog((NewDialogEventArgs)e);
    }

    private void FactoryTestplansViewModel_SwitchToPlans(object sender, EventArgs e)
    {
      // Selects the user plans tab and raises the change so the bound tab control follows, even
      // when no manufacturer comes with the event.
      this.TabPageIndex = EmbeddedData.GetInt(1);
      this.NotifyPropertyChanged(nameof(this.TabPageIndex));

      CrManufacturer manufacturer = (e as SwitchToPlansEventArgs).Manufacturer;
      if (manufacturer == null)
        return;

      // Matches by name rather than by reference, since the manufacturer from the factory tab need
      // not be the same instance as the one in the user tab's list. Find returns null when no name
      // matches, which leaves the user tab with no selection.
      this.UserTestplansViewModel.SelectedOriginalManufacturer = this.UserTestplansViewModel.OriginalManufacturers?.Find(m => string.Equals(m.Name, (e as SwitchToPlansEventArgs).Manufacturer.Name));
    }

    /// <summary>
    /// Takes over the closing tab's UserData as this dialog's result, then closes this dialog too.
    /// The type checks are exact, so a subclass of a tab view model is not matched and its result
    /// is not copied.
    /// </summary>
    private void ChildDialog_Closing(object sender, EventArgs e)
    {
      if (sender.GetType() == typeof(FactoryTestPlanSelectionDialogViewModel))
      {
        this.UserData = this.FactoryTestplansViewModel.UserData;
        // Only the factory tab hands back a search, so closing another tab keeps the previous
        // LastSearch.
        LastSearch = this.FactoryTestplansViewModel.LastSearch;
      }

      if (sender.GetType() == typeof(UserTestPlanSelectionDialogViewModel))
        this.UserData = this.UserTestplansViewModel.UserData;

      if (sender.GetType() == typeof(ResultsSelectionDialogViewModel))
        this.UserData = this.ResultsSelectionViewModel.UserData;

      this.Close();
    }

    private Object resulttestplan;
    public Object ResultTestPlan
    {
      get { return resulttestplan; }
    }

    private Object selectedmanufacturer;
    public Object SelectedManufacturer
    {
      get { return selectedmanufacturer; }
      private set { selectedmanufacturer = value; }
    }

    private void CloseDialog(object obj)
    {
      this.Close();
    }
  }
}
