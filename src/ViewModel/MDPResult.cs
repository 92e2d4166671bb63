/*
 * Holds one result: the injector it belongs to, pairs of width and flow values, and a time, with
 * the pair list starting empty.
 */
using System;
using System.Collections.Generic;
using Cascade.Model;

namespace Cascade.ViewModel
{
    public class MDPResult
    {
        public Injector AssociatedInjector;
        public List<Tuple<double, double>> WidthFlowValues;
        public double MDPtime;

        public MDPResult()
        {
            WidthFlowValues = new List<Tuple<double, double>>();
        }
    }

}
