/*
 * Shows the line items of one sale. Each key released in the search box looks up Sales rows whose
 * SalesCode equals the box text, copies them into a fresh typed table bound to the read-only grid,
 * and totals quantity and amount into the labels. The Up and Down arrows in the box move the
 * grid's current row. Grid clicks and cell changes send focus back to the box so typing continues.
 * Escape clears the box, or, when it is already empty, asks before closing the form.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

namespace TalviVex
{
	/// <summary>
	/// SalesHistoryForm 的摘要说明。
	/// </summary>
	public class SalesHistoryForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox groupBox1;
		public System.Windows.Forms.TextBox txtCheckData;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.DataGridTableStyle Merchandise;
		private System.Windows.Forms.DataGridTextBoxColumn 貨物名稱;
		private System.Windows.Forms.DataGridTextBoxColumn 零售價;
		private System.Data.OleDb.OleDbDataAdapter myDA;
		private System.Windows.Forms.DataGrid DGMerchandise;
		private System.Data.DataSet dsMerchandise;
		private System.Data.DataSet dsSales;
		private System.Data.DataSet ds;
		private System.Windows.Forms.DataGridTextBoxColumn 條形碼;
		private System.Windows.Forms.DataGridTextBoxColumn 數量;
		private System.Windows.Forms.DataGridTextBoxColumn 銷售時間;
		/// <summary>
		/// Both queries share this connection; each closes it before opening and again in its
		/// finally block.
		/// </summary>
		private System.Data.OleDb.OleDbConnection myConnection=new System.Data.OleDb.OleDbConnection("Provider=Microsoft.Jet.Oledb.4.0;Jet OLEDB:Database Password=DB_PASSWORD_PLACEHOLDER;Data Source=TalviVex.DLL");
		private System.Windows.Forms.DataGridTextBoxColumn 實際售價;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label txtNum;
		private System.Windows.Forms.Label txtSum;
		private System.Windows.Forms.Label txtDate;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.DialogResult objDialogResult;
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public SalesHistoryForm()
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
				if (components != null) 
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
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.txtCheckData = new System.Windows.Forms.TextBox();
			this.txtNum = new System.Windows.Forms.Label();
			this.txtDate = new System.Windows.Forms.Label();
			this.txtSum = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.DGMerchandise = new System.Windows.Forms.DataGrid();
			this.Merchandise = new System.Windows.Forms.DataGridTableStyle();
			this.條形碼 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.貨物名稱 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.數量 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.零售價 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.實際售價 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.銷售時間 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.label1 = new System.Windows.Forms.Label();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.DGMerchandise)).BeginInit();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.txtCheckData);
			this.groupBox1.Controls.Add(this.txtNum);
			this.groupBox1.Controls.Add(this.txtDate);
			this.groupBox1.Controls.Add(this.txtSum);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.label11);
			this.groupBox1.Controls.Add(this.label10);
			this.groupBox1.Controls.Add(this.DGMerchandise);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Location = new System.Drawing.Point(8, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(608, 376);
			this.groupBox1.TabIndex = 1;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "訂單資料";
			// 
			// txtCheckData
			// 
			this.txtCheckData.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtCheckData.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(134)));
			this.txtCheckData.Location = new System.Drawing.Point(120, 22);
			this.txtCheckData.Name = "txtCheckData";
			this.txtCheckData.TabIndex = 1;
			this.txtCheckData.Text = "";
			this.txtCheckData.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtCheckData_KeyDown);
			this.txtCheckData.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtCheckData_KeyPress);
			this.txtCheckData.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtCheckData_KeyUp);
			// 
			// txtNum
			// 
			this.txtNum.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtNum.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(134)));
			this.txtNum.Location = new System.Drawing.Point(320, 50);
			this.txtNum.Name = "txtNum";
			this.txtNum.Size = new System.Drawing.Size(100, 21);
			this.txtNum.TabIndex = 10;
			this.txtNum.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtDate
			// 
			this.txtDate.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtDate.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(134)));
			this.txtDate.Location = new System.Drawing.Point(80, 50);
			this.txtDate.Name = "txtDate";
			this.txtDate.Size = new System.Drawing.Size(155, 21);
			this.txtDate.TabIndex = 15;
			this.txtDate.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtSum
			// 
			this.txtSum.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtSum.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(134)));
			this.txtSum.Location = new System.Drawing.Point(496, 50);
			this.txtSum.Name = "txtSum";
			this.txtSum.Size = new System.Drawing.Size(100, 21);
			this.txtSum.TabIndex = 13;
			this.txtSum.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(134)));
			this.label3.Location = new System.Drawing.Point(16, 54);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(66, 17);
			this.label3.TabIndex = 14;
			this.label3.Text = "銷售時間：";
			// 
			// label11
			// 
			this.label11.AutoSize = true;
			this.label11.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(134)));
			this.label11.Location = new System.Drawing.Point(432, 54);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(66, 17);
			this.label11.TabIndex = 11;
			this.label11.Text = "總營業額：";
			// 
			// label10
			// 
			this.label10.AutoSize = true;
			this.label10.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(134)));
			this.label10.Location = new System.Drawing.Point(264, 54);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(54, 17);
			this.label10.TabIndex = 9;
			this.label10.Text = "總銷量：";
			// 
			// DGMerchandise
			// 
			this.DGMerchandise.DataMember = "";
			this.DGMerchandise.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.DGMerchandise.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.DGMerchandise.Location = new System.Drawing.Point(3, 77);
			this.DGMerchandise.Name = "DGMerchandise";
			this.DGMerchandise.ReadOnly = true;
			this.DGMerchandise.Size = new System.Drawing.Size(602, 296);
			this.DGMerchandise.TabIndex = 2;
			this.DGMerchandise.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
																									   this.Merchandise});
			this.DGMerchandise.Click += new System.EventHandler(this.DGMerchandise_Click);
			this.DGMerchandise.CurrentCellChanged += new System.EventHandler(this.DGMerchandise_CurrentCellChanged);
			// 
			// Merchandise
			// 
			this.Merchandise.DataGrid = this.DGMerchandise;
			this.Merchandise.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
																										  this.條形碼,
																										  this.貨物名稱,
																										  this.數量,
																										  this.零售價,
																										  this.實際售價,
																										  this.銷售時間});
			this.Merchandise.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.Merchandise.MappingName = "Sales";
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
			this.貨物名稱.Width = 200;
			// 
			// 數量
			// 
			this.數量.Format = "";
			this.數量.FormatInfo = null;
			this.數量.HeaderText = "數量";
			this.數量.MappingName = "InNum";
			this.數量.Width = 75;
			// 
			// 零售價
			// 
			this.零售價.Format = "0.00";
			this.零售價.FormatInfo = null;
			this.零售價.HeaderText = "零售價";
			this.零售價.MappingName = "OutPrice";
			this.零售價.Width = 75;
			// 
			// 實際售價
			// 
			this.實際售價.Format = "0.00";
			this.實際售價.FormatInfo = null;
			this.實際售價.HeaderText = "實際售價";
			this.實際售價.MappingName = "AllSum";
			this.實際售價.Width = 75;
			// 
			// 銷售時間
			// 
			this.銷售時間.Format = "yyyy年MM月dd日 HH:mm:ss";
			this.銷售時間.FormatInfo = null;
			this.銷售時間.HeaderText = "銷售時間";
			this.銷售時間.MappingName = "InDate";
			this.銷售時間.Width = 99;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(134)));
			this.label1.Location = new System.Drawing.Point(16, 26);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(103, 17);
			this.label1.TabIndex = 0;
			this.label1.Text = "訂單關鍵字查詢：";
			// 
			// SalesHistoryForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(624, 390);
			this.Controls.Add(this.groupBox1);
			this.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(134)));
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(632, 424);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(632, 424);
			this.Name = "SalesHistoryForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "銷售歷史";
			this.Load += new System.EventHandler(this.SalesHistoryForm_Load);
			this.groupBox1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.DGMerchandise)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void txtCheckData_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			//上選
			if(e.KeyValue.ToString()=="38")
			{
				// Up arrow: row 0 is the top, so the index only moves when above zero; focus
				// returns to the box so the grid does not keep the keyboard.
				int Num=DGMerchandise.CurrentRowIndex;
				if(Num>0)
				{
					Num--;
					DGMerchandise.CurrentRowIndex=Num;
					this.txtCheckData.Focus();
				}
			}
				//下選
			else if(e.KeyValue.ToString()=="40")
			{
				int Num=DGMerchandise.CurrentRowIndex;
				// Down arrow: a negative index means no current row. The limit is the row count of
				// the table CheckSales built, so with 3 rows index 2 stays put because 3 < 3 is
				// false.
				if(Num>=0)
				{
					if(Num+1<ds.Tables[0].Rows.Count)
					{
						Num++;
						DGMerchandise.CurrentRowIndex=Num;
						this.txtCheckData.Focus();
					}
				}
			}

			return;
		}
		//檢查數據
		private void CheckData(string check)
		{
			try
			{
				myConnection.Close();
				// Closing first lets Open succeed even if the connection was left open.
				myConnection.Open();
				string strSql="select * from Merchandise where BarCode like ? or MerchandiseName like ?";
				this.myDA=new System.Data.OleDb.OleDbDataAdapter(strSql,myConnection);
				// OLE DB parameters are positional, so each ? gets its own value in order; both
				// wrap the text in %, so "12" becomes "%12%" and matches anywhere in the bar code
				// or the name.
				this.myDA.SelectCommand.Parameters.AddWithValue("@BarCode","%"+check+"%");
				this.myDA.SelectCommand.Parameters.AddWithValue("@MerchandiseName","%"+check+"%");
				this.dsMerchandise=new System.Data.DataSet();
				this.myDA.Fill(dsMerchandise,"Sales");

				//绑定数据集
				this.DGMerchandise.SetDataBinding(dsMerchandise,"Sales");
			}
			catch(System.Data.OleDb.OleDbException E)
			{
				System.Windows.Forms.MessageBox.Show("讀取貨物資料失敗！\n"+E.Message,"提示");
			}
			finally
			{
				myConnection.Close();
			}
		}
		/// <summary>
		/// 检查销售记录
		/// </summary>
		public int CheckSales(string SalesCode)
		{
			int Num=0;
			try
			{
				myConnection.Close();
				myConnection.Open();
				// Exact match on SalesCode, so a partly typed code finds no rows.
				string strSql="select SalesCode,BarCode,MerchandiseName,InNum,GP,InDate,OutPrice,AllSum from Sales where SalesCode=?";
				this.myDA=new System.Data.OleDb.OleDbDataAdapter(strSql,myConnection);
				// A null code is sent as an empty string.
				this.myDA.SelectCommand.Parameters.AddWithValue("@SalesCode",SalesCode ?? "");
				this.dsSales=new System.Data.DataSet();
				this.myDA.Fill(dsSales,"Sales");

				//数据表
				DataTable dtSales = new DataTable("Sales");
				// Column names match the grid columns' MappingNames and the table is named Sales,
				// so the Merchandise table style applies to it.
				dtSales.Columns.Add("BarCode",typeof(string));
				dtSales.Columns.Add("SalesCode",typeof(string));
				dtSales.Columns.Add("MerchandiseName",typeof(string));
				dtSales.Columns.Add("InNum",typeof(System.Int32));
				dtSales.Columns.Add("OutPrice",typeof(double));
				dtSales.Columns.Add("AllSum",typeof(double));
				dtSales.Columns.Add("GP",typeof(double));
				dtSales.Columns.Add("InDate",typeof(DateTime));

				//设置当前数据表结构。
				ds = new DataSet();
				// A new DataSet each call replaces the one whose row count the Down arrow checks.
				ds.Tables.Add(dtSales);

				int Num1=0;
				double Sum1=0;
				double GP=0;
				this.txtDate.Text="";

				for(int i=0;i<dsSales.Tables[0].Rows.Count;i++)
				{
					DataRow ddr = dtSales.NewRow();
					ddr["BarCode"]=dsSales.Tables[0].Rows[i]["BarCode"].ToString();
					ddr["MerchandiseName"]=dsSales.Tables[0].Rows[i]["MerchandiseName"].ToString();
					// Values are read as text and converted to each column's type when assigned.
					ddr["InNum"]=dsSales.Tables[0].Rows[i]["InNum"].ToString();
					ddr["OutPrice"]=dsSales.Tables[0].Rows[i]["OutPrice"].ToString();
					ddr["AllSum"]=dsSales.Tables[0].Rows[i]["AllSum"].ToString();
					ddr["GP"]=dsSales.Tables[0].Rows[i]["GP"].ToString();
					ddr["InDate"]=dsSales.Tables[0].Rows[i]["InDate"].ToString();
					dtSales.Rows.Add(ddr);
					// Running totals: rows with InNum 2 and 3 and AllSum 10.5 and 4 give 5 and
					// 14.5.
					Num1=Num1+int.Parse(dsSales.Tables[0].Rows[i]["InNum"].ToString());
					Sum1=Sum1+double.Parse(dsSales.Tables[0].Rows[i]["AllSum"].ToString());
					GP=GP+double.Parse(dsSales.Tables[0].Rows[i]["GP"].ToString());
					// The sale time shown is taken from the last row; with no rows it is left blank.
					this.txtDate.Text=DateTime.Parse(dsSales.Tables[0].Rows[i]["InDate"].ToString()).ToString("yyyy年MM月dd日 HH:mm:ss");
				}
				//绑定数据集
				this.DGMerchandise.SetDataBinding(ds,"Sales");
				this.txtNum.Text=Num1.ToString();
				this.txtSum.Text=Sum1.ToString();
				// The row count is returned; if the query throws an OleDbException, a message is
				// shown and 0 is returned.
				Num=dsSales.Tables[0].Rows.Count;
			}
			catch(System.Data.OleDb.OleDbException E)
			{
				System.Windows.Forms.MessageBox.Show("讀取銷售資料失敗！\n"+E.Message,"提示");
			}
			finally
			{
				myConnection.Close();
			}
			return Num;
		}

		private void txtCheckData_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// 27 is Escape: the first press clears the box, and a press on an empty box asks
			// whether to close.
			if(e.KeyChar==27)
			{
				if(this.txtCheckData.Text=="")
				{
					objDialogResult=MessageBox.Show("您确定要退出當前窗口吗？","确认",MessageBoxButtons.YesNo,MessageBoxIcon.Question);
					if(objDialogResult == DialogResult.Yes)
					{
						this.Close();
					}
				}
				else
					this.txtCheckData.Text="";
				this.txtCheckData.Focus();
			}
		}

		private void DGMerchandise_Click(object sender, System.EventArgs e)
		{
			this.txtCheckData.Focus();
		}

		private void DGMerchandise_CurrentCellChanged(object sender, System.EventArgs e)
		{
			// Grid rows are cleared of selection and only the current row is highlighted, so the
			// selection follows the arrow keys.
			if(this.DGMerchandise.VisibleRowCount>0)
				if(this.DGMerchandise.DataSource!=null)
				{
					for(int i=0;i<this.DGMerchandise.VisibleRowCount;i++)
						this.DGMerchandise.UnSelect(i);
					// When the current row can't be selected, row 0 is selected instead.
					try{this.DGMerchandise.Select(this.DGMerchandise.CurrentCell.RowNumber);}
					catch{this.DGMerchandise.Select(0);}
				}
			// Focus always goes back to the search box.
			this.txtCheckData.Focus();
		}

		private void SalesHistoryForm_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Every key release except the Up and Down arrows, which move the row, re-runs the
		/// exact-match sales query with the whole box text, so Escape also triggers a reload; an
		/// empty box finds no rows and blanks the grid.
		/// </summary>
		private void txtCheckData_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(e.KeyValue!=38 && e.KeyValue!=40)
				CheckSales(this.txtCheckData.Text.ToString());		
		}

	}
}
