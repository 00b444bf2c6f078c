/*
 * Shows that a fresh install, with no key and no counter, passes the trial check silently, is not
 * activated and starts in front counter mode.
 */
using System.Windows.Forms;
using Xunit;

namespace TalviVex.Tests
{
	public class StartTests : ShopTest
	{
		[Fact]
		public void FreshInstallPassesTheTrialCheckAndOffersTheFrontCounter()
		{
			LoginForm login = new LoginForm();
			Assert.Empty(Dialogs(() => login.Show()));

			Assert.True(login.PassUse);
			Assert.False(login.Passkey);
			Assert.Equal("前臺", Get<ComboBox>(login, "CboMode").Text);
		}
	}
}
