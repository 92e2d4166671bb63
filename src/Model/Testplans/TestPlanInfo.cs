using System;
using System.Collections.Generic;

namespace Cascade.Model.Testplans
{
    [Serializable]
    public class TestPlanInfo
    {
        public List<string> Texts { get; set; }
        public List<string> Pictures { get; set; }
        public List<string> Files { get; set; }
        /// <summary>
        /// Each new instance goes, with the current execution context, to three helpers in this
        /// order; no list is assigned here.
        /// </summary>
        public TestPlanInfo()
        {
            Texts = new List<string>();
            Pictures = new List<string>();
            Files = new List<string>();
        }

        public List<string> Testplan_Lastused { get; set; }

        /// <summary>
        /// Paths and switch states the test info dialog merges from the plans it is given.
        /// </summary>
        public List<string> Cf_Paths { get; set; } = new List<string>();
        public List<string> Mf_Paths { get; set; } = new List<string>();
        public List<string> SwitchStates { get; set; } = new List<string>();
    }
}
