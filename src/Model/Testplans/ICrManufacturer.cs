/*
 * Lists the injector makers and injector families a test can target. Also defines a manufacturer
 * contract that loads its injector list asynchronously and keeps the injector currently chosen.
 */
namespace Cascade.Model.Testplans
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Cascade.ViewModel;

    public enum ManufacturerType
	{
		MANUFACTURER_BOSCH,
		MANUFACTURER_BRIDELIX,
		MANUFACTURER_VALDERIA,
		MANUFACTURER_SIEMENS,
		MANUFACTURER_FENBEREN,
		MANUFACTURER_HEUI,
		MANUFACTURER_BOSCH_UIS,
		MANUFACTURER_BRIDELIX_UIS,
		MANUFACTURER_CATEPILLAR_UIS,
		MANUFACTURER_USER,
		MANUFACTURER_USER_UIS,
		MANUFACTURER_IART,
		MANUFACTURER_BOSCH_NEW,
		MANUFACTURER_VDO_UIS,
		MANUFACTURER_4PIN_UIS,
		MANUFACTURER_BOSCH_DCI2,
		MANUFACTURER_PETROL,
		MANUFACTURER_USER_PETROL,
		MANUFACTURER_PETROL_VDO,
		MANUFACTURER_PETROL_6BAR,
		MANUFACTURER_PETROL_BOSCH_PIEZO,
	}

    public interface ICrManufacturer
    {
        ManufacturerType ManufacturerType { get; set; }
        string Name { get; set; }
        Task<List<ICrInjector>> GetInjectorsList();
        /// <summary>
        /// This is typed as the concrete CrInjector rather than ICrInjector, so an item from
        /// GetInjectorsList needs a cast before it can be assigned here.
        /// </summary>
        CrInjector SelectedInjector { get; set; }
    }
}
