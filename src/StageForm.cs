/*
 * Runs a checkout screen. Each scanned barcode is looked up in the Merchandise table and added to
 * an in-memory Salesing table that DGSales displays, and the txtSumPrice and txtSumPrice2 labels
 * hold the running total. Quantity edits, deletions and VIP discounts change rows and then fix the
 * total by subtracting a row's old subtotal and adding its new one. On payment, the sale ID goes
 * into a recent-receipts list capped at ten entries, a receipt may be printed from the in-memory
 * rows, and sendData writes Sales records, lowers stock and empties the sale. Recent receipts can
 * be opened in SalesHistoryForm or reprinted from the Sales table by swapping printDocument1's
 * PrintPage handler, and the count and page fields must be reset before every Print call.
 */
namespace TalviVex { 
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Data.OleDb;
	using System.Data;

	/// <summary>
	/// All sale state lives in this form's fields, so StageForm_Load must run before any key
	/// handler: dt and dt1 are created there, and the handlers use them without null checks.
	/// </summary>
	public class StageForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.DataGrid DGSales;

		/// <summary>
		/// One connection is shared by every database method. Each method closes and reopens it
		/// before a query and closes it in finally, so no method depends on another leaving it
		/// open.
		/// </summary>
		private System.Data.OleDb.OleDbConnection myConnection = new OleDbConnection("Provider=Microsoft.Jet.Oledb.4.0;Jet OLEDB:Database Password=YOUR_DB_PASSWORD;Data Source=TalviVex.DLL");

		/// <summary>
		/// The adapter, command and reader fields are replaced by each query. A reader is never
		/// closed directly; it goes out of use when the connection is next closed.
		/// </summary>
		private System.Data.OleDb.OleDbDataAdapter myDA;
		private System.Data.OleDb.OleDbCommand myCommand;
		private System.Data.OleDb.OleDbDataReader myReader;
		/// <summary>
		/// dt holds the lines of the current sale as table "Salesing", with BarCode as the primary
		/// key. Its name matches the MappingName of the second table style on DGSales, so that
		/// style's columns are the ones shown.
		/// </summary>
		private System.Data.DataTable dt;
		private System.Data.DataRow dr;
		private System.Data.DataSet ds = new DataSet();
		/// <summary>
		/// dt1 holds the IDs of recent sales as table "DDing" for DGDD, and DDing trims it to at
		/// most ten rows.
		/// </summary>
		private System.Data.DataTable dt1;
		private System.Data.DataRow dr1;
		private System.Data.DataSet ds1 = new DataSet();
		private System.Windows.Forms.DialogResult objDialogResult;
		/// <summary>
		/// UserID is written to the Account column of each Sales record, and a null value is stored
		/// as an empty string.
		/// </summary>
		public string UserID;
		private System.Windows.Forms.DataGridTableStyle dataGridTableStyle1;
		private System.Windows.Forms.DataGridTextBoxColumn 條形碼;
		private System.Windows.Forms.DataGridTextBoxColumn 貨物名稱;
		private System.Windows.Forms.DataGridTextBoxColumn 零售價;
		private System.Windows.Forms.DataGridTextBoxColumn 銷售數量;
		private System.Windows.Forms.DataGridTextBoxColumn 總價;
		private System.Drawing.Printing.PrintDocument printDocument1;
		private System.Windows.Forms.PrintDialog printDialog1;
		private System.Windows.Forms.PrintPreviewDialog printPreviewDialog1;
		/// <summary>
		/// isExpire is read only in StageForm_Load to pick the title suffix, so it must be set
		/// before the form is shown.
		/// </summary>
		public bool isExpire = false;
		private System.Windows.Forms.CheckBox cbPrint;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtBarCode;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox txtGivePrice;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.DataGridTableStyle dataGridTableStyle2;
		private System.Windows.Forms.DataGridTextBoxColumn 訂單號;
		private System.Windows.Forms.DataGrid DGDD;
		private System.Windows.Forms.ContextMenu CMSales;
		private System.Windows.Forms.ContextMenu CMDD;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.Panel panel4;
		private System.Windows.Forms.Panel panel5;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.TextBox txtVip;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label txtSumPrice2;
		private System.Windows.Forms.Label txtSumPrice;
		private System.Windows.Forms.Label txtReturnPrice;
		public System.Windows.Forms.Label txtUsersName;
		private System.Windows.Forms.Label txtSalesID;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.TextBox txtSearchSalesID;
		private System.Windows.Forms.DataGridTableStyle dataGridTableStyle3;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn1;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn2;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn3;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn4;
		private System.Windows.Forms.DataGridTextBoxColumn dataGridTextBoxColumn5;
		private System.Windows.Forms.CheckBox cbPrint2;
		private System.Windows.Forms.Label TxtZK;
		private System.Windows.Forms.Label label11;
		/// <summary>
		/// ZK is the price multiplier applied to retail prices: 1 means full price, and 0.8 makes a
		/// 10.00 item cost 8.00. It is set from a VIP's Role and reset to 1 after each sale and on
		/// Esc in the VIP box.
		/// </summary>
		private double ZK = 1;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// count is the index of the next row a PrintPage handler will draw. It carries over from
		/// one page to the next, so every caller sets it to 0 before Print.
		/// </summary>
		private int count = 0;
		/// <summary>
		/// page is the page number drawn in the receipt header. The handler increments it when
		/// another page follows, and callers reset it to 1.
		/// </summary>
		private int page = 1;
		private bool bf = true;
		/// <summary>
		/// strSalesCode holds the sale code for printDocument2_PrintPage. It is set only for the
		/// length of DM_Print_Click.
		/// </summary>
		private string strSalesCode = "";

