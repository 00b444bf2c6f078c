/*
 * Provides a fixed-size dialog that adds a row to the Users table of a Jet database. It updates an
 * existing row instead when the caller sets isEdit and Users_BID before showing it. Both buttons
 * check the four inputs and turn single quotes into a full-width quote. They then either run an
 * update keyed by BID, or check that the account is unused and insert it. Enter in each field
 * checks that field and moves focus on to the next, and Escape closes the dialog. Each database
 * handler opens the shared connection and closes it in a finally block.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.OleDb;

namespace TalviVex
{
	public class AddUsers : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnAdd;
		private System.Windows.Forms.Button btnClose;
		public System.Windows.Forms.TextBox TxtAccount;
		public System.Windows.Forms.TextBox TxtUserName;
		public System.Windows.Forms.TextBox TxtPassword;
		public System.Windows.Forms.ComboBox cboRole;
		/// <summary>
		/// Shared by every handler. Data Source is a relative file name, so Jet resolves it against
		/// the process working directory.
		/// </summary>
		private OleDbConnection myConnection=new OleDbConnection("Provider=Microsoft.Jet.Oledb.4.0;Jet OLEDB:Database Password=<database-password>;Data Source=TalviVex.DLL");

		/// <summary>
		/// When true, both buttons update the row whose BID is Users_BID instead of inserting. The
		/// Add button sets it back to false after a successful update.
		/// </summary>
		public bool isEdit=false;
		/// <summary>
		/// Key of the row being edited, held as text. BidValue converts it for the WHERE clause.
		/// </summary>
		public string Users_BID=null;
		private System.Data.OleDb.OleDbCommand myCommand;
		/// <summary>
		/// Reused by each account lookup. The reader stays attached to the connection until that
		/// connection is closed.
		/// </summary>
		private System.Data.OleDb.OleDbDataReader myReader;
		/// <summary>
		/// Checked maps to State "1" and unchecked to "0", in both insert and update.
		/// </summary>
		public System.Windows.Forms.CheckBox cbState;
		/// <summary>
		/// 必需的設計師變數。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public AddUsers()
		{
			//
			// Windows 窗體設計器支援的必要項
			//
			InitializeComponent();
		}

		/// <summary>
		/// 清除任何使用中的資源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows 窗體設計器產生的程式碼
		/// <summary>
		/// 此為設計師支援所需的方法 - 不要使用程式碼編輯器修改
		/// 這個方法的內容。
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AddUsers));
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.btnClose = new System.Windows.Forms.Button();
			this.btnAdd = new System.Windows.Forms.Button();
			this.btnOk = new System.Windows.Forms.Button();
			this.cbState = new System.Windows.Forms.CheckBox();
			this.cboRole = new System.Windows.Forms.ComboBox();
			this.TxtPassword = new System.Windows.Forms.TextBox();
			this.TxtUserName = new System.Windows.Forms.TextBox();
			this.TxtAccount = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.btnClose,
																					this.btnAdd,
																					this.btnOk,
																					this.cbState,
																					this.cboRole,
																					this.TxtPassword,
																					this.TxtUserName,
																					this.TxtAccount,
																					this.label4,
																					this.label3,
																					this.label2,
																					this.label1});
			this.groupBox1.Location = new System.Drawing.Point(8, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(216, 232);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "用戶資料";
			// 
			// btnClose
			// 
			this.btnClose.Location = new System.Drawing.Point(144, 192);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(56, 23);
			this.btnClose.TabIndex = 10;
			this.btnClose.Text = "關閉";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			this.btnClose.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.btnClose_KeyPress);
			// 
			// btnAdd
			// 
			this.btnAdd.Location = new System.Drawing.Point(80, 192);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(56, 23);
			this.btnAdd.TabIndex = 9;
			this.btnAdd.Text = "新增";
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			this.btnAdd.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.btnAdd_KeyPress);
			// 
			// btnOk
			// 
			this.btnOk.Location = new System.Drawing.Point(16, 192);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(56, 23);
			this.btnOk.TabIndex = 8;
			this.btnOk.Text = "確定";
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			this.btnOk.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.btnOk_KeyPress);
			// 
			// cbState
			// 
			this.cbState.Location = new System.Drawing.Point(24, 168);
			this.cbState.Name = "cbState";
			this.cbState.Size = new System.Drawing.Size(48, 24);
			this.cbState.TabIndex = 11;
			this.cbState.Text = "停用";
			// 
			// cboRole
			// 
			this.cboRole.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboRole.Items.AddRange(new object[] {
														 "營業員",
														 "系統管理員"});
			this.cboRole.Location = new System.Drawing.Point(96, 108);
			this.cboRole.Name = "cboRole";
			this.cboRole.Size = new System.Drawing.Size(100, 20);
			this.cboRole.TabIndex = 7;
			this.cboRole.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cboRole_KeyPress);
			// 
			// TxtPassword
			// 
			this.TxtPassword.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.TxtPassword.Location = new System.Drawing.Point(96, 68);
			this.TxtPassword.Name = "TxtPassword";
			this.TxtPassword.PasswordChar = '*';
			this.TxtPassword.TabIndex = 6;
			this.TxtPassword.Text = "";
			this.TxtPassword.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TxtPassword_KeyPress);
			// 
			// TxtUserName
			// 
			this.TxtUserName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.TxtUserName.Location = new System.Drawing.Point(96, 144);
			this.TxtUserName.Name = "TxtUserName";
			this.TxtUserName.TabIndex = 5;
			this.TxtUserName.Text = "";
			this.TxtUserName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TxtUserName_KeyPress);
			// 
			// TxtAccount
			// 
			this.TxtAccount.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.TxtAccount.Location = new System.Drawing.Point(96, 28);
			this.TxtAccount.Name = "TxtAccount";
			this.TxtAccount.TabIndex = 4;
			this.TxtAccount.Text = "";
			this.TxtAccount.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TxtAccount_KeyPress);
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(24, 152);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(66, 17);
			this.label4.TabIndex = 3;
			this.label4.Text = "用戶全名：";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(24, 112);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(66, 17);
			this.label3.TabIndex = 2;
			this.label3.Text = "系統角色：";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(24, 72);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(66, 17);
			this.label2.TabIndex = 1;
			this.label2.Text = "密    碼：";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(24, 32);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(66, 17);
			this.label1.TabIndex = 0;
			this.label1.Text = "帳    號：";
			// 
			// AddUsers
			// 
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(232, 246);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.groupBox1});
			this.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(240, 280);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(240, 280);
			this.Name = "AddUsers";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "MRetail 零售寶 v1.0";
			this.Load += new System.EventHandler(this.AddUsers_Load);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Sends the key as an int when it parses, otherwise as the raw text, or as DBNull when it
		/// is null. For example "42" gives 42, "A7" gives "A7", and null gives DBNull.Value.
		/// </summary>
		private object BidValue()
		{
			int bid;
			if(int.TryParse(Users_BID,out bid))
				return bid;
			return (object)Users_BID ?? DBNull.Value;
		}

		private void btnClose_Click(object sender, System.EventArgs e)
		{
			myConnection.Close();
			this.Close();
		}

		/// <summary>
		/// Checks the inputs in the order account, password, role, full name. The first blank one
		/// gets a message and focus, and the method returns before any database work. On exactly
		/// one affected row it closes the dialog.
		/// </summary>
		private void btnOk_Click(object sender, System.EventArgs e)
		{
			if(TxtAccount.Text=="")
			{
				MessageBox.Show("帳號不能為空！","提示");
				TxtAccount.Focus();
				return;
			}
			// A single quote becomes a full-width quotation mark, so "O'Neil" is stored as
			// "O‘Neil". The same replacement is applied to every text value written.
			string UserName=TxtUserName.Text.ToString().Replace("'","‘");
			if(TxtPassword.Text=="")
			{
				MessageBox.Show("密碼不能為空！","提示");
				TxtPassword.Focus();
				return;
			}
			string UserPassword=TxtPassword.Text.ToString().Replace("'","‘");
			if(cboRole.Text=="")
			{
				MessageBox.Show("用戶角色不能為空！","提示");
				cboRole.Focus();
				return;
			}
			string Account = TxtAccount.Text.ToString().Replace("'","‘");
			if(TxtUserName.Text=="")
			{
				MessageBox.Show("用戶全名不能為空！","提示");
				TxtUserName.Focus();
				return;
			}
			string Role=cboRole.Text.ToString().Replace("'","‘");
			string State;
			if(cbState.Checked)
				State="1";
			else
				State="0";
			// The update path does not check whether the account is already used by another row.
			if(isEdit)
			{
				try
				{
					myConnection.Open();
					string SQL="update Users set Account=?,UserName=?,UserPassword=?,Role=?,State=? where BID=?";
					myCommand=new OleDbCommand(SQL,myConnection);
					// OleDb binds ? placeholders by position, not by name. These six calls must
					// stay in the same order as the columns in SQL, with BID last.
					myCommand.Parameters.AddWithValue("@Account",Account);
					myCommand.Parameters.AddWithValue("@UserName",UserName);
					myCommand.Parameters.AddWithValue("@UserPassword",UserPassword);
					myCommand.Parameters.AddWithValue("@Role",Role);
					myCommand.Parameters.AddWithValue("@State",State);
					myCommand.Parameters.AddWithValue("@BID",BidValue());
					string ResultStr=myCommand.ExecuteNonQuery().ToString();
					// Success means exactly one row changed. A BID that matches no row gives 0,
					// shows the failure message and leaves the dialog open.
					if(ResultStr.Equals("1"))
					{
						MessageBox.Show("修改成功！","提示");
						this.Close();
					}
					else
						MessageBox.Show("修改失敗！","提示");
				}
				catch(OleDbException Ex)
				{
					MessageBox.Show("添加失敗！\n"+Ex.Message,"提示");
				}
				finally
				{
					myConnection.Close();
				}
			
			}
			else
			{
				//檢查帳號是否已經存在
				try
				{
					myConnection.Open();
					string strSQL = "select * from Users where Account=?";				
					myCommand = new OleDbCommand(strSQL, myConnection);				
					myCommand.Parameters.AddWithValue("@Account",Account);
					myReader=myCommand.ExecuteReader(); 
					// Any row with the same account blocks the insert. The account text is
					// selected so it can be retyped at once.
					if(myReader.Read())
					{
						MessageBox.Show("該賬號已經存在！","提示");
						TxtAccount.SelectAll();
						TxtAccount.Focus();
					}
					else
					{
						// Closing the connection ends the reader that is still open on it. Only
						// then can the insert command run on the same connection.
						myConnection.Close();
						myConnection.Open();
						string SQL="insert into Users(Account,UserName,UserPassword,Role,State) values(?,?,?,?,?)";
						myCommand=new OleDbCommand(SQL,myConnection);
						myCommand.Parameters.AddWithValue("@Account",Account);
						myCommand.Parameters.AddWithValue("@UserName",UserName);
						myCommand.Parameters.AddWithValue("@UserPassword",UserPassword);
						myCommand.Parameters.AddWithValue("@Role",Role);
						myCommand.Parameters.AddWithValue("@State",State);
						string ResultStr=myCommand.ExecuteNonQuery().ToString();
						if(ResultStr.Equals("1"))
						{
							MessageBox.Show("添加成功！","提示");
							this.Close();
						}
						else
							MessageBox.Show("添加失敗！","提示");
					}
				}
				catch(OleDbException Ex)
				{
					MessageBox.Show("添加失敗！\n"+Ex.Message,"提示");
				}
				finally
				{
					myConnection.Close();
				}
			}
		}

		/// <summary>
		/// Same database logic as btnOk_Click, but the dialog stays open for another entry. Fields
		/// are checked in the order account, full name, password, role.
		/// </summary>
		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			if(TxtAccount.Text=="")
				MessageBox.Show("賬號不能為空！","提示");
			else
			{
				string Account=TxtAccount.Text.ToString().Replace("'","‘");
				if(TxtUserName.Text=="")
					MessageBox.Show("用戶全名不能為空！","提示");
				else
				{
					string UserName=TxtUserName.Text.ToString().Replace("'","‘");
					if(TxtPassword.Text=="")
						MessageBox.Show("密碼不能為空！","提示");
					else
					{
						string UserPassword=TxtPassword.Text.ToString().Replace("'","‘");
						if(cboRole.Text=="")
							MessageBox.Show("用戶角色不能為空！","提示");
						else
						{
							string Role=cboRole.Text.ToString().Replace("'","‘");
							string State;
							if(cbState.Checked)
								State="1";
							else
								State="0";
							if(isEdit)
							{
								try
								{
									myConnection.Open();
									string SQL="update Users set Account=?,UserName=?,UserPassword=?,Role=?,State=? where BID=?";
									myCommand=new OleDbCommand(SQL,myConnection);
									myCommand.Parameters.AddWithValue("@Account",Account);
									myCommand.Parameters.AddWithValue("@UserName",UserName);
									myCommand.Parameters.AddWithValue("@UserPassword",UserPassword);
									myCommand.Parameters.AddWithValue("@Role",Role);
									myCommand.Parameters.AddWithValue("@State",State);
									myCommand.Parameters.AddWithValue("@BID",BidValue());
									string ResultStr=myCommand.ExecuteNonQuery().ToString();
									if(ResultStr.Equals("1"))
									{
										MessageBox.Show("修改成功！","提示");
										// After a successful update the form returns to add mode.
										// The account box is enabled again, isEdit is cleared and
										// the fields are emptied, so the next click inserts a new
										// row.
										TxtAccount.Enabled=true;
										isEdit=false;
										TxtAccount.Text="";
										TxtUserName.Text="";
										TxtPassword.Text="";
										cboRole.Text="";
										cbState.Checked=false;
										TxtAccount.Focus();
									}
									else
										MessageBox.Show("修改失敗！","提示");
								}
								catch(OleDbException Ex)
								{
									MessageBox.Show("添加失敗！\n"+Ex.Message,"提示");
								}
								finally
								{
									myConnection.Close();
								}
							}
							else
							{
								//檢查帳號是否已經存在
								try
								{
									myConnection.Open();
									string strSQL = "select * from Users where Account=?";				
									myCommand = new OleDbCommand(strSQL, myConnection);				
									myCommand.Parameters.AddWithValue("@Account",Account);
									myReader=myCommand.ExecuteReader(); 
									if(myReader.Read())
									{
										MessageBox.Show("該賬號已經存在！","提示");
										TxtAccount.SelectAll();
										TxtAccount.Focus();
									}
									else
									{
										myConnection.Close();
										myConnection.Open();
										string SQL="insert into Users(Account,UserName,UserPassword,Role,State) values(?,?,?,?,?)";
										myCommand=new OleDbCommand(SQL,myConnection);
										myCommand.Parameters.AddWithValue("@Account",Account);
										myCommand.Parameters.AddWithValue("@UserName",UserName);
										myCommand.Parameters.AddWithValue("@UserPassword",UserPassword);
										myCommand.Parameters.AddWithValue("@Role",Role);
										myCommand.Parameters.AddWithValue("@State",State);
										string ResultStr=myCommand.ExecuteNonQuery().ToString();
										if(ResultStr.Equals("1"))
										{
											MessageBox.Show("添加成功！","提示");
											// After an insert the text fields and role are
											// cleared, but cbState keeps its value for the next
											// entry.
											TxtAccount.Text="";
											TxtUserName.Text="";
											TxtPassword.Text="";
											cboRole.Text="";
											TxtAccount.Focus();
										}
										else
											MessageBox.Show("添加失敗！","提示");
									}
								}
								catch(OleDbException Ex)
								{
									MessageBox.Show("添加失敗！\n"+Ex.Message,"提示");
								}
								finally
								{
									myConnection.Close();
								}
							}
						}
					}
				}
			}
		}

		private void AddUsers_Load(object sender, System.EventArgs e)
		{

		}

		/// <summary>
		/// Enter (13) checks at once that the account is unused and only then moves focus to the
		/// password. This check runs whether or not isEdit is set. Escape (27) closes the dialog.
		/// </summary>
		private void TxtAccount_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if(e.KeyChar==13)
			{
				if(TxtAccount.Text=="")
				{
					MessageBox.Show("請輸入賬號！","提示");
					TxtAccount.Focus();
				}
				else
				{
					//檢查帳號是否已經存在
					try
					{
						myConnection.Open();
						string strSQL = "select * from Users where Account=?";				
						myCommand = new OleDbCommand(strSQL, myConnection);				
						myCommand.Parameters.AddWithValue("@Account",TxtAccount.Text.ToString().Replace("'","‘"));
						myReader=myCommand.ExecuteReader(); 
						if(myReader.Read())
						{
							MessageBox.Show("該賬號已經存在！","提示");
							TxtAccount.SelectAll();
							TxtAccount.Focus();
						}
						else
							TxtPassword.Focus();
					}
					catch(OleDbException Ex)
					{
						MessageBox.Show("添加失敗！\n"+Ex.Message,"提示");
					}
					finally
					{
						myConnection.Close();
					}
				}
			}
			if(e.KeyChar==27)
				this.Close();
		}

		/// <summary>
		/// Enter from the full name moves focus to the OK button, the last step of the Enter chain.
		/// </summary>
		private void TxtUserName_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if(e.KeyChar==13)
			{
				if(TxtUserName.Text=="")
				{
					MessageBox.Show("請輸入用戶全名！","提示");
					TxtUserName.Focus();
				}
				else
					btnOk.Focus();
			}
			if(e.KeyChar==27)
				this.Close();
		}

		/// <summary>
		/// The Enter chain follows the on-screen order: account, password, role, full name. It does
		/// not follow TabIndex, which places the full name before the password.
		/// </summary>
		private void TxtPassword_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if(e.KeyChar==13)
			{
				if(TxtPassword.Text=="")
				{
					MessageBox.Show("請輸入密碼！","提示");
					TxtPassword.Focus();
				}
				else
					cboRole.Focus();
			}
			if(e.KeyChar==27)
				this.Close();
		}

		/// <summary>
		/// The role list is a DropDownList, so Text is blank only while no item is chosen.
		/// </summary>
		private void cboRole_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if(e.KeyChar==13)
			{
				if(cboRole.Text=="")
				{
					MessageBox.Show("請選擇系統角色！","提示");
					cboRole.Focus();
				}
				else
					TxtUserName.Focus();
			}
			if(e.KeyChar==27)
				this.Close();
		}

		/// <summary>
		/// The buttons handle only Escape; the Click events do the work.
		/// </summary>
		private void btnOk_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if(e.KeyChar==27)
				this.Close();
		}

		private void btnAdd_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if(e.KeyChar==27)
				this.Close();
		}

		private void btnClose_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if(e.KeyChar==27)
				this.Close();
		}
	}
}
