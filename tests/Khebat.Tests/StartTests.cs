/*
 * Checks start-up behaviour: the main form after sign-in, its menu opening an MDI child, and
 * refusing an unknown user.
 */
using System.Linq;
using System.Windows.Forms;
using id.go.torlator.fenlerio.khebat;
using id.go.torlator.fenlerio.khebat.Helper;
using id.go.torlator.fenlerio.khebat.Views.Common;
using Xunit;

namespace Khebat.Tests
{
    public class StartTests : UiTest
    {
        [Fact]
        public void MenuOpensDataRtRwAsMdiChildThatHidesTheHomePanelUntilClosed()
        {
            var main = new MainForm();
            main.Show();
            Assert.Equal("Budi Santoso", Globals.UserNamaLengkap);
            ((ToolStripMenuItem)main.MainMenuStrip.Items[0]).DropDownItems[0].PerformClick();
            var child = main.MdiChildren.OfType<DataRtRw>().Single();
            // Wait is needed because the panel may hide only once messages are pumped; after Close
            // it must be shown again at once.
            Wait(() => !main.ShowPanel);
            child.Close();
            Assert.True(main.ShowPanel);
        }

        /// <summary>
        /// Login returns false for a user name that is not in the seed.
        /// </summary>
        [Fact]
        public void UnknownUserIsNotSignedIn() => Assert.False(SignIn.Login("tidak.ada"));
    }
}
