/*
 * Searches and deletes goods records in the Merchandise table of the TalviVex.DLL database. Each
 * call opens the shared connection and closes it in finally. Deleting also removes Purchase rows
 * with the same bar code, and failures are reported in a message box.
 */
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;


namespace TalviVex
{
	public class DBMerchandise
	{
		private OleDbConnection myConnection = new OleDbConnection("Provider=Microsoft.Jet.Oledb.4.0;Jet OLEDB:Database Password=DB_PASSWORD_PLACEHOLDER;Data Source=TalviVex.DLL"); 
		private OleDbDataAdapter myDA;
		private OleDbCommand myCommand;
		private OleDbDataReader myReader;
		private OleDbParameter objParam;
		private DataSet dsMerchandise;
		

		public DBMerchandise()
		{
		}

		/// <summary>
		/// Returns goods whose bar code or name contains check; with % on both sides an empty check
		/// matches every row with a non-null bar code or name. On error it returns whatever DataSet
		/// the field holds, which may be an earlier one or null.
		/// </summary>
		public DataSet CheckData(string check)
		{

			try
			{
				// Closing first resets a connection an earlier call left open, since Open on an
				// open connection throws.
				myConnection.Close();
				myConnection.Open();
				string sql = "select * from Merchandise where BarCode like ? or MerchandiseName like ?";
				myDA = new OleDbDataAdapter(sql,myConnection);
				myDA.SelectCommand.Parameters.Add(new OleDbParameter("@BarCode", "%" + check + "%"));
				myDA.SelectCommand.Parameters.Add(new OleDbParameter("@MerchandiseName", "%" + check + "%"));
				dsMerchandise = new DataSet();
				myDA.Fill(dsMerchandise,"Merchandise");
			}
			catch(OleDbException ex)
			{
				MessageBox.Show("讀取貨物資料失敗！\n" + ex.Message,"提示");
			}
			finally
			{
				myConnection.Close();
			}
			return dsMerchandise;
		}

		public void DelData(string barcode)
		{
			try
			{
				myConnection.Open();
				string sql = "delete from Merchandise where BarCode=?";
				myCommand = new OleDbCommand(sql,myConnection);
				// A null bar code is bound as an empty string.
				myCommand.Parameters.Add(new OleDbParameter("@BarCode", barcode == null ? "" : barcode));
				myCommand.ExecuteNonQuery();
				// The two deletes are separate statements with no transaction, so if the Purchase
				// delete fails, the Merchandise rows are already gone.
				myConnection.Close();
				
				myConnection.Open();
				sql = "delete from Purchase where BarCode=?";
				myCommand = new OleDbCommand(sql,myConnection);
				myCommand.Parameters.Add(new OleDbParameter("@BarCode", barcode == null ? "" : barcode));
				myCommand.ExecuteNonQuery();
				MessageBox.Show("删除貨物资料成功！","提示");
			}
			catch(OleDbException ex)
			{
				MessageBox.Show("讀取貨物資料失敗！\n" + ex.Message,"提示");
			}
			finally
			{
				myConnection.Close();
			}
		}
	}
}
