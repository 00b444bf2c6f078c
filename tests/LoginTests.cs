/*
 * Exercises login, the trial counter and the activation form on a fresh install, where the trial
 * starts at 100 logins. The count is kept in three places: the State table, the PR.DLL counter
 * file and a registry value. A successful login lowers all three by one, while a refused login
 * leaves the table and the file alone. DBLogin reads the count back and gives 0 once the table and
 * the file disagree or reach zero. GetKey shows a 32-digit hex application code and must reject a
 * wrong activation code without writing to the registry.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace TalviVex.Tests
{
	public class LoginTests : ShopTest
	{
		private const string Counter = "C:/Program Files/MRteail/PR.DLL";

		/// <summary>
		/// Showing the form runs the trial check, which on a fresh install must pass without any
		/// message.
		/// </summary>
		private static LoginForm StartLogin()
		{
			LoginForm login = new LoginForm();
			Assert.Empty(Dialogs(() => login.Show()));
			return login;
		}

		/// <summary>
		/// Returns every message the click shows, each as "caption: text".
		/// </summary>
		private static System.Collections.Generic.List<string> LogIn(LoginForm login, string account, string password, string mode)
		{
			Get<TextBox>(login, "TxtUserName").Text = account;
			Get<TextBox>(login, "TxtPassword").Text = password;
			Get<ComboBox>(login, "CboMode").Text = mode;
			return Dialogs(() => Call(login, "BtnLogin_Click", null, EventArgs.Empty));
		}

		private static string RegistryCount()
		{
			// Reads the registry copy of the trial count, which is stored as a string.
			return (string)Registry.CurrentUser.OpenSubKey("Software\\Quavovan\\Quavovan.INI\\TalviVex").GetValue("key");
		}

		[Fact]
		public void AdminAtTheFrontCounterOpensStageFormAndUsesOneTrialEverywhere()
		{
			LoginForm login = StartLogin();

			Assert.Equal(new[] { "提示: 您還有 99 次登陸本軟件" }, LogIn(login, "admin", "admin", "前臺"));

			// Single() also proves the login opened exactly one front counter form.
			StageForm stage = Application.OpenForms.OfType<StageForm>().Single();
			Assert.True(stage.Visible);
			Assert.False(login.Visible);
			Assert.Equal("管理員", stage.txtUsersName.Text);
			Assert.EndsWith(" 試用版", stage.Text);
			// SQLite hands the integer column back as a long, hence 99L.
			Assert.Equal(99L, Sql("select num from State"));
			Assert.Equal("99", File.ReadAllText(Counter));
			Assert.Equal("99", RegistryCount());
		}

		[Fact]
		public void AdminInTheBackOfficeOpensMainFormOnTheTrial()
		{
			LoginForm login = StartLogin();

			LogIn(login, "admin", "admin", "後臺");

			MainForm main = Application.OpenForms.OfType<MainForm>().Single();
			Assert.Equal("MRetail 零售寶 v1.0 後臺管理系統 試用版", main.Text);
			Assert.Equal("admin", ((System.Data.DataSet)Get<DataGrid>(main, "DGUsers").DataSource).Tables["Users"].Rows[0]["Account"]);
		}

		[Fact]
		public void RefusedLoginsGetTheirMessageOpenNothingAndUseNoTrial()
		{
			Sql("insert into Users(Account,UserName,UserPassword,Role,State) values('off','停用者','pw','營業員','1')");
			Sql("insert into Users(Account,UserName,UserPassword,Role,State) values('clerk','店員','pw','營業員','0')");
			LoginForm login = StartLogin();

			// Each refused case gets exactly one message, and an unknown account and a wrong
			// password share the same one.
			Assert.Equal(new[] { "登陸提示: 賬號不能為空！" }, LogIn(login, "", "admin", "前臺"));
			Assert.Equal(new[] { "登陸提示: 密碼不能為空！" }, LogIn(login, "admin", "", "前臺"));
			Assert.Equal(new[] { "提示: 不存在該用戶！" }, LogIn(login, "nobody", "admin", "前臺"));
			Assert.Equal(new[] { "提示: 不存在該用戶！" }, LogIn(login, "admin", "wrong", "前臺"));
			// A State of '1' marks the account as disabled.
			Assert.Equal(new[] { "提示: 該賬號已被停用！" }, LogIn(login, "off", "pw", "前臺"));
			// A clerk's role is refused at the back office.
			Assert.Equal(new[] { "提示: 該用戶權限不夠！" }, LogIn(login, "clerk", "pw", "後臺"));

			// Only the login form is left open, and the counts below still read 100.
			Assert.Single(Application.OpenForms.Cast<Form>());
			Assert.True(login.Visible);
			Assert.Equal(100L, Sql("select num from State"));
			Assert.Equal("100", File.ReadAllText(Counter));
		}

		[Fact]
		public void TrialCheckRefusesWhenTheCountsDisagreeOrRunOut()
		{
			StartLogin();
			DBLogin db = new DBLogin();
			// After the login form's check, the count reads 100.
			Assert.Equal(100, db.Get_Num());

			// Only the file changes, so it no longer matches the table's 100, and Get_Num gives 0.
			File.WriteAllText(Counter, "50");
			Assert.Equal(0, db.Get_Num());
			Assert.False(db.Check_Num());

			Sql("update State set num=0");
			File.WriteAllText(Counter, "0");
			Assert.Equal(0, db.Get_Num());
			Assert.False(db.Check_Num());
			// A refused check does not push the table's count below zero.
			Assert.Equal(0L, Sql("select num from State"));
		}

		[Fact]
		public void GetKeyShowsTheApplicationCodeAndRefusesEmptyOrWrongCodes()
		{
			GetKey key = new GetKey();
			key.Show();
			string code = Get<TextBox>(key, "Tkey").Text;
			// The code is 32 upper-case hex digits and is the same in a second GetKey form.
			Assert.Matches("^[0-9A-F]{32}$", code);
			GetKey again = new GetKey();
			again.Show();
			Assert.Equal(code, Get<TextBox>(again, "Tkey").Text);

			// The message box has no caption, so the text follows ": ".
			Assert.Equal(new[] { ": 請填寫激活碼" }, Dialogs(() => Call(key, "btChange_Click", null, EventArgs.Empty)));
			Get<TextBox>(key, "TKeyStr").Text = code;
			// The application code itself is not accepted as an activation code.
			Assert.Equal(new[] { ": 註冊失敗" }, Dialogs(() => Call(key, "btChange_Click", null, EventArgs.Empty)));
			Assert.False(key.CheckKey);
			// OpenSubKey gives null here, so the failed activation wrote nothing under the key the
			// test setup removed.
			Assert.Null(Registry.CurrentUser.OpenSubKey("Software\\Quavovan"));
		}
	}
}
