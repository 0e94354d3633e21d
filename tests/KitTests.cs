/*
 * Opens small owner forms and drives the program's progress window and its dimmed overlay through
 * their public calls, reading the shown text back from named child controls. The overlay is
 * checked two ways: carrying its own progress window, which it creates as an owned form, and
 * hosting a form handed to it by reference.
 */
using System.Windows.Forms;
using AdvancedSystemProtector;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The small shared forms: the progress window and the dimmed overlay that carries it, opened,
    /// updated and closed under Mono in the virtual display.
    /// </summary>
    public class KitTests
    {
        /// <summary>
        /// Searches all nested children by name and takes the first match; no match throws on the
        /// empty array, and a control of another type fails the cast.
        /// </summary>
        private static T Find<T>(Control oParent, string sName) where T : Control
        {
            return (T)oParent.Controls.Find(sName, true)[0];
        }

        [Fact]
        public void ProgressShowsItsMessageAndMarqueeThenCloses()
        {
            using (Form oOwner = new Form())
            {
                oOwner.Show();
                frmShowProgress oProgress = new frmShowProgress();
                oProgress.Show(oOwner, "Cleaning");
                Assert.True(oProgress.Visible);
                Assert.Equal("Cleaning", Find<Label>(oProgress, "lblMessage").Text);
                Assert.Equal(ProgressBarStyle.Marquee, Find<ProgressBar>(oProgress, "pbProgress").Style);
                oProgress.UpdateStatus("Removing item 2");
                Assert.Equal("Removing item 2", Find<Label>(oProgress, "lblMessage").Text);
                oProgress.Close();
                // Closing a form shown modelessly disposes it, which is what this checks.
                Assert.True(oProgress.IsDisposed);
            }
        }

        [Fact]
        public void TransDialogShowsTheProgressOverItsOwnerAndHidesBoth()
        {
            using (Form oOwner = new Form())
            {
                oOwner.Show();
                frmShowTransDialog oOverlay = new frmShowTransDialog();
                oOverlay.Owner = oOwner;
                oOverlay.ShowTransDialog("Saving");
                // The overlay's progress window is reached only through ownership, so this relies
                // on it being the first form the overlay owns.
                Form oProgress = oOverlay.OwnedForms[0];
                Assert.True(oOverlay.Visible && oProgress.Visible);
                Assert.Equal("Saving", Find<Label>(oProgress, "lblMessage").Text);
                oOverlay.UpdateProgressStatus("Saved");
                Assert.Equal("Saved", Find<Label>(oProgress, "lblMessage").Text);
                oOverlay.CloseAll();
                Assert.False(oOverlay.Visible || oProgress.Visible);
                // CloseAll leaves both forms hidden, so the overlay is still closed here.
                oOverlay.Close();
            }
        }

        [Fact]
        public void TransDialogHostsAFormAndStaysReusableAfterClosingIt()
        {
            using (Form oOwner = new Form())
            {
                oOwner.Show();
                frmShowTransDialog oOverlay = new frmShowTransDialog();
                Form oHosted = new Form();
                oOverlay.Show(oOwner, ref oHosted, false);
                Assert.True(oHosted.Visible);
                Assert.Same(oOverlay, oHosted.Owner);
                oOverlay.CloseShowedForm(ref oHosted);
                Assert.True(oHosted.IsDisposed);
                Assert.False(oOverlay.Visible);
                // Closing the hosted form hides the overlay without disposing it, so the same
                // overlay can host another form.
                Assert.False(oOverlay.IsDisposed);
                oOverlay.Close();
            }
        }
    }
}
