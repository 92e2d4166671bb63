using System.Collections.Generic;
using System.Linq;
using Cascade.ViewModel;
using Cascade.ViewModel.Commands;
using Xunit;

namespace Cascade.Tests
{
    public class ModuleTests
    {
        // The F-key path: MainWindow's KeyBinding passes the key name, the module hands it to its
        // button bar, and the button on that key runs its command.
        [Fact]
        public void AnFKeyRunsTheCommandOfTheButtonOnThatKeyOnly()
        {
            var bar = new FCommandButtonsViewModel();
            var ran = new List<string>();
            foreach (fbutton button in bar.FCommandButtonsCollection.Where(b => b.FKeyIndex < 12))
            {
                string key = button.FKeyName;
                button.SetCommand(new RelayCommand(parameter => ran.Add(key)));
            }

            bar.ExecuteFCommand("F7");

            Assert.Equal(new[] { "F7" }, ran);
        }

        // A key whose button has no command yet, or whose command is switched off, does nothing.
        [Fact]
        public void AnFKeyOnADisabledOrUnassignedButtonDoesNothing()
        {
            var bar = new FCommandButtonsViewModel();
            bool ran = false;
            var command = new RelayCommand(parameter => ran = true);
            bar.FCommandButtonsCollection.Single(b => b.FKeyName == "F2").SetCommand(command);
            command.IsEnabled = false;

            bar.ExecuteFCommand("F2");
            bar.ExecuteFCommand("F3");

            Assert.False(ran);
        }
    }
}
