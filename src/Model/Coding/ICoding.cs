/*
 * Describes a coding: the injector is passed in through a write-only setter, the coding reports
 * its type and identifier, and GetCode returns a code string for each channel and result number.
 */
using System.Collections.Generic;
using Cascade.Model.Testplans;

namespace Cascade.Model.Coding
{
    public interface ICoding
    {
        bool DebugMode { set; }
        List<CodeCalulationOptions> CalculationOptions { get; }
        ICrInjector InjectorForCoding { set; }
        CodeType CodeType { get; }
        string CodeIdentifierString { get; }
        string GetCode(int ChannelNo, int resultNo);
    }
}
