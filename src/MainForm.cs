/*
 * Back-office window for goods, purchases, user accounts and registration. On load it adds the
 * edition to the title from isExpire and fills the users grid. The goods grid stays empty until
 * Enter in the keyword box runs CheckData. Purchase, delete and edit act on the current grid row
 * found by CurrentRow. Each modal dialog they open is followed by a fresh query, so the grid shows
 * what the dialog saved. Database work here shares one connection field that each method opens and
 * closes itself.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Data.OleDb;

namespace TalviVex
{
	/// <summary>
	/// 後臺管理：貨物資料、采購、用戶資料和註冊。
	/// </summary>
	public class MainForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtCheckData;
		private System.Windows.Forms.Button btnPurchase;
		private System.Windows.Forms.Button btnAdd;
		private System.Windows.Forms.Button btnDel;
		private System.Windows.Forms.DataGrid DGMerchandise;
		private System.Windows.Forms.DataGridTableStyle Merchandise;
		private System.Windows.Forms.DataGridTextBoxColumn 條形碼;
		private System.Windows.Forms.DataGridTextBoxColumn 貨物名稱;
		private System.Windows.Forms.DataGridTextBoxColumn 零售價;
		private System.Windows.Forms.DataGridTextBoxColumn 庫存量;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Button btnAddUser;
		private System.Windows.Forms.Button btnEditUser;
		private System.Windows.Forms.DataGrid DGUsers;
		private System.Windows.Forms.DataGridTableStyle Users;
		private System.Windows.Forms.DataGridTextBoxColumn 帳號;
		private System.Windows.Forms.DataGridTextBoxColumn 用戶全名;
		private System.Windows.Forms.DataGridTextBoxColumn 系統角色;
		private System.Windows.Forms.DataGridTextBoxColumn 狀態;
		private System.Windows.Forms.Button btnReg;
		/// <summary>
		/// Used by LoadUsers and btnAdd_Click, which both close it in a finally block; searching
		/// and deleting go through DBMerchandise instead.
		/// </summary>
		private OleDbConnection myConnection = new OleDbConnection("Provider=Microsoft.Jet.Oledb.4.0;Jet OLEDB:Database Password=DB_PASSWORD_PLACEHOLDER;Data Source=TalviVex.DLL");
		private OleDbDataAdapter myDA;
		private OleDbCommand myCommand;
		private OleDbDataReader myReader;
		private DataSet dsMerchandise;
		private DataSet dsUsers;
		/// <summary>
		/// Read only in MainForm_Load, so it must be set before the form is shown; btnReg_Click
		/// clears it once a key is accepted.
		/// </summary>
		public bool isExpire = false;
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public MainForm()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainForm));
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.label1 = new System.Windows.Forms.Label();
			this.txtCheckData = new System.Windows.Forms.TextBox();
			this.btnPurchase = new System.Windows.Forms.Button();
			this.btnAdd = new System.Windows.Forms.Button();
			this.btnDel = new System.Windows.Forms.Button();
			this.DGMerchandise = new System.Windows.Forms.DataGrid();
			this.Merchandise = new System.Windows.Forms.DataGridTableStyle();
			this.條形碼 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.貨物名稱 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.零售價 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.庫存量 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.btnAddUser = new System.Windows.Forms.Button();
			this.btnEditUser = new System.Windows.Forms.Button();
			this.DGUsers = new System.Windows.Forms.DataGrid();
			this.Users = new System.Windows.Forms.DataGridTableStyle();
			this.帳號 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.用戶全名 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.系統角色 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.狀態 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.btnReg = new System.Windows.Forms.Button();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.DGMerchandise)).BeginInit();
			this.groupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.DGUsers)).BeginInit();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Controls.Add(this.txtCheckData);
			this.groupBox1.Controls.Add(this.btnPurchase);
			this.groupBox1.Controls.Add(this.btnAdd);
			this.groupBox1.Controls.Add(this.btnDel);
			this.groupBox1.Controls.Add(this.DGMerchandise);
			this.groupBox1.Location = new System.Drawing.Point(8, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(480, 392);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "貨物資料";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(8, 26);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(66, 17);
			this.label1.TabIndex = 0;
			this.label1.Text = "關 鍵 字：";
			// 
			// txtCheckData
			// 
			this.txtCheckData.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtCheckData.Location = new System.Drawing.Point(80, 22);
			this.txtCheckData.Name = "txtCheckData";
			this.txtCheckData.Size = new System.Drawing.Size(150, 21);
			this.txtCheckData.TabIndex = 1;
			this.txtCheckData.Text = "";
			this.txtCheckData.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtCheckData_KeyPress);
			// 
			// btnPurchase
			// 
			this.btnPurchase.Location = new System.Drawing.Point(248, 20);
			this.btnPurchase.Name = "btnPurchase";
			this.btnPurchase.Size = new System.Drawing.Size(56, 23);
			this.btnPurchase.TabIndex = 2;
			this.btnPurchase.Text = "采購";
			this.btnPurchase.Click += new System.EventHandler(this.btnPurchase_Click);
			// 
			// btnAdd
			// 
			this.btnAdd.Location = new System.Drawing.Point(312, 20);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(56, 23);
			this.btnAdd.TabIndex = 3;
			this.btnAdd.Text = "新增";
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// btnDel
			// 
			this.btnDel.Location = new System.Drawing.Point(376, 20);
			this.btnDel.Name = "btnDel";
			this.btnDel.Size = new System.Drawing.Size(56, 23);
			this.btnDel.TabIndex = 4;
			this.btnDel.Text = "刪除";
			this.btnDel.Click += new System.EventHandler(this.btnDel_Click);
			// 
			// DGMerchandise
			// 
			this.DGMerchandise.DataMember = "";
			this.DGMerchandise.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.DGMerchandise.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.DGMerchandise.Location = new System.Drawing.Point(3, 53);
			this.DGMerchandise.Name = "DGMerchandise";
			this.DGMerchandise.ReadOnly = true;
			this.DGMerchandise.Size = new System.Drawing.Size(474, 336);
			this.DGMerchandise.TabIndex = 5;
			this.DGMerchandise.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
																									   this.Merchandise});
			// 
			// Merchandise
			// 
			this.Merchandise.DataGrid = this.DGMerchandise;
			this.Merchandise.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
																										   this.條形碼,
																										   this.貨物名稱,
																										   this.零售價,
																										   this.庫存量});
			this.Merchandise.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.Merchandise.MappingName = "Merchandise";
			this.Merchandise.ReadOnly = true;
			// 
			// 條形碼
			// 
			this.條形碼.Format = "";
			this.條形碼.FormatInfo = null;
			this.條形碼.HeaderText = "條形碼";
			this.條形碼.MappingName = "BarCode";
			this.條形碼.Width = 120;
			// 
			// 貨物名稱
			// 
			this.貨物名稱.Format = "";
			this.貨物名稱.FormatInfo = null;
			this.貨物名稱.HeaderText = "貨物名稱";
			this.貨物名稱.MappingName = "MerchandiseName";
			this.貨物名稱.Width = 150;
			// 
			// 零售價
			// 
			this.零售價.Format = "0.00";
			this.零售價.FormatInfo = null;
			this.零售價.HeaderText = "零售價";
			this.零售價.MappingName = "OutPrice";
			this.零售價.Width = 80;
			// 
			// 庫存量
			// 
			this.庫存量.Format = "";
			this.庫存量.FormatInfo = null;
			this.庫存量.HeaderText = "庫存量";
			this.庫存量.MappingName = "Stock";
			this.庫存量.Width = 80;
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.btnAddUser);
			this.groupBox2.Controls.Add(this.btnEditUser);
			this.groupBox2.Controls.Add(this.DGUsers);
			this.groupBox2.Location = new System.Drawing.Point(496, 8);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(376, 392);
			this.groupBox2.TabIndex = 1;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "用戶資料";
			// 
			// btnAddUser
			// 
			this.btnAddUser.Location = new System.Drawing.Point(8, 20);
			this.btnAddUser.Name = "btnAddUser";
			this.btnAddUser.Size = new System.Drawing.Size(72, 23);
			this.btnAddUser.TabIndex = 0;
			this.btnAddUser.Text = "新增用戶";
			this.btnAddUser.Click += new System.EventHandler(this.btnAddUser_Click);
			// 
			// btnEditUser
			// 
			this.btnEditUser.Location = new System.Drawing.Point(88, 20);
			this.btnEditUser.Name = "btnEditUser";
			this.btnEditUser.Size = new System.Drawing.Size(72, 23);
			this.btnEditUser.TabIndex = 1;
			this.btnEditUser.Text = "修改用戶";
			this.btnEditUser.Click += new System.EventHandler(this.btnEditUser_Click);
			// 
			// DGUsers
			// 
			this.DGUsers.DataMember = "";
			this.DGUsers.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.DGUsers.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.DGUsers.Location = new System.Drawing.Point(3, 53);
			this.DGUsers.Name = "DGUsers";
			this.DGUsers.ReadOnly = true;
			this.DGUsers.Size = new System.Drawing.Size(370, 336);
			this.DGUsers.TabIndex = 2;
			this.DGUsers.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
																								 this.Users});
			// 
			// Users
			// 
			this.Users.DataGrid = this.DGUsers;
			this.Users.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
																									 this.帳號,
																									 this.用戶全名,
																									 this.系統角色,
																									 this.狀態});
			this.Users.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.Users.MappingName = "Users";
			this.Users.ReadOnly = true;
			// 
			// 帳號
			// 
			this.帳號.Format = "";
			this.帳號.FormatInfo = null;
			this.帳號.HeaderText = "帳號";
			this.帳號.MappingName = "Account";
			this.帳號.Width = 80;
			// 
			// 用戶全名
			// 
			this.用戶全名.Format = "";
			this.用戶全名.FormatInfo = null;
			this.用戶全名.HeaderText = "用戶全名";
			this.用戶全名.MappingName = "UserName";
			this.用戶全名.Width = 100;
			// 
			// 系統角色
			// 
			this.系統角色.Format = "";
			this.系統角色.FormatInfo = null;
			this.系統角色.HeaderText = "系統角色";
			this.系統角色.MappingName = "Role";
			this.系統角色.Width = 80;
			// 
			// 狀態
			// 
			this.狀態.Format = "";
			this.狀態.FormatInfo = null;
			this.狀態.HeaderText = "停用";
			this.狀態.MappingName = "State";
			this.狀態.Width = 50;
			// 
			// btnReg
			// 
			this.btnReg.Location = new System.Drawing.Point(8, 408);
			this.btnReg.Name = "btnReg";
			this.btnReg.Size = new System.Drawing.Size(56, 23);
			this.btnReg.TabIndex = 2;
			this.btnReg.Text = "註冊";
			this.btnReg.Click += new System.EventHandler(this.btnReg_Click);
			// 
			// MainForm
			// 
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(880, 440);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.btnReg);
			this.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "MainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "MRetail 零售寶 v1.0 後臺管理系統";
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.groupBox1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.DGMerchandise)).EndInit();
			this.groupBox2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.DGUsers)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void MainForm_Load(object sender, System.EventArgs e)
		{
			if(isExpire)
				this.Text += " 試用版";
			else
				this.Text += " 正式版";
			LoadUsers();
		}

		//檢查貨物資料，關鍵字為空則列出全部
		private void CheckData()
		{
			// An empty keyword lists every item. When no table comes back, the grid keeps its old
			// binding, even though dsMerchandise itself has already been replaced.
			dsMerchandise = new DBMerchandise().CheckData(txtCheckData.Text);
			if(dsMerchandise != null && dsMerchandise.Tables.Count > 0)
				DGMerchandise.SetDataBinding(dsMerchandise, "Merchandise");
		}

		private void LoadUsers()
		{
			try
			{
				// Closing first means Open always starts from a closed connection, even if an
				// earlier step left it open; Open on an open connection throws.
				myConnection.Close();
				myConnection.Open();
				myDA = new OleDbDataAdapter("select * from Users", myConnection);
				dsUsers = new DataSet();
				// The table name must match the Users table style's MappingName, or its four
				// columns are not applied.
				myDA.Fill(dsUsers, "Users");
				DGUsers.SetDataBinding(dsUsers, "Users");
			}
			catch(OleDbException ex)
			{
				MessageBox.Show("讀取用戶資料失敗！\n" + ex.Message, "提示");
			}
			finally
			{
				myConnection.Close();
			}
		}

		//當前行，沒有資料時為null
		private DataRowView CurrentRow(DataGrid grid)
		{
			if(grid.DataSource == null)
				return null;
			// The CurrencyManager tracks the selected row. Current throws on an empty list, hence
			// the Count check.
			CurrencyManager cm = (CurrencyManager)this.BindingContext[grid.DataSource, grid.DataMember];
			if(cm.Count == 0)
				return null;
			return (DataRowView)cm.Current;
		}

		private void txtCheckData_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// 13 is Enter. Handled keeps the key out of the box, so only the search runs.
			if(e.KeyChar == 13)
			{
				e.Handled = true;
				CheckData();
			}
		}

		//采購當前貨物，AddPurchase 也修改名稱和售價
		private void OpenPurchase(DataRowView row)
		{
			AddPurchase ap = new AddPurchase();
			ap.Merchandise_BID = row["BID"].ToString();
			ap.Merchandise_BarCode = row["BarCode"].ToString();
			ap.lblBarCode.Text = row["BarCode"].ToString();
			ap.txtName.Text = row["MerchandiseName"].ToString();
			ap.txtOutPrice.Text = row["OutPrice"].ToString();
			// Cost is shown with two decimals: 0 becomes "0.00".
			ap.lblInPrice.Text = double.Parse(row["InPrice"].ToString()).ToString("0.00");
			ap.ShowDialog();
			// Query again so the grid shows the stock and prices the dialog saved.
			CheckData();
		}

		private void btnPurchase_Click(object sender, System.EventArgs e)
		{
			DataRowView row = CurrentRow(DGMerchandise);
			if(row != null)
				OpenPurchase(row);
		}

		//新增貨物：以關鍵字框中的條形碼建立貨物，再在采購窗口填寫名稱和售價
		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			string BarCode = txtCheckData.Text;
			// The keyword box doubles as the barcode input, so an empty box is refused before any
			// database call.
			if(BarCode == "")
			{
				MessageBox.Show("條形碼不能為空！", "提示");
				txtCheckData.Focus();
				return;
			}
			try
			{
				myConnection.Open();
				myCommand = new OleDbCommand("select * from Merchandise where BarCode=?", myConnection);
				myCommand.Parameters.AddWithValue("@BarCode", BarCode);
				myReader = myCommand.ExecuteReader();
				// A returned row means the barcode is taken. The return still runs finally, which
				// closes the connection and the reader with it.
				if(myReader.Read())
				{
					MessageBox.Show("該貨物已經存在！", "提示");
					txtCheckData.SelectAll();
					txtCheckData.Focus();
					return;
				}
				// The lookup's reader must be released before another command can run on this
				// connection.
				myConnection.Close();
				myConnection.Open();
				// The item starts blank, with an empty name and zero cost, price and stock, to be
				// filled in through the purchase dialog.
				myCommand = new OleDbCommand("insert into Merchandise(BarCode,MerchandiseName,InPrice,OutPrice,Stock) values(?,?,?,?,?)", myConnection);
				myCommand.Parameters.AddWithValue("@BarCode", BarCode);
				myCommand.Parameters.AddWithValue("@MerchandiseName", "");
				myCommand.Parameters.AddWithValue("@InPrice", 0);
				myCommand.Parameters.AddWithValue("@OutPrice", 0);
				myCommand.Parameters.AddWithValue("@Stock", 0);
				myCommand.ExecuteNonQuery();
			}
			catch(OleDbException ex)
			{
				MessageBox.Show("添加失敗！\n" + ex.Message, "提示");
				return;
			}
			finally
			{
				myConnection.Close();
			}
			// CheckData searches with the new barcode as its keyword. The loop then picks the
			// exact match and opens its purchase dialog.
			CheckData();
			foreach(DataRowView row in dsMerchandise.Tables[0].DefaultView)
			{
				if(row["BarCode"].ToString() == BarCode)
				{
					OpenPurchase(row);
					break;
				}
			}
		}

		private void btnDel_Click(object sender, System.EventArgs e)
		{
			DataRowView row = CurrentRow(DGMerchandise);
			if(row == null)
				return;
			DialogResult objDialogResult = MessageBox.Show("貨物名稱：" + row["MerchandiseName"].ToString() + "\n您確定要刪除當前記錄嗎？", "確認", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
			if(objDialogResult == DialogResult.Yes)
			{
				new DBMerchandise().DelData(row["BarCode"].ToString());
				CheckData();
			}
		}

		private void btnAddUser_Click(object sender, System.EventArgs e)
		{
			AddUsers au = new AddUsers();
			au.ShowDialog();
			LoadUsers();
		}

		private void btnEditUser_Click(object sender, System.EventArgs e)
		{
			DataRowView row = CurrentRow(DGUsers);
			if(row == null)
				return;
			AddUsers au = new AddUsers();
			au.isEdit = true;
			au.Users_BID = row["BID"].ToString();
			au.TxtAccount.Text = row["Account"].ToString();
			au.TxtAccount.Enabled = false;
			au.TxtUserName.Text = row["UserName"].ToString();
			au.TxtPassword.Text = row["UserPassword"].ToString();
			au.cboRole.Text = row["Role"].ToString();
			// "1" ticks the box; the column header reads 停用, so a ticked box marks a disabled
			// user.
			au.cbState.Checked = row["State"].ToString() == "1";
			au.ShowDialog();
			LoadUsers();
		}

		private void btnReg_Click(object sender, System.EventArgs e)
		{
			GetKey gk = new GetKey();
			gk.ShowDialog();
			if(gk.CheckKey)
			{
				isExpire = false;
				// The trial suffix is swapped in place rather than appended a second time.
				this.Text = this.Text.Replace(" 試用版", " 正式版");
			}
		}
	}
}
