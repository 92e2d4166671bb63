using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Cascade.Model.Coding;
using Cascade.Model.Testplans.PetrolBase;

namespace Cascade.Model.Testplans
{
    public class PrManufacturerUser : CrManufacturerUser
    {
        public PrManufacturerUser()
        {
            // Every user manufacturer created here starts as an injector type with the "BIP"
            // injector number.
            ManufacturerType = ManufacturerType.MANUFACTURER_USER_PETROL;
            Name = "BIP";
        }

        /// <summary>
        /// Получение списка инжекторов (For Petrol Split - getting injectors only)
        /// </summary>
        public override async Task<List<ICrInjector>> GetInjectorsList()
        {
            // Only PrInjectorUser entries from the base list are kept; other injector kinds are
            // dropped, and an empty base list yields an empty result.
            return (await base.GetInjectorsList()).OfType<PrInjectorUser>().ToList<ICrInjector>();
        }

        /// <summary>
        /// ДЛЯ Petrol SPLIT*
        /// Получить все списки ТОЛЬКО ДЛЯ ВЫВОДА НА ГРИД
        /// </summary>
        public override async Task<IList<ICrManufacturer>> GetResultsList()
        {
            var list = await base.GetResultsList();
            // Only the user and petrol manufacturer kinds listed here reach the grid; a new petrol
            // manufacturer class must be added here to appear.
            return list.Where(x =>
                x is PrManufacturerUser ||
                x is PrManufacturerPetrol6bar).ToList();
        }
    }
}
