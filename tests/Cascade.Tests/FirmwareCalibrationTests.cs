using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Cascade.Model;
using Cascade.Model.DeviceCommunication;
using Cascade.ViewModel;
using Xunit;

namespace Cascade.Tests
{
    /// <summary>
    /// Firmware update and calibration against the tester stand-in.
    /// </summary>
    [Collection("Tester device")]
    public class FirmwareCalibrationTests
    {
        static FirmwareCalibrationTests()
        {
            // More pool threads from the start, so tests waiting on the device do not stall while
            // the pool grows slowly.
            System.Threading.ThreadPool.SetMinThreads(32, 32);
        }

        private static async Task<DeviceCommunicator> ConnectAsync(Product product)
        {
            var communicator = new DeviceCommunicator(product) { Logger = new DebugLogger() };
            bool connected = false;
            // Up to three attempts; the loop stops at the first success.
            for (int attempt = 0; attempt < 3 && !connected; attempt++)
                connected = await communicator.ConnectAsync();
            Assert.True(connected);
            product.Communicator = communicator;
            return communicator;
        }

        private static async Task<List<ul_status>> UploadAsync(TesterDevice device, byte[] image)
        {
            var communicator = await ConnectAsync(new TriumphProduct());
            var service = new DeviceTransferService(communicator);
            var states = new List<ul_status>();
            // Events may arrive on other threads, so the list is locked. Each event records the
            // state current at that moment.
            service.StateChanged += (s, e) => { lock (states) states.Add(service.CurrentFwUploadState); };
            // Bounds the upload to 60 s. On timeout WaitAsync throws and the test fails instead of
            // hanging.
            await service.UploadAsync(new MemoryStream(image)).WaitAsync(TimeSpan.FromSeconds(60));
            await communicator.CloseAsync();
            return states;
        }

        [Fact]
        public async Task FirmwareUploadGoesThroughTheBootloaderStatesAndWritesTheImage()
        {
            using var device = new TesterDevice();
            // Each byte is (i * 7) truncated to a byte, e.g. i = 40 gives 280, stored as 24. The
            // varying pattern shows lost or shifted bytes.
            byte[] image = Enumerable.Range(0, 700).Select(i => (byte)(i * 7)).ToArray();

            var states = await UploadAsync(device, image);

            Assert.Equal(new[] { ul_status.FIND_PORT, ul_status.ENTER_BOOTLOADER, ul_status.SWITCH_TO_BINARY, ul_status.GET_CHIP_ID,
                ul_status.UPLOAD_INIT, ul_status.WRITE_FW, ul_status.CHECK_FW, ul_status.REBOOT, ul_status.DONE }, states);
            // Only the written part of the flash is compared.
            Assert.Equal(image, device.Bootloader.Flash.Take(device.Bootloader.FlashWritten));
            Assert.True(device.Bootloader.Started);
        }

        [Fact]
        public async Task FirmwareUploadStopsWhenTheDeviceDoesNotAnswerTheBootloader()
        {
            using var device = new TesterDevice { HasBootloader = false };

            var states = await UploadAsync(device, new byte[16]);

            // Without a bootloader the upload fails right after finding the port, and no
            // bootloader is ever created.
            Assert.Equal(new[] { ul_status.FIND_PORT, ul_status.FAILED }, states);
            Assert.Null(device.Bootloader);
        }

        [Fact]
        public async Task FirmwareUpdateDialogSaysSoAndStopsWhenNoImageIsEmbedded()
        {
            using var device = new TesterDevice();
            var product = new TriumphProduct();
            var communicator = await ConnectAsync(product);
            var dialog = new FirmwareUpdateDialog(communicator, product);

            dialog.Start.Execute(null);

            // Status holds the text keys, so it is matched by key, with the failure last.
            Assert.Contains("stdNoFirmwareImageEmbedded", dialog.Status);
            Assert.EndsWith("stdUploadFailed", dialog.Status);
            // Both buttons are enabled again after the failure, so the user can retry or close.
            Assert.True(dialog.Start.IsEnabled && dialog.CloseB.IsEnabled);
            Assert.Null(device.Bootloader);
            await communicator.CloseAsync();
        }
    
        private static async Task WaitForAsync(Func<bool> condition)
        {
            // Polls every 50 ms for up to 30 s, then checks once more so a timeout fails the
            // assert.
            for (int waited = 0; !condition() && waited < 30000; waited += 50)
                await Task.Delay(50);
            Assert.True(condition());
        }

        [Fact]
        public async Task CalibrationRunsTheInjectorStageThenTheFlowMeterStageWithItsOwnReference()
        {
            using var device = new TesterDevice();
            var communicator = await ConnectAsync(new TriumphProduct());
            // The module's root device polls the calibration status too, from connect on.
            new Root { Communicator = communicator }.startIO();
            var dialog = new CalibrationViewModel(communicator);
            var texts = new List<string>();
            dialog.PropertyChanged += (s, e) => { lock (texts) texts.Add(dialog.CalibrationStatus); };
            int Finished() { lock (texts) return texts.Count(t => t == "CalibrationFinished"); }

            // Calibration is started only after the dialog has shown the waiting text.
            await WaitForAsync(() => { lock (texts) return texts.Contains("WaitingForDevice"); });
            dialog.CalibrationCommand.Execute(null);
            await WaitForAsync(() => Finished() == 1);
            // The second run is the flow meter stage, which uses its own reference.
            dialog.CalibrationCommand.Execute(null);
            await WaitForAsync(() => Finished() == 2);
            dialog.CloseCommand.Execute(null);

            // The start references of the program's settings file (App.config).
            Assert.Equal(new[] { 1.5, 2.5 }, device.CalibrationReferences);
            // Every change is recorded, so this list shows each stage passes once through
            // measuring to finished.
            Assert.Equal(new[] { "WaitingForDevice", "MeasurementInProgress", "CalibrationFinished", "MeasurementInProgress", "CalibrationFinished" }, texts);
            await communicator.CloseAsync();
        }
}
}
