/*
 * Builds a paginated A4 print preview of a test report in a document viewer and prints it on
 * command. When the template is applied, the flat list of report items is grouped into numbered
 * steps with their results, and channel visibility is taken from the print settings. Every step is
 * then laid out once on the first page just to measure its height. Those heights drive a greedy
 * fill: the first page, which has a header, keeps as many steps as fit, and each further page is
 * created, laid out to learn its free height, and filled from where the last page stopped.
 */
using Cascade.ViewModel.Report;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using Cascade.Model;
using Cascade.ViewModel;
using Cascade.View.Report;
using System.Windows.Input;

namespace Cascade.View
{
    public partial class ReportPrintingControl : UserControl
    {
        public ReportPrintingControl()
        {
            InitializeComponent();
        }

        public override async void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Without a ReportPrintingViewModel as data context nothing is built, and the viewer
            // keeps whatever document it had.
            var viewModel = DataContext as ReportPrintingViewModel;
            if (viewModel == null)
                return;

            var reportControl = new ReportControl();
            var allTestPlanItems = GetTestPlanItemsNew(viewModel);
            var fixedDoc = new FixedDocument();
            var fixedPage = CreateFixedPage(fixedDoc);

            var templateReport = new ReportViewModel();
            templateReport.Client = viewModel.Client;
            templateReport.Owner = viewModel.Owner;
            templateReport.Manufacturer = viewModel.Manufacturer;
            templateReport.ResultsGraphContent = viewModel.ResultsGraphContent;
            templateReport.InjectorManufacturer = viewModel.InjectorManufacturer;
            templateReport.InjectorTypeNo = viewModel.InjectorTypeNo;
            templateReport.Injector1Code = viewModel.Injector1Code;
            templateReport.Injector2Code = viewModel.Injector2Code;
            templateReport.Injector3Code = viewModel.Injector3Code;
            templateReport.Injector4Code = viewModel.Injector4Code;
            templateReport.InjectorCodeIdentifier = viewModel.InjectorCodeIdentifier;
            templateReport.Injector1Serial = viewModel.Injector1Serial;
            templateReport.Injector2Serial = viewModel.Injector2Serial;
            templateReport.Injector3Serial = viewModel.Injector3Serial;
            templateReport.Injector4Serial = viewModel.Injector4Serial;

            templateReport.PrintingVisibilities = viewModel.Visibilities;

            // Only this first page gets the copied client and injector fields and HasHeader set to
            // true; later pages get just the page number and visibilities.
            int pageNumber = 1;
            templateReport.PageNumber = pageNumber;
            templateReport.HasHeader = true;
            reportControl.DataContext = templateReport;
            fixedPage.Children.Add(reportControl);

            // Channels 1 to 4 follow the matching injector visibility switch, and other channel
            // numbers keep their current IsVisible. The cast holds because GetTestPlanItemsNew
            // only returns TestPlanStepPrintViewModel instances.
            foreach (TestPlanItemViewModel item in allTestPlanItems)
            {
                foreach (TestPlanStepResultViewModel result in ((TestPlanStepPrintViewModel)item).Results)
                {
                    foreach (FlowChannelMeasurementResult measurement in result.Channels)
                    {
                        switch (measurement.ChannelNumber)
                        {
                            case 1:
                                measurement.IsVisible = templateReport.PrintingVisibilities.IsVisible_Injector1.Enabled;
                                break;
                            case 2:
                                measurement.IsVisible = templateReport.PrintingVisibilities.IsVisible_Injector2.Enabled;
                                break;
                            case 3:
                                measurement.IsVisible = templateReport.PrintingVisibilities.IsVisible_Injector3.Enabled;
                                break;
                            case 4:
                                measurement.IsVisible = templateReport.PrintingVisibilities.IsVisible_Injector4.Enabled;
                                break;
                        }
                    }
                }
                // Every item is added to the first page at this point only so that each gets a
                // generated container to measure. The fit call below clears the list and keeps
                // only what fits.
                templateReport.TestPlanItems.Add(item);
            }

            await ArrangeElementAsync(fixedPage);
            var templateItemHeights = GetControlHeights(reportControl, templateReport);

            // The available height is the items control's laid-out height on a page that already
            // holds the header, so the first page takes fewer items than later pages.
            int current = FitTestPlanItemsToPageNew(
                allTestPlanItems, reportControl.testPlanItemsControl.ActualHeight, templateReport, templateItemHeights, 0);
            // The loop ends because every fit call places at least one item, so the index always
            // advances.
            while (current < allTestPlanItems.Count)
            {
                pageNumber++;
                current = await GetResizedTestItems(templateReport, allTestPlanItems, fixedDoc, pageNumber, templateItemHeights, current);
            }

            documentViewer.Document = fixedDoc;
            HideFindToolbar();
        }

        private void HideFindToolbar()
        {
            // The viewer's template must already be applied for this named part to be found.
            var findToolbar = documentViewer.Template.FindName("FIND_TOOLBAR_PART", documentViewer) as ContentControl;
            findToolbar.Visibility = Visibility.Collapsed;
        }

        static List<double> GetControlHeights(ReportControl rc, ReportViewModel drc)
        {
            List<double> output = new List<double>();

            foreach (TestPlanItemViewModel tp in drc.TestPlanItems)
            {
                // Containers exist only because these items were laid out on the first page.
                // Measuring against a size close to the page gives the height each step will need.
                FrameworkElement fe = (FrameworkElement)rc.testPlanItemsControl.ItemContainerGenerator.ContainerFromItem(tp);
                fe.Measure(new Size(795, 1123));
                output.Add(fe.DesiredSize.Height);
            }
            return output;
        }

