using System;
using System.Collections.Generic;
using Cascade.Model.Coding;
using Cascade.Model.Testplans;

namespace Cascade.ViewModel
{
    /// <summary>
    /// Shows the code of each channel's injector for one result set, as the coder computes it.
    /// </summary>
    public class CodeDialogViewModel : DialogViewModel
    {
        private readonly Coding coder;
        private readonly int resultNo;
        private string code;

        public CodeDialogViewModel(Coding coder, int resultNo)
        {
            this.coder = coder;
            this.resultNo = resultNo;
        }

        /// <summary>
        /// Setting the injector computes its codes on channels 1 to 4.
        /// </summary>
        public ICrInjector Injector
        {
            set
            {
                coder.InjectorForCoding = value;
                Title = coder.CodeIdentifierString;
                List<string> lines = new List<string>();
                for (int channel = 1; channel <= 4; channel++)
                    lines.Add(channel + ": " + coder.GetCode(channel, resultNo));
                Code = string.Join(Environment.NewLine, lines);
            }
        }

        public string Code
        {
            get => code;
            private set
            {
                code = value;
                OnPropertyChanged(nameof(Code));
            }
        }
    }
}
