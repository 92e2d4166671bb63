/*
 * A test plan subclass that holds a list of injector names and fixes its table name when
 * constructed.
 */
using System.Collections.Generic;

namespace Cascade.Model.Testplans
{
  public class CrTestPlanValderiaDLN : CrTestPlan
  {
    /// <summary>
    /// Starts null, and the setter stores the caller's list itself, so later outside changes show
    /// here.
    /// </summary>
    private List<string> _InjectorsList;

    public List<string> InjectorsList { get => _InjectorsList; set => _InjectorsList = value; }
    public CrTestPlanValderiaDLN()
    {
      TestPlansTableName = "CONNTESTPLANS";
    }
  }
}