        private async Task<int> GetResizedTestItems(ReportViewModel currentReportViewModel, List<TestPlanItemViewModel> items, FixedDocument fixedDoc, int pageNumber, List<double> heights, int startPos)
        {
            var pageReport = new ReportViewModel();
            pageReport.PrintingVisibilities = currentReportViewModel.PrintingVisibilities;
            pageReport.PageNumber = pageNumber;

            // Render the test area
            var reportControl = new ReportControl();
            // The page is added to the document before its contents are known. Since the fit
            // always places one item, no page stays empty.
            FixedPage fixedPage = CreateFixedPage(fixedDoc);
            fixedPage.DataContext = pageReport;
            fixedPage.Children.Add(reportControl);

            await ArrangeElementAsync(fixedPage);
            // Returns the index of the first item that did not fit, which becomes the start for
            // the next page.
            startPos = FitTestPlanItemsToPageNew(items, reportControl.testPlanItemsControl.ActualHeight, pageReport, heights, startPos);
            return startPos;
        }

        private static FixedPage CreateFixedPage(FixedDocument document)
        {
            var pageContent = new PageContent();
            var fixedPage = new FixedPage();
            // A4 is 8.27 by 11.69 inches, and WPF uses 96 units per inch, giving about 794 by
            // 1122.
            fixedPage.Width = 96 * 8.27;
            fixedPage.Height = 96 * 11.69;
            pageContent.Child = fixedPage;
            document.Pages.Add(pageContent);
            return fixedPage;
        }

        // This uses the layout system to get the test info items to fit onto the printed page with layout awareness.
        private static int FitTestPlanItemsToPageNew(List<TestPlanItemViewModel> items, double availableHeight, ReportViewModel printTemplate, List<double> heights, int startPos)
        {
            double templateHeight = 0;
            // The first item on a page is always accepted even if it is taller than the space, so
            // oversized steps still get printed. For example, with 500 available and heights 200,
            // 250 and 100, the first two give 450, and adding 100 would reach 550, so 2 is
            // returned.
            int firstItem = startPos;
            printTemplate.TestPlanItems.Clear();

            while (startPos < items.Count)
            {
                TestPlanItemViewModel item = items[startPos];
                double itemHeight = heights[startPos];
                // The comparison is strict, so an item that would exactly fill the remaining space
                // moves to the next page.
                if (templateHeight + itemHeight < availableHeight || startPos == firstItem)
                {
                    templateHeight += itemHeight;

                    printTemplate.TestPlanItems.Add(item);
                }
                else
                {
                    break;
                }
                startPos++;
            }
            return startPos;
        }

        private static async Task ArrangeElementAsync(FrameworkElement element)
        {
            // The element needs an explicit Width and Height, which CreateFixedPage supplies,
            // because these become the measure size.
            element.Measure(new Size(element.Width, element.Height));
            element.Arrange(new Rect(element.DesiredSize));
            element.UpdateLayout();
            Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
            // The empty dispatcher call yields, so work already queued on the dispatcher runs
            // before heights are read.
            await dispatcher.InvokeAsync<object>(() => null);
        }

        private List<TestPlanItemViewModel> GetTestPlanItemsNew(ReportPrintingViewModel reportViewModel)
        {
            List<TestPlanItemViewModel> items = new List<TestPlanItemViewModel>();
            TestPlanStepPrintViewModel currentStep = null;
            List<TestPlanStepResultViewModel> rep = null;
            int stepNumber = 0;
            foreach (TestPlanItemViewModel testPlanItem in reportViewModel.ReportItems)
            {
                if (testPlanItem is TestPlanStepViewModel)
                {
                    // Steps with no results are dropped, but stepNumber still counts them, so
                    // printed numbers can skip.
                    if (currentStep != null && rep.Count > 0)
                    {
                        currentStep.Results.AddRange(rep);
                        items.Add(currentStep);
                    }
                    rep = new List<TestPlanStepResultViewModel>();
                    currentStep = new TestPlanStepPrintViewModel(testPlanItem as TestPlanStepViewModel) { Number = ++stepNumber };
                }

                // Results are tagged with the name and number of the most recent step before them.
                // Items that are neither steps nor results are ignored.
                if (!(testPlanItem is TestPlanStepResultViewModel)) continue;
                TestPlanStepResultViewModel reportItem = testPlanItem as TestPlanStepResultViewModel;
                reportItem.StepName = currentStep.Name;
                reportItem.StepNumber = currentStep.Number;
                rep.Add(reportItem);
            }

            // The last step has no following step to flush it, so it is added here.
            if (currentStep != null && rep.Count > 0)
            {
                currentStep.Results.AddRange(rep);
                items.Add(currentStep);
            }

            return items;
        }

        private void PrintCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            PrintDialog printDialog = new PrintDialog();
            printDialog.UserPageRangeEnabled = true;
            bool? dialogResult = printDialog.ShowDialog();
            if (dialogResult != true)
                return;

            DocumentPaginator paginator = documentViewer.Document.DocumentPaginator;
            // When the user chose a page range, the paginator is wrapped so only those pages are
            // sent.
            if (printDialog.PageRangeSelection == PageRangeSelection.UserPages)
                paginator = new PageRangeDocumentPaginator(documentViewer.Document.DocumentPaginator, printDialog.PageRange);
            printDialog.PrintDocument(paginator, "PRINT_JOB_DESCRIPTION");
        }
    }
}
