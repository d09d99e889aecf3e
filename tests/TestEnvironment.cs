using System;
using System.IO;
using System.Threading;
using Siemens.Automation.Edd.Base.EddOMApiWrapper;
using Siemens.Automation.Pdm.UI.Factory;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Pdm.UI.Tests
{
    /// <summary>
    /// Loads the tests' device file into the stand-in engine and registers the test package, once.
    /// </summary>
    public static class TestEnvironment
    {
        public static readonly string DeviceFile = Path.Combine(Path.GetDirectoryName(typeof(TestEnvironment).Assembly.Location), "device.xml");

        /// <summary>
        /// The host's main window, open for the whole run on its own thread.
        /// </summary>
        public static readonly UiThread MainWindow;

        static TestEnvironment()
        {
            MainWindow = new UiThread(new System.Windows.Forms.Form { Text = "Main window" });
            Siemens.Automation.Pdm.UI.Basics.MainWindowAccess.MainWindowAccess.DefaultWindow = MainWindow.Form;
            CEddOMApiWrapper.Load(DeviceFile);
            // The declining package comes first, so every call also passes a package that does not handle it.
            UIFactory.GetInstance().RegisterUIPackage("Pdm.UI.Tests.dll", typeof(DecliningPackage).FullName, null);
            UIFactory.GetInstance().RegisterUIPackage("Pdm.UI.Tests.dll", typeof(TestPackage).FullName, null);
        }

        /// <summary>
        /// Resets the engine and the test package to the device file and their first answers.
        /// </summary>
        public static UIFactory Init()
        {
            CEddOMApiWrapper.Load(DeviceFile);
            TestPackage.Answer = System.Windows.Forms.DialogResult.OK;
            TestPackage.Calls.Clear();
            TestPackage.ProgressDialogs.Clear();
            TestPackage.AbortAtStep = -1;
            TestPackage.ModalDialogs = false;
            return (UIFactory)UIFactory.GetInstance();
        }

        /// <summary>
        /// Waits until a condition holds, at most ten seconds.
        /// </summary>
        public static bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 200 && !condition(); i++)
            {
                Thread.Sleep(50);
            }
            return condition();
        }
    }
}
