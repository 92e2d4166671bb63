using System;
using System.Collections.Generic;

namespace Cascade.Model.Coding
{
    public class C3icoderesult
    {//If this is modified, please modify many functions overriding them
        public string code;
        public List<Tuple<int, string>> ErrorsList;
        public C3icoderesult()
        {
            code = "";
            // Each tuple marks one error cell: Item1 is the column, Item2 the colour.
            ErrorsList = new List<Tuple<int, string>>();/*Item1 is the column, Item2 is the colour*/
        }

    }
}
