using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;


namespace Cascade.Model.Testplans
{
    /// <summary>
    /// Defines the <see cref="PrInjectorUser" />
    /// </summary>
    public class PrInjectorUser : CrInjectorUser
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PrInjectorUser"/> class.
        /// </summary>
        public PrInjectorUser()
        {
        }

        /// <summary>
        /// The GetProfilesList
        /// </summary>
        /// <returns>The <see cref="Task{List{CrPulseProfile}}"/></returns>
        public async Task<List<CrPulseProfile>> GetProfilesList()
        {
            List<CrPulseProfile> output = new List<CrPulseProfile>();
            // The table name ends with this injector's Id, so each injector reads its own profile
            // table; an Id of 7 reads tblPulseProfiles7.
            DataTable dataTable = await this.GetSQLSelectResult("SELECT * FROM tblPulseProfiles" + this.Id);
            foreach (DataRow dr in dataTable.Rows)
            {
                PrPulseProfileUser base2 = new PrPulseProfileUser
                {
                    Id = Convert.ToInt32(dr["Id"]),
                    PulseProfileType = (CrPulseProfileType)Convert.ToInt32(dr["ProfileType"]),
                    Name = dr["Name"].ToString()
                };
                // Each profile is prepared and awaited before the next row is read, so rows are
                // handled one at a time in table order.
                await base2.LoadAsync();
                output.Add(base2);
            }
            return output;
        }

        /// <summary>
        /// The GetTestplansList
        /// </summary>
        /// <returns>The <see cref="Task{List{CrTestPlan}}"/></returns>
        public override async Task<List<CrTestPlan>> GetTestplansList()
        {
            // Callers never get null; when a list exists, the same instance is returned rather
            // than a copy.
            return (base.TestplansList != null) ? base.TestplansList : new List<CrTestPlan>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PrInjectorUser"/> class.
        /// </summary>
        /// <param name="ch">The ch<see cref="CrInjectorUser"/></param>
        public PrInjectorUser(CrInjectorUser ch)
        {
            try
            {
                // Properties come from the runtime type of ch, so a subclass passed in contributes
                // its own properties too.
                System.Reflection.PropertyInfo[] props = ch.GetType().GetProperties();
                foreach (System.Reflection.PropertyInfo prop in props)
                {
                    // Each value is looked up by name on this object and assigned as is, so
                    // reference-type values end up shared with ch.
                    this.GetType().GetProperty(prop.Name).SetValue(this, prop.GetValue(ch, null), null);
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so properties copied before the
                // failure keep their values and the rest stay at their defaults.
                ErrorLogger.Log(ex.Message);
            }
        }
    }
}
