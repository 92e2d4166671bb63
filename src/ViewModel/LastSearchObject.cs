namespace Cascade.ViewModel
{
  using Cascade.Model.Testplans;

  /// <summary>
  /// Pairs the maker with the text of a search. Both fields stay null until set.
  /// </summary>
  public class LastSearchObject
  {
    public CrManufacturer Manufacturer;
    public string SearchString;
  }
}
