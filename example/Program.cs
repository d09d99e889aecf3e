/*
 * Loads a device description file, registers the example UI package with the UI factory, then gets
 * the application form from the factory and runs it as the main window. The first command-line
 * argument, when given, names the device file; otherwise device.xml beside the executable is used.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Siemens.Automation.Edd.Base.EddOMApiWrapper;
using Siemens.Automation.Pdm.UI.Basics.MainWindowAccess;
using Siemens.Automation.Pdm.UI.Factory;
using Siemens.Automation.Pdm.UI.ProgressDialog;

namespace Pdm.Example
{
    /// <summary>
    /// A short host of the library: it plays the part of the program's frame application.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            string deviceFile = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "device.xml");
            CEddOMApiWrapper.Load(deviceFile);

            IUIFactory factory = UIFactory.GetInstance();
            factory.RegisterUIPackage("Pdm.Example.exe", typeof(ExamplePackage).FullName, null);

            Application.EnableVisualStyles();
            // The cast is needed because CreateApplicationForm is called on the concrete factory
            // type rather than on the interface.
            Form form = ((UIFactory)factory).CreateApplicationForm();
            // The progress handler and the default window are pointed at this form before Run
            // starts the message loop.
            ProgressDialogHandler.GetInstance().SetFormOwner(form);
            MainWindowAccess.DefaultWindow = form;
            Application.Run(form);
        }
    }
}
