/*
 * Drives MainForm through its private handlers as a user would, then checks both the grids and the
 * database rows behind them. Each test starts from the shop data of the ShopTest base, which
 * already holds an admin user. Dialogs runs an action and returns each message box it raises as
 * "caption: text". Its callback receives each modal form that opens, so the test can fill it in
 * and close it.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace TalviVex.Tests
{
	public class BackOfficeTests : ShopTest
	{
		private readonly MainForm main = new MainForm();

		public BackOfficeTests()
		{
			// Show raises Load, which binds the users grid that Users() reads.
			main.Show();
		}

		/// <summary>
		/// Searches by typing the keyword and Enter, then returns the table the goods grid is bound
		/// to.
		/// </summary>
		private DataTable Goods(string keyword)
		{
			Get<TextBox>(main, "txtCheckData").Text = keyword;
			Type(main, "txtCheckData_KeyPress", '\r');
			return ((DataSet)Get<DataGrid>(main, "DGMerchandise").DataSource).Tables["Merchandise"];
		}

		private DataTable Users()
		{
			return ((DataSet)Get<DataGrid>(main, "DGUsers").DataSource).Tables["Users"];
		}

		private static void Purchase(AddPurchase form, string price, string quantity)
		{
			Get<TextBox>(form, "txtInprice").Text = price;
			Get<TextBox>(form, "txtQuantity").Text = quantity;
			// Enter in the quantity box asks for confirmation, echoing cost and quantity, then
			// reports success.
			Assert.Equal(new[] { "確認: 進貨價：" + price + "\n進貨數量：" + quantity + "\n您確定要采購當前纪录吗？", "提示: 采購成功！" },
				Dialogs(() => Type(form, "txtQuantity_KeyPress", '\r')));
		}

		[Fact]
		public void PurchasesFromTheGoodsGridRaiseStockAndAverageTheCost()
		{
			// Barcode, name, cost 0, sale price 3.5 and stock 100, matching what the dialog shows
			// below.
			AddItem("6901001", "可口可樂", 0, 3.5, 100);
			Goods("");

			Dialogs(() => Call(main, "btnPurchase_Click", null, EventArgs.Empty), f =>
			{
				AddPurchase form = (AddPurchase)f;
				Assert.Equal("6901001", form.lblBarCode.Text);
				Assert.Equal("可口可樂", form.txtName.Text);
				Assert.Equal("3.5", form.txtOutPrice.Text);
				Assert.Equal("0.00", form.lblInPrice.Text);
				Purchase(form, "2.00", "0");
				Assert.Equal("2.00", form.lblInPrice.Text);
				Purchase(form, "2.00", "10");
				Purchase(form, "4.00", "5");
				// Stock ends at 100 + 0 + 10 + 5 = 115. The cost 2.67 matches (0×2 + 10×2 + 5×4) /
				// 15 over the three recorded purchases.
				Assert.Equal("2.67", form.lblInPrice.Text);
				// Text pasted past the key filter.
				Get<TextBox>(form, "txtInprice").Text = "abc";
				Get<TextBox>(form, "txtQuantity").Text = "1";
				// A non-numeric cost fails, so the purchase count stays at three.
				Assert.StartsWith("提示: 采購失敗！", Dialogs(() => Type(form, "txtQuantity_KeyPress", '\r')).Last());
				form.Close();
			});

			Assert.Equal(3L, Sql("select count(*) from Purchase"));
			Assert.Equal(115L, Sql("select Stock from Merchandise"));
			Assert.Equal(2.67, (double)Sql("select InPrice from Merchandise"), 2);
			// The search run after the dialog closes shows the new stock in the grid as well.
			Assert.Equal(115L, Goods("").Rows[0]["Stock"]);
		}

		[Fact]
		public void ConfirmingAddPurchaseSavesTheNameAndSalePrice()
		{
			AddItem("6901001", "可口可樂", 2, 3.5, 10);
			Goods("");

			Dialogs(() => Call(main, "btnPurchase_Click", null, EventArgs.Empty), f =>
			{
				AddPurchase form = (AddPurchase)f;
				form.txtName.Text = "零度可樂";
				form.txtOutPrice.Text = "4.5";
				// OK without a purchase still saves the name and sale price, and leaves the cost
				// at 2.
				Assert.Equal(new[] { "提示: 修改成功！" }, Dialogs(() => Call(form, "btnOk_Click", null, EventArgs.Empty)));
			});

			DataRow row = Goods("").Rows[0];
			Assert.Equal("零度可樂", row["MerchandiseName"]);
			Assert.Equal(4.5, row["OutPrice"]);
			Assert.Equal(2.0, row["InPrice"]);
		}

		[Fact]
		public void NewBarCodeCreatesTheItemAndOpensItsPurchase()
		{
			Get<TextBox>(main, "txtCheckData").Text = "";
			// An empty box only shows a message; nothing is inserted.
			Assert.Equal(new[] { "提示: 條形碼不能為空！" }, Dialogs(() => Call(main, "btnAdd_Click", null, EventArgs.Empty)));
			Assert.Equal(0L, Sql("select count(*) from Merchandise"));

			Get<TextBox>(main, "txtCheckData").Text = "6909999";
			AddPurchase opened = null;
			Dialogs(() => Call(main, "btnAdd_Click", null, EventArgs.Empty), f =>
			{
				opened = (AddPurchase)f;
				Assert.Equal("6909999", opened.lblBarCode.Text);
				opened.txtName.Text = "新貨";
				opened.txtOutPrice.Text = "8";
				Dialogs(() => Call(opened, "btnOk_Click", null, EventArgs.Empty));
			});

			Assert.NotNull(opened);
			Assert.Equal("新貨", Sql("select MerchandiseName from Merchandise where BarCode='6909999'"));
			// A second add with the same barcode stops at the existing-row check.
			Assert.Equal(new[] { "提示: 該貨物已經存在！" }, Dialogs(() => Call(main, "btnAdd_Click", null, EventArgs.Empty)));
			Assert.Equal(1L, Sql("select count(*) from Merchandise"));
		}

		[Fact]
		public void DeleteRemovesTheItemAndItsPurchasesOnlyWhenConfirmed()
		{
			AddItem("6901001", "可口可樂", 2, 3.5, 10);
			AddItem("6902002", "礦泉水", 1, 2, 10);
			Sql("insert into Purchase(BarCode,InPrice,Quantity,AllSum) values('6901001',2,10,20)");
			// The keyword narrows the grid to the one item, which becomes the row to delete.
			Goods("可口");

			// Answering No leaves both items in place.
			Dialogs(() => Call(main, "btnDel_Click", null, EventArgs.Empty), reply: m => DialogResult.No);
			Assert.Equal(2L, Sql("select count(*) from Merchandise"));

			Assert.Equal(new[] { "確認: 貨物名稱：可口可樂\n您確定要刪除當前記錄嗎？", "提示: 删除貨物资料成功！" },
				Dialogs(() => Call(main, "btnDel_Click", null, EventArgs.Empty)));
			Assert.Equal("6902002", Sql("select group_concat(BarCode) from Merchandise"));
			// The item's purchase goes with it, and the search run afterwards with the same
			// keyword finds nothing.
			Assert.Equal(0L, Sql("select count(*) from Purchase"));
			Assert.Equal(0, Get<DataSet>(main, "dsMerchandise").Tables[0].Rows.Count);
		}

		[Fact]
		public void RegistrationOpensGetKeyAndWithoutAKeyTheTrialStays()
		{
			// isExpire is set before Show so that Load adds the trial suffix.
			MainForm trial = new MainForm { isExpire = true };
			trial.Show();
			Form opened = null;
			Dialogs(() => Call(trial, "btnReg_Click", null, EventArgs.Empty), f => { opened = f; f.Close(); });
			Assert.IsType<GetKey>(opened);
			Assert.Equal("MRetail 零售寶 v1.0 後臺管理系統 試用版", trial.Text);
		}

		private string AddClerk()
		{
			string answer = null;
			Dialogs(() => Call(main, "btnAddUser_Click", null, EventArgs.Empty), f =>
			{
				AddUsers form = (AddUsers)f;
				Assert.False(form.isEdit);
				form.TxtAccount.Text = "clerk";
				form.TxtUserName.Text = "店員";
				form.TxtPassword.Text = "pw";
				form.cboRole.Text = "營業員";
				answer = Dialogs(() => Call(form, "btnOk_Click", null, EventArgs.Empty)).Single();
				form.Close();
			});
			return answer;
		}

		[Fact]
		public void UsersAreAddedOnceAndEditedThroughAddUsers()
		{
			Assert.Equal("提示: 添加成功！", AddClerk());
			// The grid is reloaded after the dialog closes, so the new account appears at once.
			Assert.Equal(new[] { "admin", "clerk" }, Users().Rows.Cast<DataRow>().Select(r => r["Account"]));
			Assert.Equal("提示: 該賬號已經存在！", AddClerk());
			Assert.Equal(2L, Sql("select count(*) from Users"));

			// Row 1 is the clerk; CurrentRow reads the selection from this index.
			Get<DataGrid>(main, "DGUsers").CurrentRowIndex = 1;
			Dialogs(() => Call(main, "btnEditUser_Click", null, EventArgs.Empty), f =>
			{
				AddUsers form = (AddUsers)f;
				Assert.True(form.isEdit);
				Assert.Equal("clerk", form.TxtAccount.Text);
				Assert.False(form.TxtAccount.Enabled);
				Assert.Equal("店員", form.TxtUserName.Text);
				Assert.Equal("pw", form.TxtPassword.Text);
				Assert.Equal("營業員", form.cboRole.Text);
				Assert.False(form.cbState.Checked);
				form.TxtUserName.Text = "王店員";
				// The quote checks that the password is stored and read back intact, which
				// Check_Login then confirms.
				form.TxtPassword.Text = "p'w";
				form.cbState.Checked = true;
				Assert.Equal(new[] { "提示: 修改成功！" }, Dialogs(() => Call(form, "btnOk_Click", null, EventArgs.Empty)));
			});
			DataRow clerk = Users().Rows[1];
			Assert.Equal("王店員", clerk["UserName"]);
			Assert.Equal("1", clerk["State"]);
			Assert.True(new DBLogin().Check_Login("clerk", "p'w"));
		}
	}
}
