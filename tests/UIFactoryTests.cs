using System.Windows.Forms;
using Xunit;

namespace Pdm.UI.Tests
{
    public class UIFactoryTests
    {
        [Fact]
        public void ShowMessageBox_AnswersWithTheRegisteredPackage()
        {
            var factory = TestEnvironment.Init();
            TestPackage.Answer = DialogResult.Yes;

            Assert.Equal(DialogResult.Yes, factory.ShowMessageBox("caption", "text"));
            Assert.Contains("MessageBox text", TestPackage.Calls);
        }
    }
}
