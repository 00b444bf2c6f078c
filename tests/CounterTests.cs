/*
 * Drives the sales counter as a login opens it: two items are stocked, admin logs in, and the one
 * StageForm that appears is the form under test. Scan and Pay go through the same Enter handlers a
 * cashier uses and return the message boxes raised. Sale reads the lines of the sale in progress
 * from the form's DataSet. Saved sales and stock are checked in the database with Sql.
 */
using System;
using System.Data;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace TalviVex.Tests
{
	public class CounterTests : ShopTest
	{
		private readonly StageForm stage;

		// The counter as LoginForm opens it for the starting administrator.
		public CounterTests()
		{
			// Cola costs 2, sells at 3.5 and has 10 in stock; biscuits cost 6, sell at 10 and have
			// 5 in stock.
			AddItem("6901001", "可口可樂", 2, 3.5, 10);
			AddItem("6902002", "餅乾", 6, 10, 5);
			LoginForm login = new LoginForm();
			Dialogs(() => login.Show());
			Get<TextBox>(login, "TxtUserName").Text = "admin";
			Get<TextBox>(login, "TxtPassword").Text = "admin";
			Dialogs(() => Call(login, "BtnLogin_Click", null, EventArgs.Empty));
			// Single also asserts that exactly one counter opened.
			stage = Application.OpenForms.OfType<StageForm>().Single();
		}

		private T Field<T>(string name)
		{
			return Get<T>(stage, name);
		}

		private System.Collections.Generic.List<string> Scan(string barCode)
		{
			Field<TextBox>("txtBarCode").Text = barCode;
			return Dialogs(() => Type(stage, "txtBarCode_KeyPress", '\r'));
		}

		private System.Collections.Generic.List<string> Pay(string amount)
		{
			Field<TextBox>("txtGivePrice").Text = amount;
			return Dialogs(() => Type(stage, "txtGivePrice_KeyPress", '\r'));
		}

		private DataTable Sale
		{
			get { return Field<DataSet>("ds").Tables["Salesing"]; }
		}

		[Fact]
		public void APaidSaleIsSavedLowersStockAndListsItsReceipt()
		{
			Scan("6901001");
			Scan("6901001");
			Scan("6902002");
			// 2 × 3.5 + 10 = 17.
			Assert.Equal("17", Field<Label>("txtSumPrice").Text);
			string receipt = Field<Label>("txtSalesID").Text;

			Assert.Equal(new[] { "確認: 是否保留收據？" }, Pay("20"));

			// The change is 20 − 17 = 3. Profit per line is 7 − 2×2 = 3 and 10 − 6 = 4, and stock
			// falls to 8 and 4.
			Assert.Equal("3", Field<Label>("txtReturnPrice").Text);
			Assert.Equal("6901001 2 7.0 3.0 admin|6902002 1 10.0 4.0 admin",
				Sql("select group_concat(BarCode||' '||InNum||' '||AllSum||' '||GP||' '||Account, '|') from (select * from Sales where SalesCode=? order by BarCode)", receipt));
			Assert.Equal("8,4", Sql("select group_concat(Stock) from Merchandise"));
			Assert.Equal(receipt, Field<DataTable>("dt1").Rows[0]["SalesID"]);
			// The saved receipt heads the recent list and the sale in progress is cleared.
			Assert.Empty(Sale.Rows);
		}

		[Fact]
		public void AnUnknownBarCodeOrAShortPaymentLeavesTheSaleAsItWas()
		{
			Scan("6901001");

			Assert.Equal(new[] { "提示: 不存在該貨物！" }, Scan("0000000"));
			// 3 is less than 3.5, so the payment is refused and nothing is saved.
			Assert.Equal(new[] { "提示: 付款金額不能少於應收金額！" }, Pay("3"));

			Assert.Single(Sale.Rows);
			Assert.Equal("3.5", Field<Label>("txtSumPrice").Text);
			Assert.Equal(0L, Sql("select count(*) from Sales"));
			Assert.Equal(10L, Sql("select Stock from Merchandise where BarCode='6901001'"));
		}

		[Fact]
		public void StarChangesTheQuantityAndDeleteRemovesTheLine()
		{
			Scan("6901001");
			Scan("6902002");
			// Down selects the second line, so the star edits the biscuits.
			Press(stage, "txtBarCode_KeyDown", Keys.Down);

			Dialogs(() => Type(stage, "txtBarCode_KeyPress", '*'), f =>
			{
				EditNum edit = (EditNum)f;
				Assert.Equal("1", edit.txtOld.Text);
				edit.txtNews.Text = "4";
				Call(edit, "btnOk_Click", null, EventArgs.Empty);
			});
			Assert.Equal(4, Sale.Rows[1]["Stock"]);
			// 3.5 + 4 × 10 = 43.5; with the cola deleted, 4 × 10 = 40.
			Assert.Equal("43.5", Field<Label>("txtSumPrice").Text);

			Press(stage, "txtBarCode_KeyDown", Keys.Up);
			Assert.Equal(new[] { "確認: 貨物名稱：可口可樂\n您確定要刪除當前記錄嗎？" }, Dialogs(() => Press(stage, "txtBarCode_KeyDown", Keys.Delete)));
			Assert.Equal("6902002", Assert.Single(Sale.Rows.Cast<DataRow>())["BarCode"]);
			Assert.Equal("40", Field<Label>("txtSumPrice").Text);
		}

		[Fact]
		public void FunctionKeysOpenTheLookUpsAndEscClosesAnEmptySaleWhenConfirmed()
		{
			Form opened = null;
			Dialogs(() => Press(stage, "txtBarCode_KeyDown", Keys.F1), f => { opened = f; f.Close(); });
			Assert.IsType<SelectForm>(opened);
			Dialogs(() => Press(stage, "txtBarCode_KeyDown", Keys.F2), f => { opened = f; f.Close(); });
			Assert.IsType<SalesHistoryForm>(opened);

			// 27 is Esc. No keeps the counter open; the default answer then closes it, and no form
			// remains.
			Assert.Equal(new[] { "確認: 您確定要退出當前窗口吗？" }, Dialogs(() => Type(stage, "txtBarCode_KeyPress", (char)27), reply: m => DialogResult.No));
			Assert.True(stage.Visible);
			Dialogs(() => Type(stage, "txtBarCode_KeyPress", (char)27));
			Assert.Empty(Application.OpenForms);
		}

		[Fact]
		public void RecentReceiptsOpenTheSalesHistoryWithTheirTotals()
		{
			Sql("insert into Sales(SalesCode,Account,BarCode,MerchandiseName,InNum,OutPrice,AllSum,GP,InDate) values('R1','admin','6901001','可口可樂',2,3.5,7,3,'2026-12-01 10:20:30')");
			Sql("insert into Sales(SalesCode,Account,BarCode,MerchandiseName,InNum,OutPrice,AllSum,GP,InDate) values('R1','admin','6902002','餅乾',1,10,10,4,'2026-12-01 10:20:30')");

			Field<TextBox>("txtSearchSalesID").Text = "R1";
			SalesHistoryForm shown = null;
			Dialogs(() => Type(stage, "txtSearchSalesID_KeyPress", '\r'), f => { shown = (SalesHistoryForm)f; f.Close(); });
			// The lines are summed: 2 + 1 = 3 items and 7 + 10 = 17, with the stored time
			// rewritten in 年月日 form.
			Assert.Equal("3", Get<Label>(shown, "txtNum").Text);
			Assert.Equal("17", Get<Label>(shown, "txtSum").Text);
			Assert.Equal("2026年12月01日 10:20:30", Get<Label>(shown, "txtDate").Text);

			Field<TextBox>("txtSearchSalesID").Text = "R9";
			Assert.Equal(new[] { ": 該收據不存在！" }, Dialogs(() => Type(stage, "txtSearchSalesID_KeyPress", '\r')));

			SalesHistoryForm history = new SalesHistoryForm();
			// CheckSales returns the number of lines found: 2 here, and 0 for an unknown code,
			// which also blanks the totals.
			Assert.Equal(2, history.CheckSales("R1"));
			history.Show();
			// KeyDown followed by KeyUp for Down moves the history grid to row 1.
			Press(history, "txtCheckData_KeyDown", Keys.Down);
			Press(history, "txtCheckData_KeyUp", Keys.Down);
			Assert.Equal(1, Get<DataGrid>(history, "DGMerchandise").CurrentRowIndex);
			Assert.Equal(0, history.CheckSales("R9"));
			Assert.Equal("0", Get<Label>(history, "txtNum").Text);
			Assert.Equal("", Get<Label>(history, "txtDate").Text);
		}

		[Fact]
		public void AQuantityTypedIntoTheGridIsAppliedWhenTheGridIsLeft()
		{
			DataGrid grid = Field<DataGrid>("DGSales");
			// Leaving the grid while it has no lines must not fail.
			Call(stage, "DGSales_Leave", grid, EventArgs.Empty);
			Scan("6901001");

			// Cell [0,1] is the first line's quantity; leaving the grid applies it, giving 3 × 3.5
			// = 10.5.
			grid[0, 1] = "3";
			Call(stage, "DGSales_Leave", grid, EventArgs.Empty);

			Assert.Equal(10.5, Sale.Rows[0]["AllSum"]);
			Assert.Equal("10.5", Field<Label>("txtSumPrice").Text);
		}

		[Fact]
		public void ReceiptsTakeOnePageForAFewLinesTwoPastSeventeenAndPrintTwiceOrAgainWhenAsked()
		{
			PrintDocument doc = Field<PrintDocument>("printDocument1");
			PreviewPrintController preview = new PreviewPrintController();
			// The preview controller renders pages without a printer, so they can be counted.
			doc.PrintController = preview;
			int prints = 0;
			doc.EndPrint += delegate { prints++; };
			Scan("6901001");
			Scan("6902002");
			Field<TextBox>("txtGivePrice").Text = "20";

			doc.Print();
			Assert.Single(preview.GetPreviewPageInfo());

			Pay("20");
			Call(stage, "DM_Print_Click", null, EventArgs.Empty);
			Assert.Single(preview.GetPreviewPageInfo());
			// The 18-line sale below, with cbPrint ticked, must add exactly two more jobs in one
			// pos call.
			Assert.Equal(2, prints);

			// Eighteen lines is more than seventeen, so the receipt takes two pages; they cost 18
			// × 2 = 36, so paying 40 is enough.
			for(int i = 1; i <= 18; i++)
			{
				AddItem("69000" + i, "貨物" + i, 1, 2, 10);
				Scan("69000" + i);
			}
			Field<TextBox>("txtGivePrice").Text = "40";
			Field<CheckBox>("cbPrint").Checked = true;
			Call(stage, "pos");
			Assert.Equal(2, preview.GetPreviewPageInfo().Length);
			Assert.Equal(4, prints);
		}
	}
}
