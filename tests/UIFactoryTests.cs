/*
 * Tests UIFactory by driving its message boxes, input boxes, form and adapter creation, file
 * dialogs, message log, system info and culture handling against a test package. Each test checks
 * the factory's return values against the entries the package records in TestPackage.Calls and
 * against the FormAction events that Record collects in m_Events. Tests subscribe Record only
 * around the calls under test and unsubscribe in finally, so events from other steps stay out of
 * the list. Checks that need singletons to start empty, or need a given application configuration,
 * run in a separate application domain through FreshDomain.Run, which returns one space-joined
 * string that the test compares whole.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Siemens.Automation.Edd.Base.EddOMApiWrapper;
using Siemens.Automation.Pdm.Common.EddAccess.Items;
using Siemens.Automation.Pdm.Interfaces.Forms;
using Siemens.Automation.Pdm.UI.ApplicationViews;
using Siemens.Automation.Pdm.UI.Basics.Forms;
using Siemens.Automation.Pdm.UI.Basics.MainWindowAccess;
using Siemens.Automation.Pdm.UI.Factory;
using Siemens.Automation.Pdm.UI.ProgressDialog;
using Siemens.Automation.Pdm.UI.UserActionManager;
using Xunit;

namespace Pdm.UI.Tests
{
    public class UIFactoryTests
    {
        /// <summary>
        /// Obtained through TestEnvironment.Init for every test, since xUnit builds a new instance
        /// of the class for each test.
        /// </summary>
        private readonly UIFactory m_Factory = TestEnvironment.Init();
        /// <summary>
        /// Starts empty for each test, so assertions on the whole list see only the events recorded
        /// during that test, in arrival order.
        /// </summary>
        private readonly List<string> m_Events = new List<string>();

        /// <summary>
        /// Joins kind and action with a space, giving entries such as "MessageBox Created" in the
        /// form the assertions compare against.
        /// </summary>
        private void Record(object sender, FormEventArgs e)
        {
            m_Events.Add(e.Kind + " " + e.Action);
        }

        [Fact]
        public void ShowMessageBox_AnswersWithTheFirstPackageThatHandlesIt()
        {
            // Both overloads below must return the answer set here, including the one taking
            // buttons and an icon.
            TestPackage.Answer = DialogResult.Yes;
            m_Factory.FormAction += Record;
            try
            {
                Assert.Equal(DialogResult.Yes, m_Factory.ShowMessageBox("caption", "text"));
                Assert.Equal(DialogResult.Yes, m_Factory.ShowMessageBox("caption", "detailed", "details", MessageBoxButtons.YesNo, MessageBoxIcon.Question));
            }
            finally
            {
                // Unsubscribing in finally keeps the handler from staying attached to the factory
                // when an assertion fails.
                m_Factory.FormAction -= Record;
            }
            // The package records each box by its text, so "text" and "detailed" tell the two
            // calls apart; the event list shows each box created and closed before the next opens.
            Assert.Equal(new[] { "MessageBox text", "MessageBox detailed" }, TestPackage.Calls);
            Assert.Equal(new[] { "MessageBox Created", "MessageBox Closed", "MessageBox Created", "MessageBox Closed" }, m_Events);
        }

        [Fact]
        public void RegisterUIPackage_MissingFileOrUnregisteredPackagesLeaveTheFactoryWithoutAnswer()
        {
            // In order, the result holds the RegisterUIPackage results for the missing file and
            // the test package, the three UnregisterUIPackage results, the first two characters of
            // each message from the three calls made with no package answering, and the final
            // package count. The second unregister of the same package yields False.
            Assert.Equal("False False True True False No No No 2", FreshDomain.Run(nameof(FreshDomain.Unconfigured)));
        }

        [Fact]
        public void UnregisterUIPackages_EmptiesTheFactoryOnce()
        {
            // The first UnregisterUIPackages returns True and the second returns False, because
            // nothing is left to remove.
            Assert.Equal("True False", FreshDomain.Run(nameof(FreshDomain.UnregisterAll)));
        }

        [Fact]
        public void ShowMessageBox_WithoutOwnerUsesTheDefaultWindowOnItsThread()
        {
            // With a null owner, the box is expected to be owned by this main window form and
            // shown on its thread.
            UiThread ui = TestEnvironment.MainWindow;
            Assert.Equal(DialogResult.OK, m_Factory.ShowMessageBox((IWin32Window)null, "caption", "text", MessageBoxButtons.OK));
            Assert.Same(ui.Form, TestPackage.LastOwner);
            Assert.Equal(ui.ThreadId, TestPackage.LastThreadId);
            Assert.Same(ui.Form, MainWindowAccess.MainWindowControl);
            Assert.NotEqual(IntPtr.Zero, MainWindowAccess.MainWindowHandle);
            // Passing a form that runs on a second UI thread as owner moves the call to that
            // thread instead.
            using (var other = new UiThread(new Form()))
            {
                Assert.Equal(DialogResult.OK, m_Factory.ShowMessageBox(other.Form, "caption", "owned"));
                Assert.Equal(other.ThreadId, TestPackage.LastThreadId);
            }
        }

        [Fact]
        public void ShowInputBox_ReturnsThePackagesValueAndChangeLogComment()
        {
            m_Factory.FormAction += Record;
            try
            {
                // The test package appends "!" to the default, so "default" comes back as
                // "default!" and the overload without a default yields just "!".
                Assert.Equal(DialogResult.OK, m_Factory.ShowInputBox(null, "caption", "text", "default", out string value));
                Assert.Equal("default!", value);
                Assert.Equal(DialogResult.OK, m_Factory.ShowInputBox(null, "caption", "text", out value));
                Assert.Equal("!", value);
                // The change log overload returns the entered comment itself rather than a
                // DialogResult.
                Assert.Equal("comment", m_Factory.ShowInputBox(null, string.Empty, ChangeLogActions.Send_to_Device));
            }
            finally
            {
                m_Factory.FormAction -= Record;
            }
            Assert.Equal(new[] { "InputBox caption|text", "InputBox caption|text", "ChangeLog Send_to_Device" }, TestPackage.Calls);
            // Only events whose kind starts with InputBox are counted, and the expected six cover
            // all three calls together.
            Assert.Equal(6, m_Events.Count(e => e.StartsWith("InputBox")));
        }

        [Fact]
        public void CreateForm_RaisesMainWindowEventsAtOnceAndChildWindowClosedWhenTheFormCloses()
        {
            var buttons = new List<IFormButton> { new FormButton() };
            m_Factory.FormAction += Record;
            try
            {
                // The fixed form's MainWindow Created and Closed both arrive while CreateForm
                // runs, as the next assertion shows.
                Assert.NotNull(m_Factory.CreateForm(new TestItem(), buttons, FormType.Fixed, (Form)null));
                // A project item with a null owner opens as a child window; the cast to
                // TestAdapter lets the test close it.
                var child = (TestAdapter)m_Factory.CreateForm(new TestItem { ItemType = EddItemType.EDD_ITEM_TYPE_PROJECT }, buttons, (IWin32Window)null);
                Assert.Equal(new[] { "MainWindow Created", "MainWindow Closed", "ChildWindow Created" }, m_Events);
                child.Close();
            }
            finally
            {
                m_Factory.FormAction -= Record;
            }
            // Close runs while Record is still subscribed, so the child's Closed must be the last
            // event.
            Assert.Equal("ChildWindow Closed", m_Events.Last());
            Assert.Equal(new[] { "Form 1", "Form 1" }, TestPackage.Calls);
            // A null item must throw ArgumentNullException; this is checked after Record is
            // detached.
            Assert.Throws<ArgumentNullException>(() => m_Factory.CreateForm(null));
        }

        [Fact]
        public void CreateCalls_SkipPackagesThatDoNotOfferThem()
        {
            var context = new TestContext();
            Assert.NotNull(m_Factory.CreateControlAdapter(new TestItem(), context));
            Assert.NotNull(m_Factory.CreateTableViewAdapter(context));
            Assert.NotNull(m_Factory.CreateTabControlAdapter(4, context));
            Assert.NotNull(m_Factory.CreateLayoutManagerAdapter(new TestItem(), context));
            Assert.NotNull(m_Factory.CreateView(null, ApplicationViewType.PDM, context));
            Assert.NotNull(m_Factory.CreateFrameApplication(null, ApplicationViewType.PDM));
            Assert.NotNull(m_Factory.ShowSearchForm(null));
            using (Form form = m_Factory.CreateApplicationForm())
            {
                Assert.NotNull(form);
            }
            // Each call leaves exactly one entry, in the order made, and the tab control entry
            // carries the count 4 that was passed.
            Assert.Equal(new[] { "ControlAdapter", "TableView", "TabControl 4", "LayoutManager", "View", "FrameApplication", "SearchForm", "ApplicationForm" },
                TestPackage.Calls);
        }

        [Fact]
        public void FileDialogs_ReturnThePathAndTheOpenedStream()
        {
            Assert.Equal(DialogResult.OK, m_Factory.ShowFileOpenDialog("open", "/data", "*.xml", out string selected));
            // The expected path is "/data" joined with "chosen." through Path.Combine, so the
            // separator matches the platform.
            Assert.Equal(Path.Combine("/data", "chosen."), selected);
            Assert.Equal(DialogResult.OK, m_Factory.ShowSaveDialog(null, "save", "/data", "file.xml", "*.xml", "xml", true, true, out string fullName, out Stream stream));
            // The long overload returns both the full name built from directory and file name and
            // a non-null stream.
            Assert.Equal(Path.Combine("/data", "file.xml"), fullName);
            Assert.NotNull(stream);
            Assert.Equal(DialogResult.OK, m_Factory.ShowSaveDialog("save", out fullName));
            // The short save overload records the same "Save save" entry as the long one.
            Assert.Equal(new[] { "Open open", "Save save", "Save save" }, TestPackage.Calls);
        }

        [Fact]
        public void MessageLogManager_ForwardsShownAndClosedAsFormEvents()
        {
            // The log manager is created before Record is attached, so only the events from
            // ShowAndCloseLog are recorded.
            var log = (TestAdapter)m_Factory.CreateMessageLogManager(1u);
            m_Factory.FormAction += Record;
            try
            {
                log.ShowAndCloseLog();
            }
            finally
            {
                m_Factory.FormAction -= Record;
            }
            Assert.Equal(new[] { "MessageLog Created", "MessageLog Closed" }, m_Events);
        }

        [Fact]
        public void IsDemoMode_StaysTrueUnlessThePackagesSystemInfoSaysOtherwise()
        {
            TestPackage.SystemInfo = null;
            // With no system info from the package, IsDemoMode reads true.
            Assert.True(m_Factory.IsDemoMode);
            TestPackage.SystemInfo = new TestSystemInfo { IsDemoMode = false };
            try
            {
                Assert.False(m_Factory.IsDemoMode);
                // GetSystemInfo must return the very instance the package supplies.
                Assert.Same(TestPackage.SystemInfo, m_Factory.GetSystemInfo());
            }
            finally
            {
                // Reset in finally so the static value does not carry into later tests.
                TestPackage.SystemInfo = null;
            }
        }

        /// <summary>
        /// Rows cover a full tag kept as is, a neutral "en" widened to en-US, zh-TW turned into
        /// zh-CN with UI culture zh-CHS, and an unknown tag falling back to en-US.
        /// </summary>
        [Theory]
        [InlineData("de-DE", "de-DE", "de-DE")]
        [InlineData("en", "en-US", "en-US")]
        [InlineData("zh-TW", "zh-CN", "zh-CHS")]
        [InlineData("xx-YY", "en-US", "en-US")]
        public void ChangedLanguageSetting_AppliesTheInterfaceCulture(string setting, string culture, string uiCulture)
        {
            try
            {
                // Setting fr-FR first makes the second call a real change even when a row's
                // setting equals the value left by an earlier test.
                CEddOMApiWrapper.SetSettingsAttribute("GUI_Language", "fr-FR");
                CEddOMApiWrapper.SetSettingsAttribute("GUI_Language", setting);
                Assert.Equal(culture, CultureInfo.CurrentCulture.Name);
                Assert.Equal(uiCulture, CultureInfo.CurrentUICulture.Name);
                Assert.Equal(uiCulture, m_Factory.CurrentCulture.Name);
            }
            finally
            {
                // Puts en-US back so later tests start from the same language.
                CEddOMApiWrapper.SetSettingsAttribute("GUI_Language", "en-US");
            }
        }

        [Fact]
        public void ServiceProgram_HasNoWindowAndShowsNoProgress()
        {
            // Under the SERVICE application type the result holds whether DefaultWindow reads null
            // after being set, the main window handle as an integer, and the number of progress
            // dialogs the package opened; " progress" is appended only if ShowProgress returned
            // nonzero.
            Assert.Equal("True 0 0", FreshDomain.Run(nameof(FreshDomain.ServiceWindows), "SERVICE"));
        }
    }

    public class TestSystemInfo : Siemens.Automation.Pdm.Interfaces.Platform.ISystemInfo
    {
        /// <summary>
        /// Set directly by tests to control what the factory's IsDemoMode reports.
        /// </summary>
        public bool IsDemoMode { get; set; }
    }

    /// <summary>
    /// Runs a check in a new application domain, where the singletons start afresh.
    /// </summary>
    public static class FreshDomain
    {
        /// <summary>
        /// Looks up the check by name on FreshDomain, so it must be a public static parameterless
        /// method. When an application type is given, a temporary configuration file carrying it as
        /// the ApplicationType app setting is written for the new domain. The domain is unloaded in
        /// finally even when the check throws.
        /// </summary>
        public static string Run(string check, string applicationType = null)
        {
            AppDomainSetup setup = AppDomain.CurrentDomain.SetupInformation;
            if (applicationType != null)
            {
                setup.ConfigurationFile = Path.GetTempFileName();
                File.WriteAllText(setup.ConfigurationFile, "<configuration><appSettings><add key=\"ApplicationType\" value=\"" + applicationType + "\" /></appSettings></configuration>");
            }
            AppDomain domain = AppDomain.CreateDomain(check, null, setup);
            try
            {
                // A static method needs no instance, so the delegate can be called inside the new
                // domain.
                domain.DoCallBack((CrossAppDomainDelegate)Delegate.CreateDelegate(typeof(CrossAppDomainDelegate), typeof(FreshDomain).GetMethod(check)));
                // Each check stores its outcome under "result" in its own domain before returning.
                return (string)domain.GetData("result");
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        public static void Unconfigured()
        {
            UIFactory factory = TestEnvironment.Init();
            // Package infos built by hand for the overloads that take an info object.
            var test = new UIPackageInfo("Pdm.UI.Tests.dll", typeof(TestPackage).FullName, null);
            var declining = new UIPackageInfo("Pdm.UI.Tests.dll", typeof(DecliningPackage).FullName, null);
            var results = new List<object>
            {
                factory.RegisterUIPackage("Missing.dll", "Missing.Package", null),
                factory.RegisterUIPackage("Pdm.UI.Tests.dll", typeof(TestPackage).FullName, null),
#pragma warning disable 618
                factory.UnregisterUIPackage(declining),
                factory.UnregisterUIPackage(test),
                factory.UnregisterUIPackage(test)
            };
            // None of these calls finds a package to answer; Record.Exception returns null when
            // nothing is thrown, which string.Join then renders as an empty entry.
            foreach (Action call in new Action[] { () => factory.ShowMessageBox("caption", "text"), () => factory.CreateApplicationForm(), () => factory.GetSystemInfo() })
            {
                Exception exception = Record.Exception(call);
                // A call marshalled to the main window's thread comes back wrapped under Mono.
                results.Add((exception?.InnerException ?? exception)?.Message.Substring(0, 2));
            }
            // Registering through the info object and then by name is expected to leave a count of
            // 2.
            factory.RegisterUIPackage(test);
#pragma warning restore 618
            factory.RegisterUIPackage("Pdm.UI.Tests.dll", typeof(DecliningPackage).FullName, null);
            results.Add(factory.GlobalUIPackages.Count);
            AppDomain.CurrentDomain.SetData("result", string.Join(" ", results));
        }

        public static void UnregisterAll()
        {
            UIFactory factory = TestEnvironment.Init();
            // Both results are joined into one string, so a single comparison checks that the
            // second call sees an empty factory.
            AppDomain.CurrentDomain.SetData("result", factory.UnregisterUIPackages() + " " + factory.UnregisterUIPackages());
        }

        public static void ServiceWindows()
        {
            TestEnvironment.Init();
            // Assigns a window first so the result can show whether the service configuration
            // discards it.
            MainWindowAccess.DefaultWindow = new NativeWindow();
            int progress = ProgressDialogHandler.GetInstance().ShowProgress("caption", "message", 5, 1, 1u);
            AppDomain.CurrentDomain.SetData("result", (MainWindowAccess.DefaultWindow == null) + " " + MainWindowAccess.MainWindowHandle.ToInt32() + " " +
                TestPackage.ProgressDialogs.Count + (progress == 0 ? string.Empty : " progress"));
        }
    }
}
