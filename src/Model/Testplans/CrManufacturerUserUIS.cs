using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Collections;


namespace Cascade.Model.Testplans
{
    /// <summary>
    /// We need the UIS as well as the "normal" user object,
    /// because we have included the implementations as lambdas passed to base methods,
    /// thus, we cannot cast them. Instead, we override the base methods here.
    /// </summary>
    public class CrManufacturerUserUIS : CrManufacturerUser
    {
        /// <summary>
        /// Every instance is the user UIS make with the name "UIS".
        /// </summary>
        public CrManufacturerUserUIS()
        { 
            this.ManufacturerType = ManufacturerType.MANUFACTURER_USER_UIS;
            this.Name = "UIS";
        }
        public override async Task< List<ICrInjector>> GetInjectorsList()
        {
            // Linq Mehoden für den Typcast gehen leider nicht, da sie nicht ICrInjector, sondern CrInjectorUserUIS zurückgeben.
            IEnumerable<ICrInjector> injsEnumUIS = await base.GetInjectorsList();
            // OfType drops every entry that is not a CrInjectorUserUIS, so the list holds only
            // this variant's injectors. Null entries are dropped too, and an empty base list gives
            // an empty result.
            IEnumerable <ICrInjector> injsEnum = injsEnumUIS.OfType<CrInjectorUserUIS>();
            
                return injsEnum.ToList();
            
        }

        public override async Task<IList<ICrManufacturer>> GetResultsList()
        {
            // Linq Mehoden für den Typcast gehen leider nicht, da sie nicht ICrManufacturer, sondern CrManufacturerUserUIS zurückgeben.
            IList<ICrManufacturer> manufsUIS = await base.GetResultsList();
            // The filter keeps only CrManufacturerUserUIS entries, so manufacturers of other
            // variants never appear in this list.
            IEnumerable<ICrManufacturer> manufsEnum = manufsUIS.OfType<CrManufacturerUserUIS>();

                return manufsEnum.ToList();

        }
    }
}
