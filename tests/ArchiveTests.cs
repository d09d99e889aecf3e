/*
 * Tests the archive data factory and the data buffer through their public calls, using shared
 * setup from TestEnvironment and the settings and loading calls of CEddOMApiWrapper. Four tests
 * start communication on a factory, wait for archived values, then stop and dispose it, mostly in
 * finally blocks, so a failed assertion still ends the communication. The helpers read a whole
 * archive back as a value list and compare it with the device's value cycle. The last test drives
 * a DataBuffer directly to check wrap-around, range clipping and refused queries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Siemens.Automation.Edd.Base.EddOMApiWrapper;
using Siemens.Automation.Pdm.UI.Basics.DataProvider;
using Xunit;

namespace Pdm.UI.Tests
{
    public class ArchiveTests
    {
        /// <summary>
        /// Tomorrow, so values added at or after it are later than any value read from the device
        /// while the tests run.
        /// </summary>
        private static readonly DateTime s_Start = DateTime.Today.AddDays(1);

        /// <summary>
        /// xUnit builds a new instance for each test, so the shared environment is set up before
        /// every test.
        /// </summary>
        public ArchiveTests()
        {
            TestEnvironment.Init();
        }

        /// <summary>
        /// Asks for the widest range, a day inside DateTime's limits, with up to 1000 values, and
        /// returns each ValueMin; a false result gives an empty array, so callers can poll it
        /// safely.
        /// </summary>
        private static double[] Values(ArchiveDataFactory factory, string name)
        {
            return factory.GetArchiveData(name, DateTime.MinValue.AddDays(1), DateTime.MaxValue.AddDays(-1), 1000, out ProcessValueOut[] values, out int flags)
                ? values.Select(v => v.ValueMin).ToArray() : new double[0];
        }

        /// <summary>
        /// The values follow the device's list, cycling, from wherever the device was.
        /// </summary>
        private static void AssertCycle(double[] device, double[] values)
        {
            // For example, with device {1.5, 2.5, 3.5} and values {3.5, 1.5, 2.5}, start is 2 and
            // the expected sequence is device[2], device[0], device[1].
            int start = Array.IndexOf(device, values[0]);
            Assert.True(start >= 0, string.Join(" ", values));
            Assert.Equal(values.Select((v, i) => device[(start + i) % device.Length]), values);
        }

        /// <summary>
        /// Drops repeats of the previous value, so {1, 1, 2, 2, 1} becomes {1, 2, 1}, leaving one
        /// entry per change.
        /// </summary>
        private static double[] Changes(double[] values)
        {
            return values.Where((v, i) => i == 0 || values[i - 1] != v).ToArray();
        }

        [Fact]
        public void Online_ArchivesTheCyclicallyReadValuesInTheInterfaceCulture()
        {
            // de-DE writes decimals with a comma, so the values 1.5, 2.5 and 3.5 only arrive
            // intact if the factory reads them in that culture; the finally block restores en-US
            // for the other tests.
            CEddOMApiWrapper.SetSettingsAttribute("GUI_Language", "de-DE");
            var factory = new ArchiveDataFactory(true, "online");
            int cycles = 0;
            var times = new List<DateTime>();
            try
            {
                factory.Init(1, 600, new List<VariableParams> { new VariableParams("PV", true, null), new VariableParams("MODE", true, null) }, true);
                // Only PV timestamps are kept, so the last assertion can check that they arrive in
                // rising order.
                factory.NewDataEvent += (s, e) => { if (e.VariableName == "PV") lock (times) times.Add(e.TimeStamp); };
                factory.NewDataArrayEvent += (s, e) => cycles++;
                factory.StartCommunication();
                // Three distinct runs mean PV changed at least twice, which is enough to check the
                // cycle order below.
                Assert.True(TestEnvironment.WaitFor(() => Changes(Values(factory, "PV")).Length >= 3));
                factory.StopCommunication();
                AssertCycle(new[] { 1.5, 2.5, 3.5 }, Changes(Values(factory, "PV")));
                AssertCycle(new[] { 1.0, 2.0 }, Changes(Values(factory, "MODE")));
                Assert.True(cycles >= 3);
                Assert.Equal(times.OrderBy(t => t), times);
            }
            finally
            {
                CEddOMApiWrapper.SetSettingsAttribute("GUI_Language", "en-US");
                factory.Dispose();
            }
        }

        [Fact]
        public void Offline_ArchivesValueChangesAndRefreshesAndAUnitChangeClears()
        {
            var item = new TestItem { EddOmObject = 3, Name = "PV", Unit = "bar" };
            var factory = new ArchiveDataFactory(true, "offline");
            factory.Init(3, 100, new List<VariableParams> { new VariableParams("PV", false, item) }, true);
            factory.StartCommunication();
            try
            {
                // 7.0 is the value the test expects from the item before any change.
                Assert.True(TestEnvironment.WaitFor(() => Values(factory, "PV").Contains(7.0)));
                // The new value is expected in the archive at once, without waiting.
                item.ChangeValue("8.5");
                Assert.Contains(8.5, Values(factory, "PV"));
                // An item without a value archives nothing; a duration archives its own ticks.
                item.ChangeValue(null);
                item.ChangeValue("01:30:00");
                // A duration is archived as its ticks: 90 minutes is 54,000,000,000.
                Assert.Contains(TimeSpan.FromMinutes(90).Ticks, Values(factory, "PV"));
                factory.StopCommunication();
                // The unit change happens after communication stopped and still empties the
                // archive.
                item.ChangeUnit("mbar");
                Assert.Empty(Values(factory, "PV"));
            }
            finally
            {
                // Stopping again here is expected to be harmless after the stop in the try block.
                factory.StopCommunication();
                factory.Dispose();
            }
        }

        [Fact]
        public void History_KeepsNewerChangedValuesOnly()
        {
            var factory = new ArchiveDataFactory(true, "history");
            factory.Init(3, 50, new List<VariableParams> { new VariableParams("PV", false, new TestItem { EddOmObject = 3 }) }, false);
            // An empty history archive takes no value from AddDataToArchive: the first one is read from the device.
            factory.AddDataToArchive("PV", s_Start, "1.5", 0);
            Assert.Empty(Values(factory, "PV"));
            factory.StartCommunication();
            Assert.True(TestEnvironment.WaitFor(() => Values(factory, "PV").Length > 0));
            factory.StopCommunication();
            DateTime first = factory.GetBeginTime("PV");

            factory.AddDataToArchive("PV", s_Start, "1.5", 0);
            factory.AddDataToArchive("PV", s_Start.AddSeconds(1), "1.5", 0);
            factory.AddDataToArchive("PV", s_Start.AddSeconds(-1), "9", 0);
            factory.AddDataToArchive("PV", s_Start.AddSeconds(2), "2.5", EDD_ATTRIBUTESTATUS.EDD_STATUS_COMMUNICATION_BROKEN);
            factory.AddDataToArchive("Unknown", s_Start.AddSeconds(3), "1", 0);

            // The last three values must be 7.0 read from the device, 1.5 at s_Start and 2.5 at
            // two seconds on. The repeated 1.5 is dropped as unchanged, 9 is dropped as older, and
            // the unknown variable adds nothing.
            Assert.Equal(new[] { 7.0, 1.5, 2.5 }, Values(factory, "PV").Skip(Values(factory, "PV").Length - 3));
            factory.GetLastData("PV", out DateTime time, out double value);
            Assert.Equal(s_Start.AddSeconds(2), time);
            Assert.Equal(2.5, value);
            Assert.Equal(first, factory.GetBeginTime("PV"));
            Assert.Equal(s_Start.AddSeconds(2), factory.GetEndTime("PV"));
            // The range of ten seconds either side of s_Start ends with the two added values, and
            // the newest keeps its broken status.
            Assert.True(factory.GetArchiveData("PV", s_Start.AddSeconds(-10), s_Start.AddSeconds(10), 20, out long number, out ProcessValueOut[] values, out int flags));
            Assert.Equal(new[] { 1.5, 2.5 }, values.Select(v => v.ValueMax).Skip(values.Length - 2));
            Assert.Equal(EDD_ATTRIBUTESTATUS.EDD_STATUS_COMMUNICATION_BROKEN, values.Last().Status);
            Assert.Equal(12, number);
            Assert.False(factory.GetArchiveData("Unknown", s_Start, s_Start.AddSeconds(1), 10, out values, out flags));

            // This archive, built with false as its first argument, is expected to report the
            // value added last as its last data, even though that value is a second older.
            var current = new ArchiveDataFactory(false, "current");
            current.Init(1, 600, new List<VariableParams> { new VariableParams("PV", true, null) }, false);
            current.AddDataToArchive("PV", s_Start, "4", 0);
            current.AddDataToArchive("PV", s_Start.AddSeconds(-1), "5", 0);
            current.GetLastData("PV", out time, out value);
            Assert.Equal(5.0, value);
        }

        [Fact]
        public void BrokenCommunication_IsReportedPerVariableAndForTheObject()
        {
            var broken = new List<string>();
            var silentBroken = new List<string>();
            var factory = new ArchiveDataFactory(false, "broken");
            var silentFactory = new ArchiveDataFactory(false, "silent");
            factory.Init(1, 600, new List<VariableParams> { new VariableParams("PV", true, null) }, true);
            silentFactory.Init(2, 600, new List<VariableParams> { new VariableParams("PV", true, null) }, true);
            factory.CommunicationBrokenEvent += (s, e) => { lock (broken) broken.Add("<" + e.VariableName + "> " + e.Status); };
            silentFactory.CommunicationBrokenEvent += (s, e) => { lock (silentBroken) silentBroken.Add(e.VariableName); };
            string silent = Path.GetTempFileName();
            // The copy gives PT1 no file attribute and sets answers to false, so once it is loaded
            // that device stops answering.
            File.WriteAllText(silent, File.ReadAllText(TestEnvironment.DeviceFile).Replace("name=\"PT1\" catalogPath=\"/DEVICE/HART/Vendor/PT1\" file=\"dd/pt1.ddl\" online=\"true\" answers=\"true\"",
                "name=\"PT1\" catalogPath=\"/DEVICE/HART/Vendor/PT1\" online=\"true\" answers=\"false\""));
            try
            {
                factory.StartCommunication();
                Assert.True(TestEnvironment.WaitFor(() => Values(factory, "PV").Length > 0));
                // The other object's device is silent: only its own factory reports its PV.
                silentFactory.StartCommunication();
                Assert.True(TestEnvironment.WaitFor(() => silentBroken.Contains("PV")));
                // Before the silent file is loaded, the first factory reports no broken
                // communication.
                Assert.Empty(broken);
                CEddOMApiWrapper.Load(silent);
                // At least two reports are awaited: one for PV and one for the whole object, which
                // has an empty variable name.
                Assert.True(TestEnvironment.WaitFor(() => broken.Count >= 2));
            }
            finally
            {
                factory.StopCommunication();
                factory.Dispose();
                silentFactory.StopCommunication();
                silentFactory.Dispose();
                File.Delete(silent);
            }
            Assert.Contains("<PV> EDD_STATUS_COMMUNICATION_BROKEN", broken);
            Assert.Contains("<> EDD_STATUS_COMMUNICATION_BROKEN", broken);
        }

        [Fact]
        public void DataBuffer_WrapsAroundClipsTheRangeAndRefusesEmptyOrWrongQueries()
        {
            var buffer = new DataBuffer(4);
            // An empty buffer refuses both queries and gives NaN as the last value.
            Assert.False(buffer.GetLastData(out DateTime time, out double value));
            Assert.True(double.IsNaN(value));
            Assert.False(buffer.GetDataArray(s_Start, s_Start.AddSeconds(1), 10, out ProcessValueOut[] values, out int flags));

            for (int i = 0; i < 4; i++)
            {
                buffer.SetData(s_Start.AddSeconds(i), i, 0);
            }
            Assert.True(buffer.GetDataArray(s_Start, s_Start.AddSeconds(10), 10, out values, out flags));
            Assert.Equal(new[] { 0.0, 1.0, 2.0, 3.0 }, values.Select(v => v.ValueMax));
            // With capacity 4, these two writes overwrite 0 and 1, so the buffer now spans 2 to 5
            // seconds.
            buffer.SetData(s_Start.AddSeconds(4), 4, 0);
            buffer.SetData(s_Start.AddSeconds(5), 5, 0);
            Assert.Equal(4, buffer.Count);
            Assert.Equal(s_Start.AddSeconds(2), buffer.BeginTime);
            Assert.Equal(s_Start.AddSeconds(5), buffer.EndTime);
            Assert.True(buffer.GetLastData(out time, out value));
            Assert.Equal(5.0, value);
            Assert.True(buffer.GetDataArray(s_Start, s_Start.AddSeconds(10), 10, out values, out flags));
            Assert.Equal(new[] { 2.0, 3.0, 4.0, 5.0 }, values.Select(v => v.ValueMax));
            // A range that ends before the newer values, which now fill the first slots.
            Assert.True(buffer.GetDataArray(s_Start.AddSeconds(2), s_Start.AddSeconds(3.5), 10, out values, out flags));
            Assert.Equal(new[] { 2.0, 3.0 }, values.Select(v => v.ValueMax));

            var ten = new DataBuffer(10);
            for (int i = 0; i < 8; i++)
            {
                ten.SetData(s_Start.AddSeconds(i), i, 0);
            }
            // The range keeps one value before and one after it, so a trend line reaches its edges.
            Assert.True(ten.GetDataArray(s_Start.AddSeconds(3), s_Start.AddSeconds(5), 100, out long number, out values, out flags));
            Assert.Equal(new[] { 2.0, 3.0, 4.0, 5.0, 6.0 }, values.Select(v => v.ValueMin));
            Assert.Equal(100, number);
            // 6 is the value kept before the range, and 7 lies at its end with no later value to
            // add.
            Assert.True(ten.GetDataArray(s_Start.AddSeconds(6.5), s_Start.AddSeconds(7), 100, out values, out flags));
            Assert.Equal(new[] { 6.0, 7.0 }, values.Select(v => v.ValueMin));
            Assert.True(ten.GetDataArray(s_Start.AddSeconds(-7), s_Start.AddSeconds(7), 100, out number, out values, out flags));
            Assert.Equal(50, number);
            // A range that ends before it begins is refused, and so is a request for zero values.
            Assert.False(ten.GetDataArray(s_Start.AddSeconds(5), s_Start.AddSeconds(3), 100, out values, out flags));
            Assert.False(ten.GetDataArray(s_Start, s_Start.AddSeconds(3), 0, out values, out flags));

            // An empty input is refused, while a single value outside the range succeeds but
            // leaves the output null.
            Assert.False(DataBuffer.GetOutputValues(new ProcessValue[0], s_Start, s_Start, out values));
            Assert.True(DataBuffer.GetOutputValues(new[] { new ProcessValue(s_Start, 1, 0) }, s_Start.AddSeconds(1), s_Start.AddSeconds(2), out values));
            Assert.Null(values);
            // After Clear the buffer answers like a new, empty one.
            ten.Clear();
            Assert.False(ten.GetLastData(out time, out value));
        }
    }
}
