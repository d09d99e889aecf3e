/*
 * Checks how the help service picks help files. Application help is named after the interface
 * language in the engine settings, with a keyword built from a configured id. Device help is
 * searched next to the description file of an engine object. The constructor gives each test a
 * fresh temporary folder and loads a device file into the engine, and Dispose removes that folder
 * and the configuration file one test writes into the start folder. The device file sets the
 * language to de-DE and declares objects 1, 4 and 6, which all share one description file.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Siemens.Automation.Edd.Base.EddOMApiWrapper;
using Siemens.Automation.Pdm.UI.ApplicationViews;
using Siemens.Automation.Pdm.UI.Basics;
using Xunit;

namespace Pdm.UI.Tests
{
    public class HelpServiceTests : IDisposable
    {
        /// <summary>
        /// A unique folder per test instance, so runs never see each other's help files; it holds
        /// the device file, the description file path and every help file the tests create.
        /// </summary>
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "help" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Field initializers run before the constructor body, so the instance is fetched before
        /// TestEnvironment.Init and the engine load; the tests only use it afterwards.
        /// </summary>
        private readonly IHelpService m_Help = HelpService.GetInstance();

        public HelpServiceTests()
        {
            TestEnvironment.Init();
            Directory.CreateDirectory(m_Folder);
            // Device files name the description file in Windows form, with backslashes.
            string ddl = m_Folder + "\\pt1.ddl";
            // Object 4 is a block whose catalog entry gives the block type AI, object 6 is a host
            // block with no catalog entry, and object 1 has no block class; IsFFBlock and the
            // block help lookup depend on these three cases.
            File.WriteAllText(Path.Combine(m_Folder, "device.xml"), "<Engine><Setting id=\"GUI_Language\" value=\"de-DE\" />" +
                "<Catalog path=\"/DEVICE/FF/Vendor/AI\" attribute=\"Attrib_EddDependency_Is_used_by_final_ff_block_type\" value=\"AI\" />" +
                "<Object handle=\"1\" catalogPath=\"/DEVICE/HART/Vendor/PT1\" file=\"" + ddl + "\" />" +
                "<Object handle=\"4\" catalogPath=\"/DEVICE/FF/Vendor/AI\" class=\"mEDD_CLASS_BLOCK\" file=\"" + ddl + "\" />" +
                "<Object handle=\"6\" catalogPath=\"/DEVICE/FF/Vendor/PID\" class=\"mEDD_CLASS_BLOCK_HOST\" file=\"" + ddl + "\" /></Engine>");
            // Loads the device file just written; the language setting and the objects read by the
            // service come from it.
            CEddOMApiWrapper.Load(Path.Combine(m_Folder, "device.xml"));
        }

        public void Dispose()
        {
            // Recursive delete removes the help files, the viewer script and its output together.
            Directory.Delete(m_Folder, true);
            // Removes the configuration that one test writes next to the program, so its SipsId
            // cannot reach later tests; File.Delete does nothing when the file is already gone.
            File.Delete(Path.Combine(Application.StartupPath, "PDM_Config.xml"));
        }

        /// <summary>
        /// Creates a help file of the given name and returns its path in the backslash form of the
        /// device file, which is the form GetDeviceHelpUrl returns.
        /// </summary>
        private string Help(string name)
        {
            File.WriteAllText(Path.Combine(m_Folder, name), "help");
            return m_Folder + "\\" + name;
        }

        [Fact]
        public void AppHelp_IsNamedAfterTheInterfaceLanguageWithTheConfiguredKeyword()
        {
            // The SipsId value S42 becomes the first segment of the help keyword.
            File.WriteAllText(Path.Combine(Application.StartupPath, "PDM_Config.xml"),
                "<PDM_Config><ConfigAttribute id=\"SipsId\"><Value>S42</Value></ConfigAttribute></PDM_Config>");
            // With de-DE the file is pdm_application_de-DE.chm in the start folder, and the
            // keyword joins the id, the view type and the topic, as in /S42/PDM_17.htm.
            Assert.Equal(Path.Combine(Application.StartupPath, "pdm_application_de-DE.chm"), m_Help.GetAppHelpFileName(ApplicationViewType.PDM, "17", out string keyword));
            Assert.Equal("/S42/PDM_17.htm", keyword);
            m_Help.GetAppHelpFileName(ApplicationViewType.DIM, "17", out keyword);
            Assert.Equal("/S42/DIM_17.htm", keyword);
            // The PDF manual is expected one folder above the start folder, again named after the
            // language.
            Assert.Equal(Path.Combine(Directory.GetParent(Application.StartupPath).FullName, "pdm_application_de-DE.pdf"), m_Help.GetAppPdfHelpFileName());

            // pt-BR falls back to the en-US help, and zh-TW is expected to map to zh-CHS.
            CEddOMApiWrapper.SetSettingsAttribute("GUI_Language", "pt-BR");
            Assert.EndsWith("pdm_application_en-US.chm", m_Help.GetAppHelpFileName(ApplicationViewType.PACTware, "1", out keyword));
            CEddOMApiWrapper.SetSettingsAttribute("GUI_Language", "zh-TW");
            Assert.EndsWith("pdm_application_zh-CHS.chm", m_Help.GetAppHelpFileName(ApplicationViewType.PDM, "1", out keyword));
            CEddOMApiWrapper.SetSettingsAttribute("GUI_Language", "en-US");
            // Without the configuration file the id is empty, which leaves an empty segment:
            // //PDM_17.htm.
            File.Delete(Path.Combine(Application.StartupPath, "PDM_Config.xml"));
            m_Help.GetAppHelpFileName(ApplicationViewType.PDM, "17", out keyword);
            Assert.Equal("//PDM_17.htm", keyword);
        }

        [Fact]
        public void DeviceHelp_IsSearchedBesideTheDescriptionFileInTheCodesOrder()
        {
            // Calls must start empty so that index 0 below is this test's message.
            Assert.Empty(TestPackage.Calls);
            // With no help file present the result is still the first candidate, the PDM help in
            // the interface language.
            string notFound = m_Help.GetDeviceHelpUrl(1, "dialog");
            Assert.Equal(m_Folder + "\\pt1_pdm_de-DE.chm", notFound);
            // Showing help for a missing file reports it in a message box instead of opening a
            // viewer.
            m_Help.ShowDeviceHelp(null, 1, "dialog");
            Assert.Equal("MessageBox The help file of the device was not found.", TestPackage.Calls[0]);

            // Files are added from least to most preferred, and each must win: pt1_pdm_de-DE
            // before pt1_pdm_en-US before pt1_en-US before pt1A before pt1B.
            string letterEnglish = Help("pt1B.chm");
            Assert.Equal(letterEnglish, m_Help.GetDeviceHelpUrl(1, "dialog"));
            string letter = Help("pt1A.chm");
            Assert.Equal(letter, m_Help.GetDeviceHelpUrl(1, "dialog"));
            string alternativeEnglish = Help("pt1_en-US.chm");
            Assert.Equal(alternativeEnglish, m_Help.GetDeviceHelpUrl(1, "dialog"));
            string english = Help("pt1_pdm_en-US.chm");
            Assert.Equal(english, m_Help.GetDeviceHelpUrl(1, "dialog"));
            string german = Help("pt1_pdm_de-DE.chm");
            Assert.Equal(german, m_Help.GetDeviceHelpUrl(1, "dialog"));
            // Finding a file shows no message, so only the earlier not-found message is recorded.
            Assert.Single(TestPackage.Calls);

            // Block 4 gets pt1_en-US.chm rather than the PDM files object 1 uses, until a file
            // named after its catalog block type AI exists.
            Assert.Equal(alternativeEnglish, m_Help.GetDeviceHelpUrl(4, "dialog"));
            string block = Help("pt1_of_block_AI_pdm_en-US.chm");
            Assert.Equal(block, m_Help.GetDeviceHelpUrl(4, "dialog"));
            string unknownBlock = Help("pt1_of_block_Unknown_pdm_de-DE.chm");
            // Object 6 has no catalog type, so its file uses Unknown; an empty topic still gives
            // the file.
            Assert.Equal(unknownBlock, m_Help.GetDeviceHelpUrl(6, string.Empty));

            // These two DocManager topics and handle 0 all give an empty URL.
            Assert.Equal(string.Empty, m_Help.GetDeviceHelpUrl(1, "std_PDM_DocManager_Help"));
            Assert.Equal(string.Empty, m_Help.GetDeviceHelpUrl(1, "method_PDM_DocManager_OpenFile_10"));
            Assert.Equal(string.Empty, m_Help.GetDeviceHelpUrl(0, "dialog"));

            // Mono shows help through the viewer that MONO_HELP_VIEWER names: here a script that notes what it was given.
            string viewer = Path.Combine(m_Folder, "viewer.sh");
            string shown = Path.Combine(m_Folder, "shown.txt");
            // The script writes its arguments to shown.txt, so the test can read what the service
            // passed.
            File.WriteAllText(viewer, "#!/bin/sh\necho \"$@\" > " + shown + "\n");
            // WaitForExit makes sure the script is executable before the service starts it.
            System.Diagnostics.Process.Start("chmod", "+x " + viewer).WaitForExit();
            Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", viewer);
            m_Help.ShowDeviceHelp(null, 1, "dialog");
            // The viewer runs as another process, so the test polls until its output has content.
            Assert.True(TestEnvironment.WaitFor(() => File.Exists(shown) && File.ReadAllText(shown).Length > 0));
            // The German file is passed with forward slashes and the topic appended as
            // ::/dialog.html.
            Assert.Equal(german.Replace('\\', '/') + "::/dialog.html", File.ReadAllText(shown).Trim());
        }

        [Fact]
        public void IsFFBlock_TellsBlocksAndTheirTypeFromTheCatalog()
        {
            // Starts non-empty to show that every call overwrites it, with an empty string for an
            // object that is no block.
            string blockType = "x";
            Assert.True(HelpService.IsFFBlock(4, ref blockType));
            Assert.Equal("AI", blockType);
            Assert.True(HelpService.IsFFBlock(6, ref blockType));
            Assert.Equal("Unknown", blockType);
            Assert.False(HelpService.IsFFBlock(1, ref blockType));
            Assert.Equal(string.Empty, blockType);
        }
    }
}
