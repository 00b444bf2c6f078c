/*
 * Checks login credentials against the Users table and tracks a limited count of launches in the
 * State table of the TalviVex.DLL database. Each method opens the shared connection, runs its
 * query and closes it in finally, so calls must not overlap. The launch count is accepted only
 * when the database value equals the value read through TestFile. Check_Num spends one launch,
 * while Get_Num only reads the count.
 */
using System;
using System.Data.OleDb;
using System.Windows.Forms;


namespace TalviVex
{
	public class DBLogin
	{
		private OleDbConnection myConnection = new OleDbConnection("Provider=Microsoft.Jet.Oledb.4.0;Jet OLEDB:Database Password=DB_PASSWORD_PLACEHOLDER;Data Source=TalviVex.DLL"); 
		private OleDbCommand myCommand;
		private OleDbDataReader myReader;
		/// <summary>
		/// Check_Login fills these from the matched Users row; after a failed login they keep their
		/// earlier values.
		/// </summary>
		public string BID;
		public string Account;
		public string UserName;
		public string UserPassword;
		public string Role;
		public string State;


		public DBLogin()
		{
		}

		/// <summary>
		/// Returns true when a Users row matches both values, and the first matching row fills the
		/// public fields. An OleDbException shows a message and returns false.
		/// </summary>
		public bool Check_Login(string user,string pwd)
		{
			bool flag = true;
			try
			{
				myConnection.Open();
				// OleDb binds the ? placeholders by position, so the parameters must be added in
				// this order; their names play no part in matching.
				string sql = "select * from Users where Account=? and UserPassword=?";
				myCommand = new OleDbCommand(sql,myConnection);
				// A straight apostrophe is replaced by a typographic one before binding, so stored
				// accounts and passwords must use that same character to match.
				myCommand.Parameters.Add(new OleDbParameter("@Account", user.ToString().Replace("'","‘")));
				myCommand.Parameters.Add(new OleDbParameter("@UserPassword", pwd.ToString().Replace("'","‘")));
				myReader = myCommand.ExecuteReader();
				if(myReader.Read())
				{
					BID = myReader["BID"].ToString();
					Account = myReader["Account"].ToString();
					UserName = myReader["UserName"].ToString();
					UserPassword = myReader["UserPassword"].ToString();
					Role = myReader["Role"].ToString();
					State = myReader["State"].ToString();
					flag = true;
				}
				else
				{
					flag = false;
				}
			}
			catch(OleDbException ex)
			{
				MessageBox.Show("登陸失敗！\n" + ex.Message,"提示");
				flag =false;
			}
			finally
			{
				myConnection.Close();
			}
			return flag;
		}

		/// <summary>
		/// Returns true and spends one launch when the State count equals the TestFile count and is
		/// above zero. Returns false on zero, on a mismatch or on a database error. If State has no
		/// rows, the result is true and nothing changes.
		/// </summary>
		public bool Check_Num()
		{
			bool flag = true;
			try
			{
				myConnection.Open();
				string sql = "select * from State";
				myCommand = new OleDbCommand(sql,myConnection);
				myReader = myCommand.ExecuteReader();
				if(myReader.Read())
				{
					TestFile tf = new TestFile();
					// A missing file is created first so that ReadFile has something to parse.
					if(tf.ExistsFile() == false)
						tf.AddFile();
					
					int num = int.Parse(myReader["num"].ToString());
					int num_2 = int.Parse(tf.ReadFile().ToString());
					if(num == num_2)
					{
						if(num == 0)
						{
							myConnection.Close();
							return false;
						}
						else
						{
                            // Example: a State num of 3 and a file value of 3 show a message with
                            // 2, the table drops to 2, and RegInfo receives "2".
                            num--;
                            MessageBox.Show("您還有 " + num.ToString() + " 次登陸本軟件", "提示");
						    
							// Closing the connection also closes the open reader, which would
							// otherwise keep the connection busy during the update.
							myConnection.Close();
							myConnection.Open();
							sql = "update State set num=num-1";
							myCommand = new OleDbCommand(sql,myConnection);
							myCommand.ExecuteNonQuery();
							tf.EditFile();

							flag = true;

							RegInfo ri = new RegInfo();
							ri.CreateRegValue(num.ToString());
						}
					}
					else
					{
						flag = false;
					}
				}
			}
			catch(OleDbException ex)
			{
				MessageBox.Show("登陸失敗！\n" + ex.Message,"提示");
				return false;
			}
			finally
			{
				myConnection.Close();
			}
			return flag;
		}

		/// <summary>
		/// Returns the remaining count when the State and TestFile values agree. Returns 0 when
		/// they differ, when they are zero, when State is empty or on a database error. Nothing is
		/// changed. Example: 5 and 5 give 5, while 5 and 4 give 0.
		/// </summary>
		public int Get_Num()
		{
			int times;
			try
			{
				myConnection.Open();
				string sql = "select * from State";
				myCommand = new OleDbCommand(sql,myConnection);
				myReader = myCommand.ExecuteReader();
				if(myReader.Read())
				{
					TestFile tf = new TestFile();
					
					int num = int.Parse(myReader["num"].ToString());
					int num_2;
					if(tf.ExistsFile() == true)
					{	
						num_2 = int.Parse(tf.ReadFile().ToString());
					} 
					else
					{
						tf.AddFile();
						num_2 = int.Parse(tf.ReadFile().ToString());
					}
					if(num == num_2)
					{
						if(num == 0)
						{
							myConnection.Close();
							return 0;
						}
						else
						{
							// The finally block still closes the connection after this return.
							return num;
						}
					}
					else
					{
						return 0;
					}
				}
			}
			catch(OleDbException ex)
			{
				MessageBox.Show("登陸失敗！\n" + ex.Message,"提示");
				times = 0;
			}
			finally
			{
				myConnection.Close();
			}
			return 0;
		}
	}
}
