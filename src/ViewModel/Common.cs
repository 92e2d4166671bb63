/*
 * Lets the user pick a test plan file in a dialog and load it. OpenTestPlan shows an open-file
 * dialog through the dialog handler and, if the user confirms, passes the chosen path to
 * OpenTestPlanFromFile. That method checks that the file exists, opens it through the file IO
 * provider and parses it with Testplan.FromStream. On success it returns the parsed plan paired
 * with its path. On failure it shows the collected error text in an information dialog and returns
 * null.
 */
using System;
using System.IO;
using Cascade.Model;
using Cascade.Model.Testplans;
using Cascade.ViewModel;

namespace Cascade.ViewModel {
    public static class Common {
        public static Tuple<object, string> OpenTestPlan(IDialogHandler dialogHandler,
            Cascade.Model.IFileIOProvider fileIOProvider,
            string defaultpath) {
            if (dialogHandler == null) throw new ArgumentNullException();
            if (fileIOProvider == null) throw new ArgumentNullException();

            OpenFileDialogViewModel ofdvm = new OpenFileDialogViewModel();
            ofdvm.Title = "Open Test Plan";
            ofdvm.InitialDirectory = defaultpath;
            dialogHandler.ShowDialog(ofdvm);
            // Only a result equal to true continues; any other result returns null and leaves the
            // file alone.
            bool dialogResult = ofdvm.DialogResult == true;
            if (dialogResult) {
                return OpenTestPlanFromFile(dialogHandler, fileIOProvider, ofdvm.FileName);
            }

            return null;
        }

        public static Tuple<object, string> OpenTestPlanFromFile(IDialogHandler dialogHandler,
            Cascade.Model.IFileIOProvider fileIOProvider,
            string filePath) {
            Tuple<object, string> tuple = null;
            if (filePath == null) throw new ArgumentNullException();
            if (dialogHandler == null) throw new ArgumentNullException();
            if (fileIOProvider == null) throw new ArgumentNullException();
            // A missing file returns null without showing any dialog, unlike a parse failure.
            if (!fileIOProvider.FileExists(filePath)) {
                return null;
            }

            System.IO.Stream inputStream = null;
            string errorMessage = "";
            // If opening fails, its message is kept and inputStream stays null, but parsing is
            // still attempted; the dialog then shows both messages joined.
            try {
                inputStream = fileIOProvider.GetFileStream(filePath);
            } catch (Exception e) {
                errorMessage += e.Message;
            }
            try {

                Cascade.Model.Testplans.CrManufacturer tp = Cascade.Model.Testplans.Testplan.FromStream(inputStream);

                tuple = new Tuple<object, string>(tp, filePath);
            } catch (Exception e) {
                errorMessage += e.Message;
                Console.WriteLine(errorMessage);
                InformationDialogViewModel informationDialogViewModel = new InformationDialogViewModel();
                informationDialogViewModel.Message = "File is not a valid Testplan file.\nError message: " + errorMessage;
                dialogHandler.ShowDialog(informationDialogViewModel);

                tuple = null;
            } finally {
                // The null check covers a failed open, so the stream is closed after success or
                // failure alike.
                if (inputStream != null) {
                    inputStream.Close();
                }
            }
            return tuple;
        }
    }
}
