/*
 * Lets the user search the merchandise table by a keyword and browse the matches in a read-only
 * grid. Pressing Enter runs a parameterized LIKE query on barcode or name, fills a new DataSet and
 * rebinds the grid. Up and Down move the grid's current row while focus stays in the text box.
 * Grid clicks and row changes send focus back to the box so its key handlers keep receiving input.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Data;

namespace TalviVex
{
public class SelectForm : System.Windows.Forms.Form
{
	private System.Windows.Forms.GroupBox groupBox1;
	private System.Windows.Forms.Label label1;
	private System.Windows.Forms.TextBox txtCheckData;
	private System.Data.OleDb.OleDbDataAdapter myDA;
	private System.Data.OleDb.OleDbConnection myConnection = new OleDbConnection("Provider=Microsoft.Jet.Oledb.4.0;Jet OLEDB:Database Password=<DATABASE_PASSWORD>;Data Source=TalviVex.DLL");
	private System.Windows.Forms.DialogResult objDialogResult;
	private System.Windows.Forms.DataGrid DGMerchandise;
	private System.Windows.Forms.DataGridTableStyle Merchandise;
	private System.Windows.Forms.DataGridTextBoxColumn 條形碼;
	private System.Windows.Forms.DataGridTextBoxColumn 貨物名稱;
	private System.Windows.Forms.DataGridTextBoxColumn 零售價;
	private System.Windows.Forms.DataGridTextBoxColumn 庫存量;
	private System.Data.DataSet dsMerchandise;

	private System.ComponentModel.Container components = null;

	public SelectForm()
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
		System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SelectForm));
		this.groupBox1 = new System.Windows.Forms.GroupBox();
		this.txtCheckData = new System.Windows.Forms.TextBox();
		this.DGMerchandise = new System.Windows.Forms.DataGrid();
		this.Merchandise = new System.Windows.Forms.DataGridTableStyle();
		this.條形碼 = new System.Windows.Forms.DataGridTextBoxColumn();
		this.貨物名稱 = new System.Windows.Forms.DataGridTextBoxColumn();
		this.零售價 = new System.Windows.Forms.DataGridTextBoxColumn();
		this.庫存量 = new System.Windows.Forms.DataGridTextBoxColumn();
		this.label1 = new System.Windows.Forms.Label();
		this.groupBox1.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)(this.DGMerchandise)).BeginInit();
		this.SuspendLayout();
		// 
		// groupBox1
		// 
		this.groupBox1.Controls.Add(this.txtCheckData);
		this.groupBox1.Controls.Add(this.DGMerchandise);
		this.groupBox1.Controls.Add(this.label1);
		this.groupBox1.Location = new System.Drawing.Point(8, 8);
		this.groupBox1.Name = "groupBox1";
		this.groupBox1.Size = new System.Drawing.Size(608, 376);
		this.groupBox1.TabIndex = 0;
		this.groupBox1.TabStop = false;
		this.groupBox1.Text = "貨物資料";
		// 
		// txtCheckData
		// 
		this.txtCheckData.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		this.txtCheckData.Location = new System.Drawing.Point(120, 22);
		this.txtCheckData.Name = "txtCheckData";
		this.txtCheckData.TabIndex = 1;
		this.txtCheckData.Text = "";
		this.txtCheckData.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtCheckData_KeyDown);
		this.txtCheckData.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtCheckData_KeyPress);
		// 
		// DGMerchandise
		// 
		this.DGMerchandise.DataMember = "";
		this.DGMerchandise.Dock = System.Windows.Forms.DockStyle.Bottom;
		this.DGMerchandise.HeaderForeColor = System.Drawing.SystemColors.ControlText;
		this.DGMerchandise.Location = new System.Drawing.Point(3, 53);
		this.DGMerchandise.Name = "DGMerchandise";
		this.DGMerchandise.ReadOnly = true;
		this.DGMerchandise.Size = new System.Drawing.Size(602, 320);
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
		this.條形碼.Width = 125;
		// 
		// 貨物名稱
		// 
		this.貨物名稱.Format = "";
		this.貨物名稱.FormatInfo = null;
		this.貨物名稱.HeaderText = "貨物名稱";
		this.貨物名稱.MappingName = "MerchandiseName";
		this.貨物名稱.Width = 128;
		// 
		// 零售價
		// 
		this.零售價.Format = "C";
		this.零售價.FormatInfo = null;
		this.零售價.HeaderText = "零售價";
		this.零售價.MappingName = "OutPrice";
		this.零售價.Width = 118;
		// 
		// 庫存量
		// 
		this.庫存量.Format = "";
		this.庫存量.FormatInfo = null;
		this.庫存量.HeaderText = "庫存量";
		this.庫存量.MappingName = "Stock";
		this.庫存量.Width = 118;
		// 
		// label1
		// 
		this.label1.AutoSize = true; this.label1.Location = new System.Drawing.Point(8, 26);
		this.label1.Name = "label1";
		this.label1.Size = new System.Drawing.Size(103, 17);
		this.label1.TabIndex = 0;
		this.label1.Text = "貨物關鍵字查詢：";
		// 
		// SelectForm
		// 
		this.AutoScale = false;
		this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
		this.ClientSize = new System.Drawing.Size(624, 390);
		this.Controls.Add(this.groupBox1);
		this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
		this.MaximizeBox = false;
		this.MaximumSize = new System.Drawing.Size(632, 424);
		this.MinimizeBox = false;
		this.MinimumSize = new System.Drawing.Size(208, 160);
		this.Name = "SelectForm";
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		this.Text = "MRetail 零售寶 v1.0";
		this.groupBox1.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)(this.DGMerchandise)).EndInit();
		this.ResumeLayout(false);

	}
	#endregion

	/// <summary>
	/// Key values 38, 40 and 13 are Up, Down and Enter.
	/// </summary>
	private void txtCheckData_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
	{
		if (e.KeyValue.ToString()=="38")
		{
			int index=DGMerchandise.CurrentRowIndex;
			// Stops at row 0, so Up on the first row does nothing.
			if (index>0)
			{
				index--;
				DGMerchandise.CurrentRowIndex = index;
				txtCheckData.Focus();
			}
		}
		if (e.KeyValue.ToString()=="40")
		{
			int index=DGMerchandise.CurrentRowIndex;
			// The index>=0 test runs first, so the row count is read only once the grid has a
			// current row; with 3 rows, index 2 stays put because 3<3 fails.
			if (index>=0 && index+1<dsMerchandise.Tables[0].Rows.Count)
			{
				index++;
				DGMerchandise.CurrentRowIndex = index;
				txtCheckData.Focus();
			}
		}
		if (e.KeyValue.ToString()=="13")
		{
			CheckData(((TextBox)sender).Text.ToString());
		}
	}

	private void CheckData(string check)
	{
		try
		{
			// Opening an already open OleDbConnection throws, so it is closed first.
			myConnection.Close();
			myConnection.Open();
			string strSelect;
			strSelect= "select * from Merchandise where BarCode like ? or MerchandiseName like ?";
			myDA = new OleDbDataAdapter( strSelect ,myConnection);
			// OleDb binds ? placeholders by position, so the order these are added must match the
			// query; "abc" becomes "%abc%" and matches anywhere in the field.
			myDA.SelectCommand.Parameters.AddWithValue("@BarCode", "%"+check+"%");
			myDA.SelectCommand.Parameters.AddWithValue("@MerchandiseName", "%"+check+"%");
			// A fresh DataSet keeps earlier results from piling up in the table.
			dsMerchandise = new DataSet();
			myDA.Fill( dsMerchandise, "Merchandise");
			DGMerchandise.SetDataBinding( dsMerchandise, "Merchandise" );
		}
		catch(OleDbException ex)
		{
			// Only OleDbException is caught here, but the finally block still closes the
			// connection on any failure.
			MessageBox.Show("讀取貨物資料失敗！\n"+ex.Message, "提示");
		}
		finally
		{
			myConnection.Close();
		}
	}

	private void txtCheckData_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
	{
		// Character 27 is Escape: the first press clears the text, and a press on an empty box
		// asks to close the form.
		if(e.KeyChar==(char)27)
		{
			if(txtCheckData.Text=="")
			{
				objDialogResult=MessageBox.Show("您确定要退出當前窗口吗？","确认",MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				//如果是肯定选项，则退出
				if(objDialogResult==DialogResult.Yes) 
					Close();
			}
			else
			{
				txtCheckData.Text="";
			}
			txtCheckData.Focus();
		}
	}

	private void DGMerchandise_Click(object sender, System.EventArgs e)
	{
		txtCheckData.Focus();
	}

	private void DGMerchandise_CurrentCellChanged(object sender, System.EventArgs e)
	{
		txtCheckData.Focus();
	}
}
}
