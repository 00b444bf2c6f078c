/*
 * Holds a Jet OLE DB connection to the Server.mdb file plus command and reader fields; the
 * constructor does nothing.
 */
using System.Data.OleDb;
using System.Windows.Forms;


namespace TalviVex
{
	public class DBCON
	{
		private OleDbConnection myConnection = new OleDbConnection("Provider=Microsoft.Jet.Oledb.4.0;Jet OLEDB:Database Password=DB_PASSWORD_PLACEHOLDER;Data Source=Server.mdb"); 
		private OleDbCommand myCommand;
		private OleDbDataReader myReader;


		public DBCON()
		{
		}
	}
}
