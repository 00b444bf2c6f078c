/*
 * Drives the goods search form and the purchase form through their own event handlers on a fresh
 * database, then checks what they load or store. Search fills the keyword box, fires the Enter key
 * handler and reads back the bar codes the form put into its Merchandise table. The tests check
 * partial matching on names and bar codes, the message shown when the table is gone, and that a
 * back-dated purchase keeps its date.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace TalviVex.Tests
{
	public class DatabaseTests : ShopTest
	{
		private static string[] Search(SelectForm form, string keyword)
		{
			TextBox box = Get<TextBox>(form, "txtCheckData");
			box.Text = keyword;
			Call(form, "txtCheckData_KeyDown", box, new KeyEventArgs(Keys.Enter));
			// Bar codes come back in the order the form's query returned them, so the array
			// assertions below also fix that order.
			return Get<DataSet>(form, "dsMerchandise").Tables["Merchandise"].Rows.Cast<DataRow>().Select(r => (string)r["BarCode"]).ToArray();
		}

		[Fact]
		public void SelectFormFindsGoodsByPartOfTheirNameOrBarCode()
		{
			AddItem("6901001", "可口可樂", 2, 3.5, 10);
			AddItem("6902002", "百事可樂", 2, 3.5, 10);
			AddItem("4710003", "礦泉水", 1, 2, 10);
			SelectForm form = new SelectForm();
			form.Show();

			Assert.Equal(new[] { "6901001", "6902002" }, Search(form, "可樂"));
			// "0003" occurs only in the third bar code and in no name, so this tests bar code
			// matching on its own.
			Assert.Equal(new[] { "4710003" }, Search(form, "0003"));
			Assert.Equal(3, Search(form, "").Length);
			// OutPrice reaches the grid as a double, so 3.5 survives the round trip through the
			// database.
			Assert.Equal(3.5, (double)((DataSet)Get<DataGrid>(form, "DGMerchandise").DataSource).Tables[0].Rows[0]["OutPrice"]);
		}

		[Fact]
		public void AStatementSQLiteRefusesReachesTheFormsOwnMessage()
		{
			// With the table gone the search query fails: the form's prompt comes first, then a
			// line of the database's own error text naming the table.
			Sql("drop table Merchandise");
			SelectForm form = new SelectForm();
			form.Show();

			TextBox box = Get<TextBox>(form, "txtCheckData");
			string message = Assert.Single(Dialogs(() => Call(form, "txtCheckData_KeyDown", box, new KeyEventArgs(Keys.Enter))));
			Assert.StartsWith("提示: 讀取貨物資料失敗！\n", message);
			Assert.Contains("Merchandise", message);
		}

		[Fact]
		public void APurchaseDatedOtherThanTodayKeepsThatDate()
		{
			AddItem("6901001", "可口可樂", 0, 3.5, 0);
			AddPurchase form = new AddPurchase { Merchandise_BarCode = "6901001" };
			form.Show();
			DateTime earlier = DateTime.Today.AddDays(-10);

			foreach(DateTime day in new[] { earlier, DateTime.Today })
			{
				Get<DateTimePicker>(form, "dtpInDate").Value = day;
				Get<TextBox>(form, "txtInprice").Text = "2";
				Get<TextBox>(form, "txtQuantity").Text = "1";
				Assert.Contains("提示: 采購成功！", Dialogs(() => Type(form, "txtQuantity_KeyPress", '\r')));
			}

			DataTable grid = ((DataSet)Get<DataGrid>(form, "DGPurchase").DataSource).Tables["Purchase"];
			// Today's purchase is listed first and is compared by date only, while the back-dated
			// one must equal midnight ten days back exactly.
			Assert.Equal(DateTime.Today, ((DateTime)grid.Rows[0]["InDate"]).Date);
			Assert.Equal(earlier, (DateTime)grid.Rows[1]["InDate"]);
			// The value comes back as text in this format, which sorts by date, so min() picks the
			// earlier purchase.
			Assert.Equal(earlier.ToString("yyyy-MM-dd HH:mm:ss"), Sql("select min(InDate) from Purchase"));
		}
	}
}