		public StageForm()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Lays out the controls. DGSales gets two table styles, and the grid applies the one whose
		/// MappingName equals the bound table's name ("Salesing", index 1), which is why the code
		/// that works on the live grid indexes TableStyles[1].
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(StageForm));
			this.DGSales = new System.Windows.Forms.DataGrid();
			this.dataGridTableStyle1 = new System.Windows.Forms.DataGridTableStyle();
			this.條形碼 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.貨物名稱 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.銷售數量 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.零售價 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.總價 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTableStyle3 = new System.Windows.Forms.DataGridTableStyle();
			this.dataGridTextBoxColumn1 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn2 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn3 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn4 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dataGridTextBoxColumn5 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.cbPrint = new System.Windows.Forms.CheckBox();
			this.label6 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.DGDD = new System.Windows.Forms.DataGrid();
			this.dataGridTableStyle2 = new System.Windows.Forms.DataGridTableStyle();
			this.訂單號 = new System.Windows.Forms.DataGridTextBoxColumn();
			this.txtBarCode = new System.Windows.Forms.TextBox();
			this.txtGivePrice = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.printDocument1 = new System.Drawing.Printing.PrintDocument();
			this.printDialog1 = new System.Windows.Forms.PrintDialog();
			this.printPreviewDialog1 = new System.Windows.Forms.PrintPreviewDialog();
			this.CMSales = new System.Windows.Forms.ContextMenu();
			this.CMDD = new System.Windows.Forms.ContextMenu();
			this.panel1 = new System.Windows.Forms.Panel();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.panel5 = new System.Windows.Forms.Panel();
			this.txtSumPrice2 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.cbPrint2 = new System.Windows.Forms.CheckBox();
			this.panel3 = new System.Windows.Forms.Panel();
			this.TxtZK = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.txtSalesID = new System.Windows.Forms.Label();
			this.txtUsersName = new System.Windows.Forms.Label();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel4 = new System.Windows.Forms.Panel();
			this.label9 = new System.Windows.Forms.Label();
			this.txtSearchSalesID = new System.Windows.Forms.TextBox();
			this.txtReturnPrice = new System.Windows.Forms.Label();
			this.txtSumPrice = new System.Windows.Forms.Label();
			this.txtVip = new System.Windows.Forms.TextBox();
			this.label7 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.DGSales)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.DGDD)).BeginInit();
			this.panel1.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.panel5.SuspendLayout();
			this.panel3.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panel4.SuspendLayout();
			this.SuspendLayout();
			// 
			// DGSales
			// 
			this.DGSales.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.DGSales.AllowSorting = false;
			this.DGSales.BackgroundColor = System.Drawing.SystemColors.Control;
			this.DGSales.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.DGSales.CaptionVisible = false;
			this.DGSales.DataMember = "";
			this.DGSales.GridLineColor = System.Drawing.Color.Black;
			this.DGSales.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.DGSales.Location = new System.Drawing.Point(8, 77);
			this.DGSales.Name = "DGSales";
			this.DGSales.Size = new System.Drawing.Size(584, 307);
			this.DGSales.TabIndex = 2;
			this.DGSales.Click += new System.EventHandler(this.DGSales_Click);
			this.DGSales.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.DGSales_KeyPress);
			this.DGSales.CurrentCellChanged += new System.EventHandler(this.DGSales_CurrentCellChanged);
			this.DGSales.Leave += new System.EventHandler(this.DGSales_Leave);
			this.DGSales.MouseLeave += new System.EventHandler(this.DGSales_MouseLeave);
			// 
			// dataGridTableStyle1
			// 
			this.dataGridTableStyle1.DataGrid = this.DGSales;
			this.dataGridTableStyle1.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
																												  this.條形碼,
																												  this.貨物名稱,
																												  this.銷售數量,
																												  this.零售價,
																												  this.總價});
			this.dataGridTableStyle1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGridTableStyle1.MappingName = "Salesings";
			// 
			// 條形碼
			// 
			this.條形碼.Format = "";
			this.條形碼.FormatInfo = null;
			this.條形碼.HeaderText = "條形碼";
			this.條形碼.MappingName = "BarCode";
			this.條形碼.ReadOnly = true;
			this.條形碼.Width = 150;
			// 
			// 貨物名稱
			// 
			this.貨物名稱.Format = "";
			this.貨物名稱.FormatInfo = null;
			this.貨物名稱.HeaderText = "貨物名稱";
			this.貨物名稱.MappingName = "MerchandiseName";
			this.貨物名稱.ReadOnly = true;
			this.貨物名稱.Width = 200;
			// 
			// 銷售數量
			// 
			this.銷售數量.Format = "";
			this.銷售數量.FormatInfo = null;
			this.銷售數量.HeaderText = "銷售數量";
			this.銷售數量.MappingName = "Stock";
			this.銷售數量.NullText = "1";
			this.銷售數量.Width = 75;
			// 
			// 零售價
			// 
			this.零售價.Format = "0.00";
			this.零售價.FormatInfo = null;
			this.零售價.HeaderText = "零售價";
			this.零售價.MappingName = "OutPrice";
			this.零售價.ReadOnly = true;
			this.零售價.Width = 75;
			// 
			// 總價
			// 
			this.總價.Format = "0.00";
			this.總價.FormatInfo = null;
			this.總價.HeaderText = "總價";
			this.總價.MappingName = "AllSum";
			this.總價.ReadOnly = true;
			this.總價.Width = 75;
			// 
			// dataGridTableStyle3
			// 
			this.dataGridTableStyle3.DataGrid = this.DGSales;
			this.dataGridTableStyle3.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
																												  this.dataGridTextBoxColumn1,
																												  this.dataGridTextBoxColumn2,
																												  this.dataGridTextBoxColumn3,
																												  this.dataGridTextBoxColumn4,
																												  this.dataGridTextBoxColumn5});
			this.dataGridTableStyle3.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGridTableStyle3.MappingName = "Salesing";
			this.dataGridTableStyle3.RowHeadersVisible = false;
			// Added once both mapping names are set: Mono refuses two styles with one (empty) name.
			this.DGSales.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
																								 this.dataGridTableStyle1,
																								 this.dataGridTableStyle3});
			// 
			// dataGridTextBoxColumn1
			// 
			this.dataGridTextBoxColumn1.Format = "";
			this.dataGridTextBoxColumn1.FormatInfo = null;
			this.dataGridTextBoxColumn1.HeaderText = "貨物名稱";
			this.dataGridTextBoxColumn1.MappingName = "MerchandiseName";
			this.dataGridTextBoxColumn1.ReadOnly = true;
			this.dataGridTextBoxColumn1.Width = 75;
			// 
			// dataGridTextBoxColumn2
			// 
			this.dataGridTextBoxColumn2.Format = "";
			this.dataGridTextBoxColumn2.FormatInfo = null;
			this.dataGridTextBoxColumn2.HeaderText = "數量";
			this.dataGridTextBoxColumn2.MappingName = "Stock";
			this.dataGridTextBoxColumn2.Width = 75;
			// 
			// dataGridTextBoxColumn3
			// 
			this.dataGridTextBoxColumn3.Format = "0.00";
			this.dataGridTextBoxColumn3.FormatInfo = null;
			this.dataGridTextBoxColumn3.HeaderText = "單價";
			this.dataGridTextBoxColumn3.MappingName = "OutPrice";
			this.dataGridTextBoxColumn3.Width = 75;
			// 
			// dataGridTextBoxColumn4
			// 
			this.dataGridTextBoxColumn4.Format = "0.00";
			this.dataGridTextBoxColumn4.FormatInfo = null;
			this.dataGridTextBoxColumn4.HeaderText = "小計";
			this.dataGridTextBoxColumn4.MappingName = "AllSum";
			this.dataGridTextBoxColumn4.ReadOnly = true;
			this.dataGridTextBoxColumn4.Width = 75;
			// 
			// dataGridTextBoxColumn5
			// 
			this.dataGridTextBoxColumn5.Format = "";
			this.dataGridTextBoxColumn5.FormatInfo = null;
			this.dataGridTextBoxColumn5.HeaderText = "庫存量";
			this.dataGridTextBoxColumn5.MappingName = "Stocks";
			this.dataGridTextBoxColumn5.ReadOnly = true;
			this.dataGridTextBoxColumn5.Width = 75;
			// 
			// cbPrint
			// 
			this.cbPrint.Cursor = System.Windows.Forms.Cursors.Hand;
			this.cbPrint.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.cbPrint.ForeColor = System.Drawing.Color.Black;
			this.cbPrint.Location = new System.Drawing.Point(134, 16);
			this.cbPrint.Name = "cbPrint";
			this.cbPrint.TabIndex = 13;
			this.cbPrint.Text = "重複打印";
			this.cbPrint.Click += new System.EventHandler(this.cbPrint_Click);
			// 
			// label6
			// 
			this.label6.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label6.AutoSize = true;
			this.label6.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.label6.ForeColor = System.Drawing.Color.Black;
			this.label6.Location = new System.Drawing.Point(152, 20);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(88, 22);
			this.label6.TabIndex = 11;
			this.label6.Text = "單    號：";
			// 
			// label5
			// 
			this.label5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label5.AutoSize = true;
			this.label5.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.label5.ForeColor = System.Drawing.Color.Black;
			this.label5.Location = new System.Drawing.Point(384, 20);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(88, 22);
			this.label5.TabIndex = 9;
			this.label5.Text = "營 業 員：";
			// 
			// DGDD
			// 
			this.DGDD.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.DGDD.AllowSorting = false;
			this.DGDD.BackgroundColor = System.Drawing.SystemColors.Control;
			this.DGDD.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.DGDD.CaptionVisible = false;
			this.DGDD.DataMember = "";
			this.DGDD.GridLineColor = System.Drawing.Color.Black;
			this.DGDD.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.DGDD.Location = new System.Drawing.Point(8, 232);
			this.DGDD.Name = "DGDD";
			this.DGDD.Size = new System.Drawing.Size(204, 224);
			this.DGDD.TabIndex = 10;
			this.DGDD.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
																							 this.dataGridTableStyle2});
			this.DGDD.Click += new System.EventHandler(this.DGDD_Click);
			this.DGDD.CurrentCellChanged += new System.EventHandler(this.DGDD_CurrentCellChanged);
			// 
			// dataGridTableStyle2
			// 
			this.dataGridTableStyle2.DataGrid = this.DGDD;
			this.dataGridTableStyle2.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
																												  this.訂單號});
			this.dataGridTableStyle2.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGridTableStyle2.MappingName = "DDing";
			this.dataGridTableStyle2.ReadOnly = true;
			this.dataGridTableStyle2.RowHeadersVisible = false;
			// 
			// 訂單號
			// 
			this.訂單號.Format = "";
			this.訂單號.FormatInfo = null;
			this.訂單號.HeaderText = "訂單號";
			this.訂單號.MappingName = "SalesID";
			this.訂單號.Width = 150;
			// 
			// txtBarCode
			// 
			this.txtBarCode.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtBarCode.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.txtBarCode.Location = new System.Drawing.Point(96, 20);
			this.txtBarCode.Name = "txtBarCode";
			this.txtBarCode.Size = new System.Drawing.Size(115, 26);
			this.txtBarCode.TabIndex = 9;
			this.txtBarCode.Text = "";
			this.txtBarCode.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtBarCode_KeyDown);
			this.txtBarCode.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtBarCode_KeyPress);
			this.txtBarCode.MouseUp += new System.Windows.Forms.MouseEventHandler(this.txtBarCode_MouseUp);
			// 
			// txtGivePrice
			// 
			this.txtGivePrice.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtGivePrice.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.txtGivePrice.Location = new System.Drawing.Point(96, 102);
			this.txtGivePrice.Name = "txtGivePrice";
			this.txtGivePrice.Size = new System.Drawing.Size(115, 26);
			this.txtGivePrice.TabIndex = 10;
			this.txtGivePrice.Text = "";
			this.txtGivePrice.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtGivePrice_KeyPress);
			this.txtGivePrice.MouseUp += new System.Windows.Forms.MouseEventHandler(this.txtGivePrice_MouseUp);
			this.txtGivePrice.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtGivePrice_KeyUp);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.label1.Location = new System.Drawing.Point(8, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(88, 22);
			this.label1.TabIndex = 11;
			this.label1.Text = "條 形 碼：";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.label3.Location = new System.Drawing.Point(8, 106);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(88, 22);
			this.label3.TabIndex = 14;
			this.label3.Text = "付款金額：";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.label2.Location = new System.Drawing.Point(8, 67);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(88, 22);
			this.label2.TabIndex = 12;
			this.label2.Text = "應收金額：";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.label4.Location = new System.Drawing.Point(8, 149);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(88, 22);
			this.label4.TabIndex = 15;
			this.label4.Text = "找回金額：";
			// 
			// printDocument1
			// 
			this.printDocument1.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDocument1_PrintPage);
			// 
			// printDialog1
			// 
			this.printDialog1.Document = this.printDocument1;
			// 
			// printPreviewDialog1
			// 
			this.printPreviewDialog1.AutoScrollMargin = new System.Drawing.Size(0, 0);
			this.printPreviewDialog1.AutoScrollMinSize = new System.Drawing.Size(0, 0);
			this.printPreviewDialog1.ClientSize = new System.Drawing.Size(400, 300);
			this.printPreviewDialog1.Document = this.printDocument1;
			this.printPreviewDialog1.Enabled = true;
			this.printPreviewDialog1.Icon = ((System.Drawing.Icon)(resources.GetObject("printPreviewDialog1.Icon")));
			this.printPreviewDialog1.Location = new System.Drawing.Point(260, 17);
			this.printPreviewDialog1.MinimumSize = new System.Drawing.Size(375, 250);
			this.printPreviewDialog1.Name = "printPreviewDialog1";
			this.printPreviewDialog1.TransparencyKey = System.Drawing.Color.Empty;
			this.printPreviewDialog1.Visible = false;
			// 
			// panel1
			// 
			this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.groupBox1});
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(848, 472);
			this.panel1.TabIndex = 17;
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.DGSales,
																					this.panel5,
																					this.panel3});
			this.groupBox1.Font = new System.Drawing.Font("宋体", 12F);
			this.groupBox1.ForeColor = System.Drawing.SystemColors.ActiveCaption;
			this.groupBox1.Location = new System.Drawing.Point(16, 16);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(600, 440);
			this.groupBox1.TabIndex = 14;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "貨物列表";
			// 
			// panel5
			// 
			this.panel5.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.txtSumPrice2,
																				 this.label8,
																				 this.cbPrint2,
																				 this.cbPrint});
			this.panel5.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel5.Location = new System.Drawing.Point(3, 381);
			this.panel5.Name = "panel5";
			this.panel5.Size = new System.Drawing.Size(594, 56);
			this.panel5.TabIndex = 15;
			// 
			// txtSumPrice2
			// 
			this.txtSumPrice2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.txtSumPrice2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtSumPrice2.Font = new System.Drawing.Font("黑体", 15F, System.Drawing.FontStyle.Bold);
			this.txtSumPrice2.ForeColor = System.Drawing.Color.Black;
			this.txtSumPrice2.Location = new System.Drawing.Point(464, 16);
			this.txtSumPrice2.Name = "txtSumPrice2";
			this.txtSumPrice2.Size = new System.Drawing.Size(115, 30);
			this.txtSumPrice2.TabIndex = 16;
			this.txtSumPrice2.Text = "0";
			this.txtSumPrice2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label8
			// 
			this.label8.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label8.AutoSize = true;
			this.label8.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.label8.ForeColor = System.Drawing.Color.Black;
			this.label8.Location = new System.Drawing.Point(380, 24);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(88, 22);
			this.label8.TabIndex = 14;
			this.label8.Text = "應收金額：";
			// 
			// cbPrint2
			// 
			this.cbPrint2.Cursor = System.Windows.Forms.Cursors.Hand;
			this.cbPrint2.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.cbPrint2.ForeColor = System.Drawing.Color.Black;
			this.cbPrint2.Location = new System.Drawing.Point(16, 16);
			this.cbPrint2.Name = "cbPrint2";
			this.cbPrint2.TabIndex = 16;
			this.cbPrint2.Text = "打印小票";
			// 
			// panel3
			// 
			this.panel3.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.TxtZK,
																				 this.label11,
																				 this.txtSalesID,
																				 this.txtUsersName,
																				 this.label6,
																				 this.label5});
			this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel3.Location = new System.Drawing.Point(3, 22);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(594, 55);
			this.panel3.TabIndex = 14;
			// 
			// TxtZK
			// 
			this.TxtZK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.TxtZK.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.TxtZK.Font = new System.Drawing.Font("宋体", 12F);
			this.TxtZK.ForeColor = System.Drawing.Color.Black;
			this.TxtZK.Location = new System.Drawing.Point(64, 16);
			this.TxtZK.Name = "TxtZK";
			this.TxtZK.Size = new System.Drawing.Size(72, 26);
			this.TxtZK.TabIndex = 17;
			this.TxtZK.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.TxtZK.Visible = false;
			// 
			// label11
			// 
			this.label11.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label11.AutoSize = true;
			this.label11.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.label11.ForeColor = System.Drawing.Color.Black;
			this.label11.Location = new System.Drawing.Point(8, 20);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(55, 22);
			this.label11.TabIndex = 16;
			this.label11.Text = "折扣：";
			this.label11.Visible = false;
			// 
			// txtSalesID
			// 
			this.txtSalesID.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.txtSalesID.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtSalesID.Font = new System.Drawing.Font("宋体", 12F);
			this.txtSalesID.ForeColor = System.Drawing.Color.Black;
			this.txtSalesID.Location = new System.Drawing.Point(240, 16);
			this.txtSalesID.Name = "txtSalesID";
			this.txtSalesID.Size = new System.Drawing.Size(125, 26);
			this.txtSalesID.TabIndex = 15;
			this.txtSalesID.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtUsersName
			// 
			this.txtUsersName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.txtUsersName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtUsersName.Font = new System.Drawing.Font("宋体", 12F);
			this.txtUsersName.ForeColor = System.Drawing.Color.Black;
			this.txtUsersName.Location = new System.Drawing.Point(464, 16);
			this.txtUsersName.Name = "txtUsersName";
			this.txtUsersName.Size = new System.Drawing.Size(119, 26);
			this.txtUsersName.TabIndex = 14;
			this.txtUsersName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// panel2
			// 
			this.panel2.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.DGDD,
																				 this.panel4});
			this.panel2.Dock = System.Windows.Forms.DockStyle.Right;
			this.panel2.Location = new System.Drawing.Point(624, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(224, 472);
			this.panel2.TabIndex = 18;
			// 
			// panel4
			// 
			this.panel4.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.label9,
																				 this.txtSearchSalesID,
																				 this.txtReturnPrice,
																				 this.label3,
																				 this.label4,
																				 this.txtBarCode,
																				 this.txtGivePrice,
																				 this.label1,
																				 this.txtSumPrice,
																				 this.label2,
																				 this.txtVip,
																				 this.label7});
			this.panel4.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel4.Location = new System.Drawing.Point(0, 0);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(224, 224);
			this.panel4.TabIndex = 17;
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.label9.Location = new System.Drawing.Point(8, 188);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(88, 22);
			this.label9.TabIndex = 22;
			this.label9.Text = "最近收據：";
			// 
			// txtSearchSalesID
			// 
			this.txtSearchSalesID.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtSearchSalesID.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.txtSearchSalesID.Location = new System.Drawing.Point(96, 184);
			this.txtSearchSalesID.Name = "txtSearchSalesID";
			this.txtSearchSalesID.Size = new System.Drawing.Size(115, 26);
			this.txtSearchSalesID.TabIndex = 21;
			this.txtSearchSalesID.Text = "";
			this.txtSearchSalesID.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtSearchSalesID_KeyDown);
			this.txtSearchSalesID.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtSearchSalesID_KeyPress);
			// 
			// txtReturnPrice
			// 
			this.txtReturnPrice.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtReturnPrice.Font = new System.Drawing.Font("黑体", 15F, System.Drawing.FontStyle.Bold);
			this.txtReturnPrice.Location = new System.Drawing.Point(96, 141);
			this.txtReturnPrice.Name = "txtReturnPrice";
			this.txtReturnPrice.Size = new System.Drawing.Size(115, 30);
			this.txtReturnPrice.TabIndex = 20;
			this.txtReturnPrice.Text = "0";
			this.txtReturnPrice.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtSumPrice
			// 
			this.txtSumPrice.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtSumPrice.Font = new System.Drawing.Font("黑体", 15F, System.Drawing.FontStyle.Bold);
			this.txtSumPrice.Location = new System.Drawing.Point(96, 59);
			this.txtSumPrice.Name = "txtSumPrice";
			this.txtSumPrice.Size = new System.Drawing.Size(115, 30);
			this.txtSumPrice.TabIndex = 19;
			this.txtSumPrice.Text = "0";
			this.txtSumPrice.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtVip
			// 
			this.txtVip.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtVip.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.txtVip.Location = new System.Drawing.Point(96, 59);
			this.txtVip.Name = "txtVip";
			this.txtVip.Size = new System.Drawing.Size(115, 26);
			this.txtVip.TabIndex = 18;
			this.txtVip.Text = "";
			this.txtVip.Visible = false;
			this.txtVip.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtVip_KeyPress);
			this.txtVip.MouseUp += new System.Windows.Forms.MouseEventHandler(this.txtVip_MouseUp);
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.label7.Location = new System.Drawing.Point(16, 63);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(80, 22);
			this.label7.TabIndex = 17;
			this.label7.Text = "VIP帳號：";
			this.label7.Visible = false;
			// 
			// StageForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(848, 472);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.panel2,
																		  this.panel1});
			this.Font = new System.Drawing.Font("黑体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(648, 472);
			this.Name = "StageForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "MRetail 零售寶 v1.0  - 前臺銷售系統";
			this.TopMost = true;
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Resize += new System.EventHandler(this.StageForm_Resize);
			this.Load += new System.EventHandler(this.StageForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.DGSales)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.DGDD)).EndInit();
			this.panel1.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.panel5.ResumeLayout(false);
			this.panel3.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panel4.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Builds the two in-memory tables and binds them. Nothing is read from the database until
		/// the first barcode is entered.
		/// </summary>
		private void StageForm_Load(object sender, System.EventArgs e)
		{
			// The suffix only marks the title; nothing else in this form reads isExpire.
			if(isExpire)
				this.Text += " 試用版";
			else
				this.Text += " 正式版";
			// TxtZK shows the current multiplier, starting at 1. It is hidden by the layout.
			this.TxtZK.Text = this.ZK.ToString();
			//構造銷售明細表
			dt = new DataTable("Salesing");			
			dt.Columns.Add("BarCode",System.Type.GetType("System.String"));
			dt.Columns.Add("MerchandiseName",System.Type.GetType("System.String"));
			dt.Columns.Add("Stock",System.Type.GetType("System.Int32"));
			dt.Columns.Add("OutPrice",System.Type.GetType("System.Double"));
			// OutPriceOld keeps the undiscounted price so Viping can reprice from it every time ZK
			// changes, while OutPrice holds the discounted unit price that the totals use.
			dt.Columns.Add("OutPriceOld",System.Type.GetType("System.Double"));
			dt.Columns.Add("AllSum",System.Type.GetType("System.Double"));
			// Stocks is the inventory level read from Merchandise at scan time. It is only
			// displayed, and sendData lowers the database value rather than this one.
			dt.Columns.Add("Stocks",System.Type.GetType("System.Int32"));
			// The key allows one row per barcode. Salesing therefore raises the quantity of an
			// existing row instead of adding a second one, which would break the key.
			dt.PrimaryKey=new DataColumn[]{dt.Columns["BarCode"]};
			ds.Tables.Add(dt);
			//構造訂單號表
			dt1 = new DataTable("DDing");			
			dt1.Columns.Add("SalesID",System.Type.GetType("System.String"));
			// The key keeps each sale ID once in the recent-receipts list.
			dt1.PrimaryKey=new DataColumn[]{dt1.Columns["SalesID"]};
			ds1.Tables.Add(dt1);

			this.txtBarCode.Focus();
			// Binding the tables directly means the grids show the tables' default views. Turning
			// AllowNew off removes the blank row where a new record would be typed.
			DGSales.DataSource = dt;
			DGDD.DataSource = dt1;

			((DataTable)DGSales.DataSource).DefaultView.AllowNew=false;
			((DataTable)DGDD.DataSource).DefaultView.AllowNew=false;
		}

		/// <summary>
		/// The barcode box drives the sale from the keyboard: Enter scans or moves to payment, '*'
		/// edits a quantity, and Esc clears the box or closes the form.
		/// </summary>
		private void txtBarCode_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			//按BackSpace
			if(e.KeyChar==(char)8)
				e.Handled=false;
			//按'.'
			if(e.KeyChar=='.')
				e.Handled=false;
			//按Enter后結帳
			if(e.KeyChar==(char)13)
			{
				// An empty Enter means the cashier has finished scanning. Focus moves to the
				// payment box only if the sale has at least one line.
				if(txtBarCode.Text=="")
				{
					if(DGSales.VisibleRowCount>0 &&DGSales.DataSource!=null)
						txtGivePrice.Focus();
				}
				else
					Salesing();
			}
			//按*
			if(e.KeyChar==(char)42)
			{
				// Marking the key handled keeps '*' out of the barcode text before the quantity
				// dialog opens.
				e.Handled=true;
				editNum();
			}
			//按ESC
			if(e.KeyChar==(char)27)
			{
				if(txtBarCode.Text=="")
				{
					// Esc asks to close the form only when the box is empty and the sale has no
					// lines. Otherwise it clears the box, so a sale in progress cannot be closed
					// by accident.
					if(DGSales.VisibleRowCount==0 ||DGSales.DataSource==null)
					{
						objDialogResult = MessageBox.Show("您確定要退出當前窗口吗？","確認",MessageBoxButtons.YesNo,MessageBoxIcon.Question);
						if (objDialogResult == DialogResult.Yes)
						{
							this.Close();
						}
					}
				}
				else
					txtBarCode.Text = "";
				txtBarCode.Focus();
			}
		}

		/// <summary>
		/// Adds the scanned barcode to the sale. A barcode already in dt has its quantity raised by
		/// one; a new one is added at price times ZK. The total is then rebuilt as the sum of every
		/// row's AllSum.
		/// </summary>
		private  void Salesing()//銷售
		{
			try
			{
				string name="";
				string price="0";
				// Closing first lets Open succeed even if an earlier path left the connection
				// open, because opening an open OleDbConnection throws.
				myConnection.Close();
				myConnection.Open();
				string strsql="select * from Merchandise where BarCode=?";
				myCommand = new OleDbCommand(strsql,myConnection);
				// OLE DB binds the ? placeholders by position, so the parameter name here only
				// labels the value.
				myCommand.Parameters.Add(new OleDbParameter("@BarCode",txtBarCode.Text.ToString().Replace("'","‘")));
				myReader = myCommand.ExecuteReader();
				if(myReader.Read())
				{
					// The first item of a sale stamps a new sale ID from the clock in
					// yyyyMMddHHmmss form, for example 20240105093015. Later items keep it until
					// the sale is cleared.
					if(ds.Tables[0].Rows.Count<=0)
						txtSalesID.Text = System.DateTime.Now.ToString("yyyyMMddHHmmss");
					name = myReader["MerchandiseName"].ToString();
					price = myReader["OutPrice"].ToString();
					double OP = double.Parse(myReader["OutPrice"].ToString());
					double allsum = double.Parse(txtSumPrice.Text.ToString());
					bool selectrecord = true;
					double sp = 0;
					// This loop raises the matching row and sums AllSum over all rows into sp in
					// one pass. For example, rows of 2×5.00 and 1×3.00 where the first is scanned
					// again become 3×5.00 = 15.00, and sp = 18.00.
					for(int i=0;i<dt.Rows.Count;i++)
					{
						if(dt.Rows[i]["BarCode"].ToString()==txtBarCode.Text.ToString())
						{
							selectrecord = false;
							int num = int.Parse(dt.Rows[i]["Stock"].ToString());
							num = num+1;
							dt.Rows[i]["Stock"]=num.ToString();
							// The price is taken from the row rather than the reader, so a repeat
							// scan keeps the discounted price that was stored when the line was
							// added.
							OP = double.Parse(dt.Rows[i]["OutPrice"].ToString());
							allsum = num*OP;
							dt.Rows[i]["AllSum"]=allsum.ToString();
						}					
						sp = sp+double.Parse(dt.Rows[i]["AllSum"].ToString());			
					}
					// selectrecord is still true only when no row matched, so a new line is
					// needed.
					if(selectrecord)
					{
						//添加到銷售明細表
						dr = dt.NewRow();
						dr["BarCode"]=this.txtBarCode.Text;
						dr["MerchandiseName"]=name.ToString();
						dr["Stock"] = "1";
						// A new line's unit price is the retail price times ZK. With a price of
						// 12.50 and ZK 0.8, OutPrice and AllSum are 10.00 and sp rises by 10.00.
						allsum = double.Parse(price)*this.ZK;
						sp = sp+allsum;
						dr["OutPrice"]=allsum.ToString();
						dr["OutPriceOld"]=price.ToString();
						dr["AllSum"] = allsum.ToString();
						dr["Stocks"] = myReader["Stock"].ToString();
						// Mono's DataGrid locks its current row when the first row is added while it is bound.
						if(dt.Rows.Count==0) DGSales.DataSource = null;
						dt.Rows.Add(dr);
					}
					txtSumPrice.Text = sp.ToString();
					txtSumPrice2.Text = txtSumPrice.Text;//改變標簽上的值
					//綁定銷售明細datagrid
					DGSales.SetDataBinding(ds,"Salesing");
					this.DGSales.CurrentRowIndex = 0;
					CurrencyManager cm = (CurrencyManager)this.BindingContext[this.DGSales.DataSource, this.DGSales.DataMember];
					((DataView)cm.List).AllowNew=false;
					// The context menu and the key handlers on the cell editors are wired only
					// while the menu is empty. CM_Del_Click empties it when the sale is cleared,
					// so the wiring happens again on the next scan.
					if(CMSales.MenuItems.Count==0)
					{
						DataGridTextBoxColumn tb = null;
						for(int i=0;i<5;i++)
						{ 
							// These are the five columns of the "Salesing" style, whose edit boxes
							// get the menu and the digit filter.
							tb = (DataGridTextBoxColumn)DGSales.TableStyles[1].GridColumnStyles[i];
							tb.TextBox.ContextMenu=CMSales;
							tb.TextBox.KeyPress+=new KeyPressEventHandler(DGSales_KeyPress);
						}
						this.CMSales.MenuItems.Add("數量");
						this.CMSales.MenuItems[0].Click +=new System.EventHandler(this.CM_Num_Click);
						this.CMSales.MenuItems.Add("刪除");
						this.CMSales.MenuItems[1].Click +=new System.EventHandler(this.CM_Del_Click);
					}
					SelectRow_DGSales();
					// Clearing the change shown and the box readies the next scan. The running
					// total stays as computed above.
					this.txtReturnPrice.Text = "0";
					this.txtBarCode.Text="";
					this.txtBarCode.Focus();
				}
				else//查詢不到貨物資料
				{
					// An unknown barcode leaves the sale untouched and selects the text, so the
					// next scan replaces it.
					MessageBox.Show("不存在該貨物！","提示");
					this.txtBarCode.SelectAll();
					this.txtBarCode.Focus();
				}
			}
			catch(OleDbException err)
			{
				MessageBox.Show("讀取貨物資料失敗！\n"+err.Message,"提示");
			}
			finally
			{
				myConnection.Close();
			}
		}
		/// <summary>
		/// Reprices every line from OutPriceOld times the current ZK and rebuilds the total. For
		/// example, OutPriceOld 20.00, ZK 0.8 and quantity 3 give OutPrice 16.00 and AllSum 48.00.
		/// Any change already shown is reset to 0, since the total changed.
		/// </summary>
		private void Viping()//vip係數
		{
			double sq = 0;
			int num=0;
			double OP=0;
			double allsum = 0;
			//循環銷售datatable
			for(int i=0;i<dt.Rows.Count;i++)
			{
				num = int.Parse(dt.Rows[i]["Stock"].ToString());
				OP = double.Parse(dt.Rows[i]["OutPriceOld"].ToString())*ZK;
				dt.Rows[i]["OutPrice"] = OP.ToString();
				allsum = num*OP;	
				dt.Rows[i]["AllSum"]=allsum.ToString();
				sq = sq+allsum;
			}
			//更改銷售金額
			this.txtSumPrice.Text = sq.ToString();
			this.txtSumPrice2.Text = txtSumPrice.Text;//改變標簽上的值
			this.txtReturnPrice.Text = "0";
		}
		private void Viping_Return()
		{
		}
		/// <summary>
		/// Adds the current sale ID to the recent-receipts list and keeps only the latest ten. The
		/// first call also wires the list's menu and double-click.
		/// </summary>
		private void DDing()//添加訂單
		{
			try
			{
				//添加到訂單號明細表
				dr1 = dt1.NewRow();
				dr1["SalesID"]=this.txtSalesID.Text;
				// Mono's DataGrid locks its current row when the first row is added while it is bound.
				if(dt1.Rows.Count==0) DGDD.DataSource = null;
				dt1.Rows.Add(dr1);
				DataView dv=ds1.Tables[0].DefaultView;
				// Sale IDs are clock stamps in yyyyMMddHHmmss form, so a descending string sort
				// puts the newest sale first.
				dv.Sort="SalesID desc";
				// Rows are deleted from the front of the table, which is in insertion order. With
				// 11 rows the loop runs once with i = 11 and deletes Rows[0], the oldest sale,
				// leaving ten.
				for(int i=dv.Table.Rows.Count;i>10;i--)
				{
					dv.Table.Rows[i-11].Delete();
				}
				//綁定訂單號明細datagrid
				DGDD.DataSource=dv;
				CurrencyManager cm1 = (CurrencyManager)this.BindingContext[this.DGDD.DataSource, this.DGDD.DataMember];
				((DataView)cm1.List).AllowNew=false;
				// The menu is wired once. Later calls find it already populated and skip this
				// block.
				if(CMDD.MenuItems.Count==0)
				{
					DataGridTextBoxColumn tb = (DataGridTextBoxColumn)DGDD.TableStyles[0].GridColumnStyles[0];
					tb.TextBox.ContextMenu=CMDD;
					tb.TextBox.DoubleClick+=new System.EventHandler(this.DM_Look_Click);
					this.CMDD.MenuItems.Add("列印單據");
					this.CMDD.MenuItems[0].Click +=new System.EventHandler(this.DM_Print_Click);
				}
				this.txtBarCode.Text="";
				this.txtBarCode.Focus();
			}
			catch(OleDbException err)
			{
				MessageBox.Show("保存收據失敗！\n"+err.Message,"提示");
			}
		}
		/// <summary>
		/// The payment box accepts digits, backspace and a single '.' that is not the first
		/// character. Enter then settles the sale, and Esc clears the box and returns to the
		/// barcode box.
		/// </summary>
		private void txtGivePrice_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			((TextBox)sender).ImeMode=System.Windows.Forms.ImeMode.Disable;
			e.Handled = !((e.KeyChar >= '0' && e.KeyChar <= '9'));
			if (e.KeyChar=='.') 
				if (((TextBox)sender).Text.IndexOf('.') != -1 || ((TextBox)sender).Text =="") 
					e.Handled = true;
				else
					e.Handled = false;

			else if(e.KeyChar==(char)8)
				e.Handled=false;
			else if(((System.Windows.Forms.TextBox)sender).Text=="0")
				e.Handled=true;
			// Enter settles the sale only when there are lines to pay for. Otherwise the key does
			// nothing here.
			if(e.KeyChar==(char)13 && DGSales.VisibleRowCount>0 &&DGSales.DataSource!=null)
			{
				if(txtGivePrice.Text=="")
				{
					MessageBox.Show("請輸入付款金額！","提示");
					txtGivePrice.Focus();
				}
				else
				{
					double sumprice = double.Parse(txtSumPrice.Text.ToString());
					double giveprice = double.Parse(txtGivePrice.Text.ToString());
					// A payment below the total is refused and selected for re-entry. For example,
					// a total of 48.00 with 40 given shows the error.
					if(sumprice>giveprice)
					{
						MessageBox.Show("付款金額不能少於應收金額！","提示");
						this.txtGivePrice.SelectAll();
						txtGivePrice.Focus();
					}
					else
					{
						objDialogResult = MessageBox.Show("是否保留收據？","確認",MessageBoxButtons.YesNo,MessageBoxIcon.Question);
						if(objDialogResult == DialogResult.Yes)
						{
							// The order matters: DDing needs txtSalesID before anything clears it,
							// the change must be in txtReturnPrice before pos prints it, and pos
							// reads dt before sendData empties it.
							DDing();

							double p = giveprice-sumprice;
							this.txtReturnPrice.Text=p.ToString();
							if(this.cbPrint2.Checked)
								pos();
							sendData();
							// The VIP multiplier and box are reset after the sale, so the next
							// customer starts at full price.
							ZK=1;
							TxtZK.Text = ZK.ToString();
							txtVip.Text="";
							txtVip.ForeColor = System.Drawing.Color.Black;
							this.txtGivePrice.Text="";
							txtBarCode.Focus();
						}
						else
						{
							this.txtGivePrice.SelectAll();
							txtGivePrice.Focus();
						}
					}
				}
			}
			//按ESC
			if(e.KeyChar==(char)27)
			{
				this.txtGivePrice.Text="";
				txtBarCode.Focus();
			}
		}
		/// <summary>
		/// Writes the current sale to the database. For each line it still finds in Merchandise, it
		/// inserts a Sales record with the profit and lowers the stock. The in-memory sale is then
		/// emptied, even if some writes failed.
		/// </summary>
		private void sendData()//銷售明細數據送到服務器
		{
			if(DGSales.VisibleRowCount>0 && DGSales.DataSource!=null)
			{
				try
				{
					string BarCode,allsum,mername,sql;
					double InP,OutP,GP;
					int num;
					int a=0;
					int b=0;
					int e=0;
					// The connection is cycled before each lookup so the previous iteration's
					// reader does not block the next command.
					for(int i=0;i<dt.Rows.Count;i++)
					{
						myConnection.Close();
						myConnection.Open();
						BarCode = dt.Rows[i]["BarCode"].ToString();
						sql = "select * from Merchandise where BarCode=?";
						myCommand = new OleDbCommand(sql,myConnection);
						myCommand.Parameters.Add(new OleDbParameter("@BarCode",BarCode));
						myReader=myCommand.ExecuteReader();
						if(myReader.Read())
						{	
							InP = double.Parse(myReader["InPrice"].ToString());
							num = int.Parse(dt.Rows[i]["Stock"].ToString());
							OutP = double.Parse(dt.Rows[i]["OutPrice"].ToString());
							mername = dt.Rows[i]["MerchandiseName"].ToString();
							allsum = dt.Rows[i]["AllSum"].ToString();
							// The profit is the sale price minus the cost from
							// Merchandise.InPrice, times the quantity. For example, OutP 9.00, InP
							// 6.00 and num 3 give GP 9.00.
							GP = (OutP-InP)*num;//利潤
							myConnection.Close();
							myConnection.Open();
							
							// Numbers are passed as strings, and the provider converts them to the
							// column types. The ? order must match the column list.
							sql = "insert into Sales(SalesCode,Account,BarCode,MerchandiseName,InNum,OutPrice,AllSum,GP) values(?,?,?,?,?,?,?,?)";

							myCommand = new OleDbCommand (sql,myConnection);
							myCommand.Parameters.Add(new OleDbParameter("@SalesCode",this.txtSalesID.Text));
							myCommand.Parameters.Add(new OleDbParameter("@Account",this.UserID==null ? "" : this.UserID));
							myCommand.Parameters.Add(new OleDbParameter("@BarCode",BarCode));
							myCommand.Parameters.Add(new OleDbParameter("@MerchandiseName",mername));
							myCommand.Parameters.Add(new OleDbParameter("@InNum",num.ToString()));
							myCommand.Parameters.Add(new OleDbParameter("@OutPrice",OutP.ToString()));
							myCommand.Parameters.Add(new OleDbParameter("@AllSum",allsum));
							myCommand.Parameters.Add(new OleDbParameter("@GP",GP.ToString()));
							// a counts inserts that affected exactly one row, and b below counts
							// stock updates that did.
							e=int.Parse(myCommand.ExecuteNonQuery().ToString());
							if(e==1)
								a=a+1;
							myConnection.Close();
							myConnection.Open();
							//更新庫存
							sql = "update Merchandise set Stock=Stock-"+num+" where BarCode=?";
							myCommand = new OleDbCommand (sql,myConnection);
							myCommand.Parameters.Add(new OleDbParameter("@BarCode",BarCode));
							e=int.Parse(myCommand.ExecuteNonQuery().ToString());
							if(e==1)
								b=b+1;
						}
					}
					// Full success shows no message. A line whose barcode vanished from
					// Merchandise leaves a short and shows one of the two errors.
					if(a==dt.Rows.Count)
					{	
						if(b==dt.Rows.Count)
						{
						}
						else
							MessageBox.Show("銷售成功！\n更新庫存出錯！","提示");
					}
					else
						MessageBox.Show("銷售成功！\n添加銷售記錄出錯！","提示");
					// The rows are cleared whatever the counts were, so the next scan starts a new
					// sale.
					ds.Tables[0].Rows.Clear();
					DGSales.SetDataBinding(ds,"Salesing");
				}
				catch(OleDbException err)
				{
					MessageBox.Show("銷售失敗！\n"+err.Message,"提示");
				}
				finally
				{
					myConnection.Close();
				}
			}
		}
		/// <summary>
		/// Key codes 38 and 40 are Up and Down and move the grid's current row while focus stays in
		/// the barcode box. 46 is Delete, which removes the current line, and 112 and 113 (F1, F2)
		/// open SelectForm and SalesHistoryForm.
		/// </summary>
		private void txtBarCode_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(e.KeyValue.ToString()=="38")
			{
				int i=this.DGSales.CurrentRowIndex;
				if(i>0)
				{
					i=i-1;
					this.DGSales.CurrentRowIndex=i;
					this.txtBarCode.Focus();
				}
			}
			if(e.KeyValue.ToString()=="40")
			{
				int i=this.DGSales.CurrentRowIndex;
				// The upper bound uses the table's row count, so Down stops at the last line.
				if(i>=0 && i+1<this.ds.Tables[0].Rows.Count)
				{
					i=i+1;
					this.DGSales.CurrentRowIndex=i;
					this.txtBarCode.Focus();
				}
			}
			if(e.KeyValue.ToString()=="46")
			{
				del();
			}
			if(e.KeyValue.ToString()=="112")
			{
				SelectForm f = new SelectForm();
				f.ShowDialog();
			}
			if(e.KeyValue.ToString()=="113")
			{
				SalesHistoryForm f = new SalesHistoryForm();
				f.ShowDialog();
			}
		}
		/// <summary>
		/// Removes the current line after confirmation and takes its subtotal off the total. When
		/// the sale becomes empty, the sale ID is cleared.
		/// </summary>
		private void del()//刪除該銷售記錄
		{
			if(DGSales.VisibleRowCount>0 &&DGSales.DataSource!=null)
			{
				// Grid column indexes follow the "Salesing" style: 0 name, 1 quantity, 2 unit
				// price, 3 subtotal and 4 stock level.
				string mername = this.DGSales[this.DGSales.CurrentCell.RowNumber,0].ToString();
				objDialogResult = MessageBox.Show("貨物名稱："+mername+
					"\n您確定要刪除當前記錄嗎？","確認",MessageBoxButtons.YesNo,MessageBoxIcon.Question);
				if (objDialogResult == DialogResult.Yes)
				{	
					double allsum = double.Parse(this.DGSales[DGSales.CurrentCell.RowNumber,3].ToString());
					double oldsum = double.Parse(this.txtSumPrice.Text.ToString());
					oldsum = oldsum-allsum;
					this.txtSumPrice.Text = oldsum.ToString();
					this.txtSumPrice2.Text = txtSumPrice.Text;//改變標簽上的值
					// Delete on a row that was added but never accepted removes it from the table
					// at once, so Rows.Count drops right away.
					ds.Tables[0].Rows[DGSales.CurrentRowIndex].Delete();	
				}
				// A cleared sale ID lets Salesing stamp a fresh one on the next scan.
				if(ds.Tables[0].Rows.Count==0)
					txtSalesID.Text = "";
				txtBarCode.Focus();
			}
			else
				txtSalesID.Text = "";
		}

		/// <summary>
		/// Changes the current line's quantity through the EditNum dialog. The subtotal is taken
		/// off the total before the dialog and the new one is added after it. For example, a total
		/// of 50.00 with a line of 3×10.00 drops to 20.00, a new quantity of 5 gives a subtotal of
		/// 50.00, and the total becomes 70.00.
		/// </summary>
		private void editNum()//修改數量
		{
			if(DGSales.VisibleRowCount>0 &&DGSales.DataSource!=null)
			{
				double allsum = double.Parse(this.DGSales[DGSales.CurrentCell.RowNumber,3].ToString());
				double allsum1 = double.Parse(txtSumPrice.Text.ToString());
				allsum1 = allsum1-allsum;
				this.txtSumPrice.Text = allsum1.ToString();
				this.txtSumPrice2.Text = txtSumPrice.Text;//改變標簽上的值
				allsum = allsum1;
				EditNum editnum = new EditNum();
				editnum.txtOld.Text = this.DGSales[DGSales.CurrentCell.RowNumber,1].ToString();
				editnum.GBName.Text = this.DGSales[DGSales.CurrentCell.RowNumber,0].ToString();
				editnum.ShowDialog();
				int s = 0;
				string nu = editnum.txtNews.Text.ToString();
				// An empty new-quantity box keeps the old quantity, so cancelling leaves the total
				// as it was.
				if(nu=="")
					s = int.Parse(editnum.txtOld.Text.ToString());
				else
					s = int.Parse(editnum.txtNews.Text.ToString());
				double op = double.Parse(this.DGSales[DGSales.CurrentCell.RowNumber,2].ToString());
				allsum1 = s*op;
				this.DGSales[DGSales.CurrentCell.RowNumber,1] = s.ToString();
				this.DGSales[DGSales.CurrentCell.RowNumber,3] = allsum1.ToString();
				// Mono's DataGrid does not redraw cells set by index, as .NET's does.
				this.DGSales.Invalidate();
				allsum1 = allsum1+allsum;
				this.txtSumPrice.Text = allsum1.ToString();
				this.txtSumPrice2.Text = txtSumPrice.Text;//改變標簽上的值
				txtBarCode.Focus();
			}
		}
		/// <summary>
		/// Rebuilds the clicked line's subtotal from the quantity and unit price now in the grid
		/// and fixes the total by the difference. This picks up a quantity typed straight into a
		/// cell.
		/// </summary>
		private void DGSales_Click(object sender, System.EventArgs e)
		{
			SelectRow_DGSales();
			if(DGSales.VisibleRowCount>0 && DGSales.DataSource!=null)
			{
				double allsum = double.Parse(this.DGSales[DGSales.CurrentCell.RowNumber,3].ToString());
				double allsum1 = double.Parse(txtSumPrice.Text.ToString());
				allsum1 = allsum1-allsum;
				this.txtSumPrice.Text = allsum1.ToString();
				this.txtSumPrice2.Text = txtSumPrice.Text;//改變標簽上的值
				allsum = allsum1;
				int s = int.Parse(this.DGSales[DGSales.CurrentCell.RowNumber,1].ToString());
				double op = double.Parse(this.DGSales[DGSales.CurrentCell.RowNumber,2].ToString());
				allsum1 = s*op;
				this.DGSales[DGSales.CurrentCell.RowNumber,1] = s.ToString();
				this.DGSales[DGSales.CurrentCell.RowNumber,3] = allsum1.ToString();
				allsum1 = allsum1+allsum;
				this.txtSumPrice.Text = allsum1.ToString();
				this.txtSumPrice2.Text = txtSumPrice.Text;//改變標簽上的值
				txtBarCode.Focus();
			}
		}
		/// <summary>
		/// Highlights only the current row. The visible rows are unselected first, and if reading
		/// the current cell throws, row 0 is selected instead.
		/// </summary>
		private void SelectRow_DGSales()
		{
			if(DGSales.VisibleRowCount>0 &&DGSales.DataSource!=null)
			{
				for(int i=0;i<this.DGSales.VisibleRowCount;i++)
					this.DGSales.UnSelect(i);
				try
				{
					this.DGSales.Select(this.DGSales.CurrentCell.RowNumber);
				}
				catch
				{
					this.DGSales.Select(0);
				}
			}
		}

		private void DGSales_CurrentCellChanged(object sender, System.EventArgs e)
		{
			SelectRow_DGSales();
			txtBarCode.Focus();
		}

		/// <summary>
		/// Commits a quantity typed into the grid by removing the row's old subtotal from the total
		/// and adding back quantity times price. A quantity of 0 deletes the line.
		/// </summary>
		private void UpdateNum(object sender, System.EventArgs e)
		{			
			if(DGSales.VisibleRowCount>0 && DGSales.DataSource!=null)
			{
				int i = DGSales.CurrentCell.RowNumber;
				double allsum = double.Parse(this.DGSales[i,3].ToString());
				double allsum1 = double.Parse(txtSumPrice.Text.ToString());
				allsum1 = allsum1-allsum;
				this.txtSumPrice.Text = allsum1.ToString();
				this.txtSumPrice2.Text = txtSumPrice.Text;//改變標簽上的值
				allsum = allsum1;
				int s = int.Parse(this.DGSales[i,1].ToString());
				// For a quantity of 0, the old subtotal has already been taken off the total
				// above, so deleting the row leaves the total correct.
				if(s==0)
					ds.Tables[0].Rows[i].Delete();
				else
				{
					double op = double.Parse(this.DGSales[i,2].ToString());
					allsum1 = s*op;
					this.DGSales[i,1] = s.ToString();
					this.DGSales[i,3] = allsum1.ToString();
					// Mono's DataGrid does not redraw cells set by index, as .NET's does.
					this.DGSales.Invalidate();
					allsum1 = allsum1+allsum;
					this.txtSumPrice.Text = allsum1.ToString();
					this.txtSumPrice2.Text = txtSumPrice.Text;//改變標簽上的值
					txtBarCode.Focus();
				}
			}
		}
		/// <summary>
		/// Prints the current sale's receipt, twice when cbPrint is checked. count and page are
		/// reset before each Print, because the page handler advances them, and print errors are
		/// swallowed.
		/// </summary>
		private void pos()//打印小票
		{
			if(DGSales.VisibleRowCount>0 && DGSales.DataSource!=null)
			{
				if(cbPrint.Checked)
				{
					count = 0;
					page = 1;
					try
					{
						printDocument1.Print();
					}
					catch{}
					finally{}
					count = 0;
					page = 1;
					try
					{
						printDocument1.Print();
					}
					catch{}
					finally{}
				}
				else
				{
					count = 0;
					page = 1;
					try
					{
						printDocument1.Print();
					}
					catch{}
					finally{}
				}
			}
			else
				MessageBox.Show("該時段沒有銷售記錄，不能打印！","提示");
		}

		/// <summary>
		/// Both overloads draw a one-pixel line, in black or in the given colour.
		/// </summary>
		private void DrawLine(Point sp,Point ep,Graphics gp)
		{
			Pen pen = new Pen(Color.Black,1);
			gp.DrawLine(pen,sp,ep);
		}
		private void DrawLine(Point sp,Point ep,Graphics gp,Color cl)
		{
			Pen pen = new Pen(cl,1);
			gp.DrawLine(pen,sp,ep);
		}

		/// <summary>
		/// Draws one receipt page from dt and the total, paid and change boxes. Up to 17 lines go
		/// on a page, starting at row count, and HasMorePages is set while rows remain.
		/// </summary>
		private void printDocument1_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
		{				
			//整頁大小為760
			int left=0;
			int i=1;
			int right = 760;
			int x=0;
			int y=0;
			int y1=0;
			int y2=0;
			int y3=0;
			int y4=0;
			int y5=0;
			int y6=0;

			int rows=dt.Rows.Count;
			// Page total is the row count divided by 17, the items a page holds, rounded up. For
			// example, 5 rows give 1 page and 35 rows give 3.
			float frows=float.Parse(rows.ToString())/17;
			rows = rows/17;
			if(frows>rows)
				rows = rows+1;
			//一頁紙設置17行貨物,超出則再構造
			double sumnum = 0;
			// sumnum is the total quantity of items, printed as the number of items traded.
			foreach(DataRow dr in dt.Rows)
			{
				sumnum = sumnum + double.Parse(dr["Stock"].ToString());
			}
			Font fontnomal=new Font("宋体",9);
			Font fontnomalblack=new Font("黑体",18,FontStyle.Bold);
			Font fonttimesnomal = new Font("宋体",12);
			Font fontnomalheader=new Font("黑体",12,FontStyle.Bold);

			Graphics g=e.Graphics;
			
			//頁碼
			g.DrawString("第 "+page.ToString()+" 頁 共 "+rows.ToString()+" 頁",
				fontnomal,Brushes.Black,e.MarginBounds.Left-70-left,40,new StringFormat());
			//操作員
			e.Graphics.DrawString("營業員：  "+this.txtUsersName.Text.ToString(),
				fontnomal,Brushes.Black,e.MarginBounds.Left-70-left,70,new StringFormat());
			//總數量
			e.Graphics.DrawString("交易總數："+sumnum.ToString(),
				fontnomal,Brushes.Black,e.MarginBounds.Left+455-left,70,new StringFormat());
			//收據
			e.Graphics.DrawString("收據",fontnomalblack,Brushes.Black,e.MarginBounds.Left+580-left,60,new StringFormat());		
			//系統默認字符

			RegInfo ri=new RegInfo();
			string corpName = "";
			try
			{
				// The company name comes from the registry through RegInfo. If reading throws,
				// CreateRegValue is called and the read is tried once more, and the name stays
				// empty if that also throws.
				corpName = ri.GetRegValue("HKEY_CURRENT_USER\\Software\\Quavovan\\Quavovan.INI\\TalviVex","CorpName").ToString();
			}
			catch
			{
				ri.CreateRegValue();
				try
				{
					corpName = ri.GetRegValue("HKEY_CURRENT_USER\\Software\\Quavovan\\Quavovan.INI\\TalviVex","CorpName").ToString();
				}
				catch
				{
				}
			}
			e.Graphics.DrawString(corpName,fontnomalheader,Brushes.Black,e.MarginBounds.Left+180-left,50,new StringFormat());
				
			// i counts text lines down the page and sets each y position through i*15 plus an
			// offset.
			i++;
			string corpPhone = "";
			try
			{
				corpPhone = ri.GetRegValue("HKEY_CURRENT_USER\\Software\\Quavovan\\Quavovan.INI\\TalviVex","CorpPhone").ToString();
			}
			catch
			{
				ri.CreateRegValue();
				try
				{
					corpPhone = ri.GetRegValue("HKEY_CURRENT_USER\\Software\\Quavovan\\Quavovan.INI\\TalviVex","CorpPhone").ToString();
				}
				catch
				{
				}
			}
			e.Graphics.DrawString("電話："+corpPhone,fontnomal,Brushes.Black,
				e.MarginBounds.Left+255-left,i*15+50,new StringFormat());

			e.Graphics.DrawString("列印時間："+System.DateTime.Now.ToString(),
				fontnomal,Brushes.Black,e.MarginBounds.Left-70-left,i*20+50,new StringFormat());
			e.Graphics.DrawString("單號："+this.txtSalesID.Text.ToString(),
				fontnomal,Brushes.Black,e.MarginBounds.Left+480-left,i*20+50,new StringFormat());
				
			i++;
			// The shaded band starts at the left edge x and spans two line heights, covering the
			// column-title row.
			x=e.MarginBounds.Left-70-left;
			y=i*15+70;
			y1=(i+2)*15+70;
			this.BackGround(x,y,right-x,y1-y,e.Graphics);
			this.DrawLine(new Point(e.MarginBounds.Left-70-left,i*15+70),new Point(right,i*15+70),e.Graphics);
			i++;
			e.Graphics.DrawString("  條  形  碼",fonttimesnomal,Brushes.Black,
				e.MarginBounds.Left-72-left,i*15+65,new StringFormat());
			y5 = e.MarginBounds.Left+75-left;
			e.Graphics.DrawString("商  品  名  稱",fonttimesnomal,Brushes.Black,
				e.MarginBounds.Left+80-left,i*15+65,new StringFormat());
			y1=e.MarginBounds.Left+325-left;
			e.Graphics.DrawString("數  量",fonttimesnomal,Brushes.Black,
				e.MarginBounds.Left+330-left,i*15+65,new StringFormat());
			y2=e.MarginBounds.Left+450-left;
			e.Graphics.DrawString("單  價",fonttimesnomal,Brushes.Black,
				e.MarginBounds.Left+455-left,i*15+65,new StringFormat());
			y3=e.MarginBounds.Left+575-left;
			e.Graphics.DrawString("小  計",fonttimesnomal,Brushes.Black,
				e.MarginBounds.Left+580-left,i*15+65,new StringFormat());
			i++;
			this.DrawLine(new Point(e.MarginBounds.Left-70-left,i*15+70),new Point(right,i*15+70),e.Graphics);
			i++;
			int extray=0;
			//循環銷售datatable,構建小票
			string name=null;
			float count1=0;
			// Item lines start at i = 6 and stop before 23, which gives 17 lines per page and
			// matches the page count above.
			count1 = 23;
			double da=0;
			// The loop ends either when the page is full or when count reaches the last row. In
			// the second case name is set to null, which ends the job.
			while(i<count1 && ((name=dt.Rows[count]["BarCode"].ToString())!=null))
			{
				// extray adds 5 pixels per item, so items sit 20 pixels apart. The first item, at
				// i = 6, lands at y = 6*15+65+5 = 160.
				extray=extray+5;
				e.Graphics.DrawString("  "+dt.Rows[count]["BarCode"].ToString(),
					fontnomal,Brushes.Black,e.MarginBounds.Left-70-left,
					i*15+65+extray,new StringFormat());
				e.Graphics.DrawString(dt.Rows[count]["MerchandiseName"].ToString(),
					fontnomal,Brushes.Black,e.MarginBounds.Left+80-left,
					i*15+65+extray,new StringFormat());
				e.Graphics.DrawString(dt.Rows[count]["Stock"].ToString(),
					fontnomal,Brushes.Black,e.MarginBounds.Left+330-left,
					i*15+65+extray,new StringFormat());
				da = double.Parse(dt.Rows[count]["OutPrice"].ToString());
				e.Graphics.DrawString(da.ToString("0.00"),
					fontnomal,Brushes.Black,e.MarginBounds.Left+455-left,
					i*15+65+extray,new StringFormat());
				da = double.Parse(dt.Rows[count]["AllSum"].ToString());
				e.Graphics.DrawString(da.ToString("0.00"),
					fontnomal,Brushes.Black,e.MarginBounds.Left+580-left,
					i*15+65+extray,new StringFormat());
			
				i++;
				count++;
				if(count==ds.Tables[0].Rows.Count)
				{
					name=null;
					break;
				}
			}
			y4=i*15+70+extray;
			this.DrawLine(new Point(e.MarginBounds.Left-70-left,i*15+70+extray),new Point(right,i*15+70+extray),e.Graphics);
			i++;
			// The totals are parsed from the on-screen boxes, so they must hold numbers at print
			// time. txtGivePrice_KeyPress clears the paid amount only after pos has returned.
			da = double.Parse(this.txtSumPrice.Text);
			e.Graphics.DrawString("應付金額："+da.ToString("0.00"),
				fontnomal,Brushes.Black,e.MarginBounds.Left+530-left,
				i*15+65+extray,new StringFormat());
			i++;
			da = double.Parse(this.txtGivePrice.Text);
			e.Graphics.DrawString("付款金額："+da.ToString("0.00"),
				fontnomal,Brushes.Black,e.MarginBounds.Left+530-left,
				i*15+65+extray,new StringFormat());
			e.Graphics.DrawString("請保留此收據以便退換核對",
				fonttimesnomal,Brushes.Black,x,
				i*15+65+extray,new StringFormat());
			i++;
			da = double.Parse(this.txtReturnPrice.Text);
			e.Graphics.DrawString("找回金額："+da.ToString("0.00"),
				fontnomal,Brushes.Black,e.MarginBounds.Left+530-left,
				i*15+65+extray,new StringFormat());
			e.Graphics.DrawString("Please Keep this Receipt for Refund or Exchange",
				fontnomal,Brushes.Black,x,
				i*15+65+extray,new StringFormat());
			// name is still set only if the page filled up before the rows ran out. page then
			// advances and the same handler is called again for the next page.
			if(name!=null)
			{
				page++;
				e.HasMorePages = true;
			}
			else
				e.HasMorePages =false;
		}
		/// <summary>
		/// Reprints an earlier receipt by reading every Sales record whose SalesCode equals
		/// strSalesCode. Layout and paging are the same as printDocument1_PrintPage, but the amount
		/// owed is summed from the records and no paid or change lines are printed.
		/// </summary>
		private void printDocument2_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
		{				
			//整頁大小為760
			int left=0;
			int i=1;
			int right = 760;
			int x=0;
			int y=0;
			int y1=0;
			int y2=0;
			int y3=0;
			int y4=0;
			int y5=0;
			int y6=0;

			DataSet Se = null;
			double getcash=0;
			double sumcash=0;

			try
			{
				myConnection.Close();
				myConnection.Open();
				//查詢得到貨物資料放dataset
				string strsql="select SalesCode,BarCode,MerchandiseName,InNum,GP,InDate,OutPrice,AllSum from Sales where SalesCode=?";
				myDA = new OleDbDataAdapter(strsql,myConnection);
				myDA.SelectCommand.Parameters.Add(new OleDbParameter("@SalesCode",strSalesCode));
				Se = new DataSet();
				myDA.Fill(Se,"Sales");
				DataTable dts = new DataTable("Sales");
				dts.Columns.Add("BarCode",System.Type.GetType("System.String"));
				dts.Columns.Add("SalesCode",System.Type.GetType("System.String"));
				dts.Columns.Add("MerchandiseName",System.Type.GetType("System.String"));
				dts.Columns.Add("InNum",System.Type.GetType("System.Int32"));
				dts.Columns.Add("OutPrice",System.Type.GetType("System.Double"));
				dts.Columns.Add("AllSum",System.Type.GetType("System.Double"));
				dts.Columns.Add("GP",System.Type.GetType("System.Double"));
				dts.Columns.Add("InDate",System.Type.GetType("System.DateTime"));
				// This local ds1 is separate from the form's ds1 field that backs the
				// recent-receipts list.
				DataSet ds1 = new DataSet();
				ds1.Tables.Add(dts);
				DataRow drs;
				//從dataset中提取訂單的所有貨物,轉放到新的dataset中
				int sumnum = 0;
				// Each record is copied into dts, and the quantity, AllSum (getcash) and GP
				// (sumcash) are summed along the way.
				for(int j=0;j<Se.Tables[0].Rows.Count;j++)
				{
					drs = dts.NewRow();
					drs["BarCode"] = Se.Tables[0].Rows[j]["BarCode"].ToString();
					drs["MerchandiseName"] = Se.Tables[0].Rows[j]["MerchandiseName"].ToString();
					drs["InNum"] = Se.Tables[0].Rows[j]["InNum"].ToString();
					drs["OutPrice"] = Se.Tables[0].Rows[j]["OutPrice"].ToString();
					drs["AllSum"] = Se.Tables[0].Rows[j]["AllSum"].ToString();					
					drs["GP"] = Se.Tables[0].Rows[j]["GP"].ToString();
					drs["InDate"] = Se.Tables[0].Rows[j]["InDate"].ToString();	
					dts.Rows.Add(drs);
					sumnum = sumnum+int.Parse(Se.Tables[0].Rows[j]["InNum"].ToString());
					getcash = getcash+double.Parse(Se.Tables[0].Rows[j]["AllSum"].ToString());
					sumcash = sumcash+double.Parse(Se.Tables[0].Rows[j]["GP"].ToString());
				}
			}
			catch(OleDbException err)
			{
				MessageBox.Show("讀取銷售資料失敗！\n"+err.Message,"提示");
			}
			finally
			{
				myConnection.Close();
			}
			//一頁紙設置17行貨物,超出則再構造
			int rows=Se.Tables[0].Rows.Count;
			// The page count uses the same round-up as the live receipt: 18 records give 1.06
			// against 1, so 2 pages.
			float frows=float.Parse(rows.ToString())/17;
			rows = rows/17;
			if(frows>rows)
				rows = rows+1;
			double sumnum1 = 0;
			foreach(DataRow dr in Se.Tables[0].Rows)
			{
				sumnum1 = sumnum1 + double.Parse(dr["InNum"].ToString());
			}
			Font fontnomal=new Font("宋体",9);
			Font fontnomalblack=new Font("黑体",18,FontStyle.Bold);
			Font fonttimesnomal = new Font("宋体",12);
			Font fontnomalheader=new Font("黑体",12,FontStyle.Bold);

			Graphics g=e.Graphics;
			
			//頁碼
			g.DrawString("第 "+page.ToString()+" 頁 共 "+rows.ToString()+" 頁",
				fontnomal,Brushes.Black,e.MarginBounds.Left-70-left,40,new StringFormat());
			//交易時間
			e.Graphics.DrawString("交易時間："+Se.Tables[0].Rows[0]["InDate"].ToString(),
				this.Font,Brushes.Black,e.MarginBounds.Left+480-left,40,new StringFormat());
			//操作員
			e.Graphics.DrawString("營業員：  "+this.txtUsersName.Text.ToString(),
				fontnomal,Brushes.Black,e.MarginBounds.Left-70-left,70,new StringFormat());
			//總數量
			e.Graphics.DrawString("交易總數："+sumnum1.ToString(),
				fontnomal,Brushes.Black,e.MarginBounds.Left+455-left,70,new StringFormat());
			//收據
			e.Graphics.DrawString("收據",fontnomalblack,Brushes.Black,e.MarginBounds.Left+580-left,60,new StringFormat());		
			//系統默認字符

			RegInfo ri=new RegInfo();
			string corpName = "";
			try
			{
				corpName = ri.GetRegValue("HKEY_CURRENT_USER\\Software\\Quavovan\\Quavovan.INI\\TalviVex","CorpName").ToString();
			}
			catch
			{
				ri.CreateRegValue();
				try
				{
					corpName = ri.GetRegValue("HKEY_CURRENT_USER\\Software\\Quavovan\\Quavovan.INI\\TalviVex","CorpName").ToString();
				}
				catch
				{
				}
			}
			e.Graphics.DrawString(corpName,fontnomalheader,Brushes.Black,e.MarginBounds.Left+180-left,50,new StringFormat());
				
			i++;
			string corpPhone = "";
			try
			{
				corpPhone = ri.GetRegValue("HKEY_CURRENT_USER\\Software\\Quavovan\\Quavovan.INI\\TalviVex","CorpPhone").ToString();
			}
			catch
			{
				ri.CreateRegValue();
				try
				{
					corpPhone = ri.GetRegValue("HKEY_CURRENT_USER\\Software\\Quavovan\\Quavovan.INI\\TalviVex","CorpPhone").ToString();
				}
				catch
				{
				}
			}
			e.Graphics.DrawString("電話："+corpPhone,fontnomal,Brushes.Black,
				e.MarginBounds.Left+255-left,i*15+50,new StringFormat());

			e.Graphics.DrawString("列印時間："+System.DateTime.Now.ToString(),
				fontnomal,Brushes.Black,e.MarginBounds.Left-70-left,i*20+50,new StringFormat());
			e.Graphics.DrawString("單號："+strSalesCode.ToString(),
				fontnomal,Brushes.Black,e.MarginBounds.Left+480-left,i*20+50,new StringFormat());
				
			i++;
			x=e.MarginBounds.Left-70-left;
			y=i*15+70;
			y1=(i+2)*15+70;
			this.BackGround(x,y,right-x,y1-y,e.Graphics);
			this.DrawLine(new Point(e.MarginBounds.Left-70-left,i*15+70),new Point(right,i*15+70),e.Graphics);
			i++;
			e.Graphics.DrawString("  條  形  碼",fonttimesnomal,Brushes.Black,
				e.MarginBounds.Left-72-left,i*15+65,new StringFormat());
			y5 = e.MarginBounds.Left+75-left;
			e.Graphics.DrawString("商  品  名  稱",fonttimesnomal,Brushes.Black,
				e.MarginBounds.Left+80-left,i*15+65,new StringFormat());
			y1=e.MarginBounds.Left+325-left;
			e.Graphics.DrawString("數  量",fonttimesnomal,Brushes.Black,
				e.MarginBounds.Left+330-left,i*15+65,new StringFormat());
			y2=e.MarginBounds.Left+450-left;
			e.Graphics.DrawString("單  價",fonttimesnomal,Brushes.Black,
				e.MarginBounds.Left+455-left,i*15+65,new StringFormat());
			y3=e.MarginBounds.Left+575-left;
			e.Graphics.DrawString("小  計",fonttimesnomal,Brushes.Black,
				e.MarginBounds.Left+580-left,i*15+65,new StringFormat());
			i++;
			this.DrawLine(new Point(e.MarginBounds.Left-70-left,i*15+70),new Point(right,i*15+70),e.Graphics);
			i++;
			int extray=0;
			//循環銷售datatable,構建小票
			string name=null;
			float count1=0;
			count1 = 23;
			double da=0;
			while(i<count1 && ((name=Se.Tables[0].Rows[count]["BarCode"].ToString())!=null))
			{
				extray=extray+5;
				e.Graphics.DrawString("  "+Se.Tables[0].Rows[count]["BarCode"].ToString(),
					fontnomal,Brushes.Black,e.MarginBounds.Left-70-left,
					i*15+65+extray,new StringFormat());
				e.Graphics.DrawString(Se.Tables[0].Rows[count]["MerchandiseName"].ToString(),
					fontnomal,Brushes.Black,e.MarginBounds.Left+80-left,
					i*15+65+extray,new StringFormat());
				e.Graphics.DrawString(Se.Tables[0].Rows[count]["InNum"].ToString(),
					fontnomal,Brushes.Black,e.MarginBounds.Left+330-left,
					i*15+65+extray,new StringFormat());
				da = double.Parse(Se.Tables[0].Rows[count]["OutPrice"].ToString());
				e.Graphics.DrawString(da.ToString("0.00"),
					fontnomal,Brushes.Black,e.MarginBounds.Left+455-left,
					i*15+65+extray,new StringFormat());
				da = double.Parse(Se.Tables[0].Rows[count]["AllSum"].ToString());
				e.Graphics.DrawString(da.ToString("0.00"),
					fontnomal,Brushes.Black,e.MarginBounds.Left+580-left,
					i*15+65+extray,new StringFormat());
			
				i++;
				count++;
				if(count==Se.Tables[0].Rows.Count)
				{
					name=null;
					break;
				}
			}
			y4=i*15+70+extray;
			this.DrawLine(new Point(e.MarginBounds.Left-70-left,i*15+70+extray),new Point(right,i*15+70+extray),e.Graphics);
			i++;
			// The amount owed is the sum of the stored AllSum values, not the current sale's
			// total.
			da = double.Parse(getcash.ToString());
			e.Graphics.DrawString("應付金額："+da.ToString("0.00"),
				fontnomal,Brushes.Black,e.MarginBounds.Left+530-left,
				i*15+65+extray,new StringFormat());
			i++;
			e.Graphics.DrawString("請保留此收據以便退換核對",
				fonttimesnomal,Brushes.Black,x,
				i*15+65+extray,new StringFormat());
			i++;
			e.Graphics.DrawString("Please Keep this Receipt for Refund or Exchange",
				fontnomal,Brushes.Black,x,
				i*15+65+extray,new StringFormat());
			// As in the live receipt, a page that ends with records left sets HasMorePages and
			// advances page.
			if(name!=null)
			{
				page++;
				e.HasMorePages = true;
			}
			else
				e.HasMorePages =false;
		}
		/// <summary>
		/// Both gradient ends use the same colour, so the rectangle is filled with one flat colour.
		/// </summary>
		private void BackGround(int x,int y,int Width,int Height ,Graphics gp)
		{
			System.Drawing.Drawing2D.LinearGradientBrush brush = 
				new System.Drawing.Drawing2D.LinearGradientBrush(new Point(0,10),
				new Point(150,10),
				Color.FromArgb(255,255,128),
				Color.FromArgb(255,255,128));
			Pen pen = new Pen(brush);
			gp.FillRectangle(brush,x,y,Width,Height);
		}

		private void cbPrint_Click(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Keeps one highlighted row in the recent-receipts list and returns focus to the search
		/// box so the arrow keys keep working there.
		/// </summary>
		private void DGDD_CurrentCellChanged(object sender, System.EventArgs e)
		{
			SelectRow_DGDD();
			txtSearchSalesID.Focus();
		}
		/// <summary>
		/// Same selection rule as SelectRow_DGSales, applied to DGDD.
		/// </summary>
		private void SelectRow_DGDD()
		{
			if(DGDD.VisibleRowCount>0 && DGDD.DataSource!=null)
			{
				for(int i=0;i<this.DGDD.VisibleRowCount;i++)
					this.DGDD.UnSelect(i);
				try
				{
					this.DGDD.Select(this.DGDD.CurrentCell.RowNumber);
				}
				catch
				{
					this.DGDD.Select(0);
				}
			}
		}
		private void DGDD_Click(object sender, System.EventArgs e)
		{
			this.txtSearchSalesID.Focus();
		}

		private void CM_Num_Click(object sender, System.EventArgs e)
		{
			editNum();
		}

		/// <summary>
		/// When the delete empties the sale, both menu items are removed. This lets Salesing see an
		/// empty menu and wire it again on the next scan.
		/// </summary>
		private void CM_Del_Click(object sender, System.EventArgs e)
		{
			del();
			if(ds.Tables[0].Rows.Count==0)
			{
				CMSales.MenuItems.RemoveAt(1);
				CMSales.MenuItems.RemoveAt(0);
			}
		}

		/// <summary>
		/// Opens the selected sale in SalesHistoryForm, calling CheckSales before ShowDialog.
		/// </summary>
		private void DM_Look_Click(object sender, System.EventArgs e)
		{
			if(DGDD.VisibleRowCount>0 &&DGDD.DataSource!=null)
			{
				string SalesCode = DGDD[DGDD.CurrentCell.RowNumber,0].ToString();
				SalesHistoryForm shf = new SalesHistoryForm();
				shf.txtCheckData.Text = SalesCode;
				shf.CheckSales(SalesCode);
				shf.ShowDialog();
				txtBarCode.Focus();
			}
		}

		/// <summary>
		/// Reprints the selected sale from the database. printDocument1's handler is swapped to
		/// printDocument2_PrintPage for this one Print call.
		/// </summary>
		private void DM_Print_Click(object sender, System.EventArgs e)
		{
			if(DGDD.VisibleRowCount>0 && DGDD.DataSource!=null)
			{
				string SalesCode = DGDD[DGDD.CurrentCell.RowNumber,0].ToString();
				strSalesCode = SalesCode.ToString();
				count = 0;
				page = 1;
				try
				{
					// Removing a newly built delegate works because delegates compare equal when
					// the target and method match.
					printDocument1.PrintPage -= new System.Drawing.Printing.PrintPageEventHandler(this.printDocument1_PrintPage);
					printDocument1.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDocument2_PrintPage);
					printDocument1.Print();
				}
				catch{}
				finally
				{
					// finally restores the live-receipt handler and clears the code, even if Print
					// threw, so a later pos call prints the current sale.
					strSalesCode = "";
					printDocument1.PrintPage -= new System.Drawing.Printing.PrintPageEventHandler(this.printDocument2_PrintPage);
					printDocument1.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDocument1_PrintPage);
				}
				txtBarCode.Focus();
			}
		}

		/// <summary>
		/// Sets column widths as fractions of the grid width. With DGSales 584 wide, the first
		/// style gets 117, 172 and 88 for the last three, and the second style gets 321 and 58.
		/// DGDD at 204 gives 194.
		/// </summary>
		private void StageForm_Resize(object sender, System.EventArgs e)
		{
			double dgval = double.Parse(DGSales.Width.ToString());
			double val = dgval*0.2;
			val = System.Math.Round(val,0);
			DGSales.TableStyles[0].GridColumnStyles[0].Width=int.Parse(val.ToString());
			val = dgval*0.295;
			val = System.Math.Round(val,0);
			DGSales.TableStyles[0].GridColumnStyles[1].Width=int.Parse(val.ToString());
			val = dgval*0.15;
			val = System.Math.Round(val,0);
			DGSales.TableStyles[0].GridColumnStyles[2].Width=int.Parse(val.ToString());
			DGSales.TableStyles[0].GridColumnStyles[3].Width=int.Parse(val.ToString());
			DGSales.TableStyles[0].GridColumnStyles[4].Width=int.Parse(val.ToString());

			dgval = double.Parse(DGSales.Width.ToString());
			val = dgval*0.55;
			val = System.Math.Round(val,0);
			DGSales.TableStyles[1].GridColumnStyles[0].Width=int.Parse(val.ToString());
			val = dgval*0.1;
			val = System.Math.Round(val,0);
			DGSales.TableStyles[1].GridColumnStyles[1].Width=int.Parse(val.ToString());
			DGSales.TableStyles[1].GridColumnStyles[2].Width=int.Parse(val.ToString());
			DGSales.TableStyles[1].GridColumnStyles[3].Width=int.Parse(val.ToString());
			DGSales.TableStyles[1].GridColumnStyles[4].Width=int.Parse(val.ToString());

			dgval = double.Parse(DGDD.Width.ToString());
			val = dgval*0.95;
			val = System.Math.Round(val,0);
			DGDD.TableStyles[0].GridColumnStyles[0].Width=int.Parse(val.ToString());
		}

		/// <summary>
		/// Enter applies a VIP multiplier: an empty box resets ZK to 1 and reprices, and a known,
		/// active account takes ZK from its Role. Esc resets to 1 and returns to the barcode box.
		/// </summary>
		private void txtVip_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if(e.KeyChar==(char)13)
			{
				if(txtVip.Text=="")
				{
					if(DGSales.VisibleRowCount>0 &&DGSales.DataSource!=null)
					{
						Viping_Return();
						ZK = 1;
						TxtZK.Text = ZK.ToString();
						txtVip.ForeColor = System.Drawing.Color.Black;
						Viping();
						txtGivePrice.Focus();
					}
				}
				else
				{
					try
					{
						myConnection.Close();
						myConnection.Open();
						string strsql="select Role,State from VIP where Account=?";
						myCommand = new OleDbCommand(strsql,myConnection);
						myCommand.Parameters.Add(new OleDbParameter("@Account",txtVip.Text));
						myReader = myCommand.ExecuteReader();
						bool flag = true;
						if(myReader.Read())
						{
							// A State of "1" blocks the discount. ZK falls back to 1 and focus
							// stays in the VIP box.
							if(myReader["State"].ToString()=="1")
							{
								Viping_Return();
								ZK = 1;
								TxtZK.Text = ZK.ToString();
								txtVip.ForeColor = System.Drawing.Color.Black;
								flag = false;
								MessageBox.Show("該VIP會員已停用！");
								txtVip.SelectAll();
								txtVip.Focus();
							}
							else
							{
								Viping_Return();
								ZK = double.Parse(myReader["Role"].ToString());
								TxtZK.Text = ZK.ToString();
								txtVip.ForeColor = System.Drawing.Color.Red;
							}
						}
						else
						{
							Viping_Return();
							ZK = 1;
							TxtZK.Text = ZK.ToString();
							txtVip.ForeColor = System.Drawing.Color.Black;
							flag = false;
							MessageBox.Show("該VIP會員不存在！");
							txtVip.SelectAll();
							txtVip.Focus();
						}
						// Viping runs after every lookup outcome, so the lines always match the ZK
						// just chosen, including the fallback to 1.
						Viping();
						if(flag)
							txtGivePrice.Focus();
					}
					catch(OleDbException err)
					{
						MessageBox.Show("讀取VIP資料失敗！\n"+err.Message,"提示");
					}
					finally
					{
						myConnection.Close();
					}
				}
			}
			if(e.KeyChar==(char)27)
			{
				Viping_Return();
				ZK = 1;
				TxtZK.Text = ZK.ToString();
				txtVip.ForeColor = System.Drawing.Color.Black;
				Viping();
				this.txtVip.Text="";
				txtBarCode.Focus();
			}
		}
		/// <summary>
		/// Enter opens SalesHistoryForm for the typed sale code, and Esc clears the box and returns
		/// to the barcode box.
		/// </summary>
		private void txtSearchSalesID_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if(e.KeyChar==(char)13)
			{
				if(txtSearchSalesID.Text!="")
				{
					string SalesCode = txtSearchSalesID.Text.ToString();
					SalesHistoryForm shf = new SalesHistoryForm();
					shf.txtCheckData.Text = SalesCode;
					// A return value of 0 from CheckSales is treated as no such receipt, and the
					// form is then not shown.
					int i = shf.CheckSales(SalesCode);
					if(i==0)
					{
						MessageBox.Show("該收據不存在！");
						txtSearchSalesID.SelectAll();
						txtSearchSalesID.Focus();
					}
					else
						shf.ShowDialog();
				}
			}
			if(e.KeyChar==(char)27)
			{
				this.txtSearchSalesID.Text="";
				txtBarCode.Focus();
			}
		}
		/// <summary>
		/// Filters keys typed into grid cells to digits, backspace and '.', and records the row
		/// being edited so DGSales_Leave can return to it.
		/// </summary>
		private void DGSales_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			e.Handled = !((e.KeyChar >= '0' && e.KeyChar <= '9'));
			if(e.KeyChar==(char)8)
				e.Handled=false;
			if(e.KeyChar=='.')
				e.Handled=false;
			if(e.KeyChar==(char)13)
			{
			}
			this.cellEdited = true;
			this.editedRow = this.DGSales.CurrentRowIndex;
		}
		/// <summary>
		/// cellEdited and editedRow carry the edited row from DGSales_KeyPress to DGSales_Leave.
		/// </summary>
		bool cellEdited=false;
		int editedRow=-1;
		/// <summary>
		/// When focus leaves the grid, the current row is put back on the edited row and UpdateNum
		/// commits that row's quantity. For example, an edit on row 2 followed by Enter moving to
		/// row 3 restores row 2.
		/// </summary>
		private void DGSales_Leave(object sender, System.EventArgs e)
		{
			int i=this.DGSales.CurrentRowIndex;
			if(this.cellEdited)
			{
				// Without a recorded row, stepping back one row undoes the move that Enter makes
				// after an edit. A recorded editedRow takes precedence.
				if(i>0)
				{
					i=i-1;
					this.cellEdited=false;
				}
				if(this.editedRow!=-1)
				{
					i = this.editedRow;
					this.editedRow=-1;
				}
			}
			// An empty grid has no row to return to (Mono throws where .NET ignores it).
			if(DGSales.VisibleRowCount>0)
				this.DGSales.CurrentRowIndex=i;
			UpdateNum(sender,e);
		}

		/// <summary>
		/// Up and Down move the current row in the recent-receipts list while focus stays in the
		/// search box.
		/// </summary>
		private void txtSearchSalesID_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(e.KeyValue.ToString()=="38")
			{
				int i=this.DGDD.CurrentRowIndex;
				if(i>0)
				{
					i=i-1;
					this.DGDD.CurrentRowIndex=i;
					this.txtSearchSalesID.Focus();
				}
			}
			if(e.KeyValue.ToString()=="40")
			{
				int i=this.DGDD.CurrentRowIndex;
				if(i>=0 && i+1<this.ds1.Tables[0].Rows.Count)
				{
					i=i+1;
					this.DGDD.CurrentRowIndex=i;
					this.txtSearchSalesID.Focus();
				}
			}
		}

		/// <summary>
		/// Shows the change live as paid minus total. Text that does not parse, such as an empty
		/// box, counts as 0, so a total of 48.00 shows -48 until digits are typed, and 50 shows 2.
		/// </summary>
		private void txtGivePrice_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{			
			double sumprice = double.Parse(txtSumPrice.Text.ToString());
			double giveprice = 0;
			try
			{
				giveprice = double.Parse(txtGivePrice.Text.ToString());
			}
			catch{}
			finally{}
			double p = giveprice-sumprice;
			this.txtReturnPrice.Text=p.ToString();
		}

		/// <summary>
		/// Focus passes through the grid first, so a pending cell edit raises DGSales_Leave and is
		/// committed by UpdateNum before the box takes focus. The other two MouseUp handlers do the
		/// same.
		/// </summary>
		private void txtBarCode_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			DGSales.Focus();
			this.txtBarCode.Focus();
		}

		private void txtGivePrice_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			DGSales.Focus();
			txtGivePrice.Focus();
		}

		private void txtVip_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			DGSales.Focus();
			txtVip.Focus();
		}

		private void DGSales_MouseLeave(object sender, System.EventArgs e)
		{
		}
	}
}
