/*
 * Records a purchase of one merchandise item in a Jet database through OLE DB, and edits that
 * item's record. The user enters a price and a quantity and presses Enter. The code then inserts a
 * Purchase row and recomputes the weighted average cost from all Purchase rows for the bar code.
 * It adds the quantity to the Merchandise stock, stores the average as the item's cost and reloads
 * the grid. The OK button writes the shown bar code, name, average cost and sale price back to the
 * Merchandise row chosen by BID. All database steps share one connection, opened and closed around
 * each operation, and Escape closes the form from every control with a key handler.
 */
namespace TalviVex
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.ComponentModel;
	using System.Security.Cryptography;
	using System.Management;
	using System.Data;
	using System.Data.OleDb;
	using System.Text.RegularExpressions;
	using System.Resources;

/// <summary>
/// Nothing in this class assigns Merchandise_BarCode, Merchandise_BID, lblBarCode or txtName. They
/// are public, so they must hold values before the form loads, because AllLook runs on Load and
/// filters by the bar code.
/// </summary>
public class AddPurchase : Form
{
	private Label label1;
	private Label label2;
	private DataGridTableStyle dataGridTableStyle1;
	private DataGridTextBoxColumn 進貨價;
	private DataGridTextBoxColumn 進貨數量;
	private DataGridTextBoxColumn 進貨日期;
	public GroupBox gbDataName;
	private TextBox txtInprice;
	private TextBox txtQuantity;
	/// <summary>
	/// The adapter, command, reader and data set are shared fields that each database method
	/// replaces with new objects. They hold no state from one operation to the next.
	/// </summary>
	private OleDbDataAdapter myDA;
	private OleDbCommand myCommand;
	private OleDbDataReader myReader;
	private DataSet ds;
	private DialogResult objDialogResult;
	private DataGrid DGPurchase;
	private DataGridTextBoxColumn 進貨總金額;
	private Label label3;
	private DateTimePicker dtpInDate;
	private GroupBox groupBox1;
	public TextBox txtOutPrice;
	public TextBox txtName;
	private Label label4;
	private Label label5;
	private Label label6;
	private Label label7;
	private Button btnClose;
	private Button btnOk;
	public Label lblBarCode;
	public Label lblInPrice;
	/// <summary>
	/// This single connection serves every method. Each method opens it, and a finally block closes
	/// it again, so the next Open starts from a closed connection.
	/// </summary>
	private OleDbConnection myConnection = new OleDbConnection("Provider=Microsoft.Jet.Oledb.4.0;Jet OLEDB:Database Password=YOUR_DB_PASSWORD;Data Source=TalviVex.DLL");
	public string Merchandise_BarCode = null;
	private Container components = null;
	public string Merchandise_BID = null;

	protected override void Dispose(bool disposing)
	{
		if (disposing && this.components != null)
		{
			this.components.Dispose();
		}
		base.Dispose(disposing);
	}

	public AddPurchase()
	{
		this.InitializeComponent();
	}

		/// <summary>
		/// The grid's table style maps to the "Purchase" table. Its four columns bind to InDate,
		/// Inprice, Quantity and AllSum, so AllLook must fill a table with that name for these
		/// styles to apply.
		/// </summary>
		private void InitializeComponent()
		{
			ResourceManager resources = new ResourceManager(typeof(AddPurchase));
			this.gbDataName = new GroupBox();
			this.dtpInDate = new DateTimePicker();
			this.label3 = new Label();
			this.txtQuantity = new TextBox();
			this.txtInprice = new TextBox();
			this.label2 = new Label();
			this.label1 = new Label();
			this.DGPurchase = new DataGrid();
			this.dataGridTableStyle1 = new DataGridTableStyle();
			this.進貨日期 = new DataGridTextBoxColumn();
			this.進貨價 = new DataGridTextBoxColumn();
			this.進貨數量 = new DataGridTextBoxColumn();
			this.進貨總金額 = new DataGridTextBoxColumn();
			this.groupBox1 = new GroupBox();
			this.txtOutPrice = new TextBox();
			this.txtName = new TextBox();
			this.btnClose = new Button();
			this.label4 = new Label();
			this.btnOk = new Button();
			this.label5 = new Label();
			this.label6 = new Label();
			this.label7 = new Label();
			this.lblBarCode = new Label();
			this.lblInPrice = new Label();
			this.gbDataName.SuspendLayout();
			((ISupportInitialize)this.DGPurchase).BeginInit();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// gbDataName
			// 
			this.gbDataName.Controls.Add(this.dtpInDate);
			this.gbDataName.Controls.Add(this.label3);
			this.gbDataName.Controls.Add(this.txtQuantity);
			this.gbDataName.Controls.Add(this.txtInprice);
			this.gbDataName.Controls.Add(this.label2);
			this.gbDataName.Controls.Add(this.label1);
			this.gbDataName.Controls.Add(this.DGPurchase);
			this.gbDataName.Location = new Point(230, 8);
			this.gbDataName.Name = "gbDataName";
			this.gbDataName.Size = new Size(400, 280);
			this.gbDataName.TabIndex = 0;
			this.gbDataName.TabStop = false;
			this.gbDataName.Text = "采購貨物";
			// 
			// dtpInDate
			// 
			this.dtpInDate.Location = new Point(96, 20);
			this.dtpInDate.Name = "dtpInDate";
			this.dtpInDate.TabIndex = 9;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new Point(16, 24);
			this.label3.Name = "label3";
			this.label3.Size = new Size(66, 17);
			this.label3.TabIndex = 8;
			this.label3.Text = "來貨日期：";
			// 
			// txtQuantity
			// 
			this.txtQuantity.BorderStyle = BorderStyle.FixedSingle;
			this.txtQuantity.Location = new Point(280, 52);
			this.txtQuantity.MaxLength = 6;
			this.txtQuantity.Name = "txtQuantity";
			this.txtQuantity.TabIndex = 2;
			this.txtQuantity.Text = "";
			this.txtQuantity.KeyPress += new KeyPressEventHandler(this.txtQuantity_KeyPress);
			// 
			// txtInprice
			// 
			this.txtInprice.BorderStyle = BorderStyle.FixedSingle;
			this.txtInprice.Location = new Point(96, 52);
			this.txtInprice.Name = "txtInprice";
			this.txtInprice.TabIndex = 1;
			this.txtInprice.Text = "";
			this.txtInprice.KeyPress += new KeyPressEventHandler(this.txtInprice_KeyPress);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new Point(216, 56);
			this.label2.Name = "label2";
			this.label2.Size = new Size(54, 17);
			this.label2.TabIndex = 5;
			this.label2.Text = "數  量：";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new Point(16, 56);
			this.label1.Name = "label1";
			this.label1.Size = new Size(66, 17);
			this.label1.TabIndex = 4;
			this.label1.Text = "進 貨 價：";
			// 
			// DGPurchase
			// 
			this.DGPurchase.DataMember = "";
			this.DGPurchase.Dock = DockStyle.Bottom;
			this.DGPurchase.HeaderForeColor = SystemColors.ControlText;
			this.DGPurchase.Location = new Point(3, 85);
			this.DGPurchase.Name = "DGPurchase";
			this.DGPurchase.ReadOnly = true;
			this.DGPurchase.Size = new Size(394, 192);
			this.DGPurchase.TabIndex = 3;
			this.DGPurchase.TableStyles.AddRange(new DataGridTableStyle[] { this.dataGridTableStyle1 });
			this.DGPurchase.KeyPress += new KeyPressEventHandler(this.DGPurchase_KeyPress);
			this.DGPurchase.CurrentCellChanged += new EventHandler(this.DGPurchase_CurrentCellChanged);
			// 
			// dataGridTableStyle1
			// 
			this.dataGridTableStyle1.DataGrid = this.DGPurchase;
			this.dataGridTableStyle1.GridColumnStyles.AddRange(new DataGridColumnStyle[] { this.進貨日期, this.進貨價, this.進貨數量, this.進貨總金額 });
			this.dataGridTableStyle1.HeaderForeColor = SystemColors.ControlText;
			this.dataGridTableStyle1.MappingName = "Purchase";
			this.dataGridTableStyle1.ReadOnly = true;
			// 
			// 進貨日期
			// 
			this.進貨日期.Format = "yyyy年MM月dd日 HH:mm:ss";
			this.進貨日期.FormatInfo = null;
			this.進貨日期.HeaderText = "來貨日期";
			this.進貨日期.MappingName = "InDate";
			this.進貨日期.Width = 97;
			// 
			// 進貨價
			// 
			this.進貨價.Format = "0.00";
			this.進貨價.FormatInfo = null;
			this.進貨價.HeaderText = "進貨單價";
			this.進貨價.MappingName = "Inprice";
			this.進貨價.Width = 84;
			// 
			// 進貨數量
			// 
			this.進貨數量.Format = "";
			this.進貨數量.FormatInfo = null;
			this.進貨數量.HeaderText = "來貨量";
			this.進貨數量.MappingName = "Quantity";
			this.進貨數量.Width = 84;
			// 
			// 進貨總金額
			// 
			this.進貨總金額.Format = "0.00";
			this.進貨總金額.FormatInfo = null;
			this.進貨總金額.HeaderText = "總來貨價";
			this.進貨總金額.MappingName = "AllSum";
			this.進貨總金額.Width = 90;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.txtOutPrice);
			this.groupBox1.Controls.Add(this.txtName);
			this.groupBox1.Controls.Add(this.btnClose);
			this.groupBox1.Controls.Add(this.label4);
			this.groupBox1.Controls.Add(this.btnOk);
			this.groupBox1.Controls.Add(this.label5);
			this.groupBox1.Controls.Add(this.label6);
			this.groupBox1.Controls.Add(this.label7);
			this.groupBox1.Controls.Add(this.lblBarCode);
			this.groupBox1.Controls.Add(this.lblInPrice);
			this.groupBox1.Location = new Point(8, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new Size(216, 224);
			this.groupBox1.TabIndex = 11;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "貨物資料";
			// 
			// txtOutPrice
			// 
			this.txtOutPrice.BorderStyle = BorderStyle.FixedSingle;
			this.txtOutPrice.Location = new Point(96, 98);
			this.txtOutPrice.Name = "txtOutPrice";
			this.txtOutPrice.TabIndex = 7;
			this.txtOutPrice.Text = "0";
			this.txtOutPrice.KeyPress += new KeyPressEventHandler(this.txtOutPrice_KeyPress);
			// 
			// txtName
			// 
			this.txtName.BorderStyle = BorderStyle.FixedSingle;
			this.txtName.Location = new Point(96, 61);
			this.txtName.Name = "txtName";
			this.txtName.TabIndex = 5;
			this.txtName.Text = "";
			this.txtName.KeyPress += new KeyPressEventHandler(this.txtName_KeyPress);
			// 
			// btnClose
			// 
			this.btnClose.Location = new Point(152, 184);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new Size(56, 23);
			this.btnClose.TabIndex = 10;
			this.btnClose.Text = "關閉";
			this.btnClose.KeyPress += new KeyPressEventHandler(this.btnClose_KeyPress);
			this.btnClose.Click += new EventHandler(this.btnClose_Click);
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new Point(24, 28);
			this.label4.Name = "label4";
			this.label4.Size = new Size(66, 17);
			this.label4.TabIndex = 0;
			this.label4.Text = "條 形 碼：";
			// 
			// btnOk
			// 
			this.btnOk.Location = new Point(80, 184);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new Size(56, 23);
			this.btnOk.TabIndex = 8;
			this.btnOk.Text = "確定";
			this.btnOk.KeyPress += new KeyPressEventHandler(this.btnOk_KeyPress);
			this.btnOk.Click += new EventHandler(this.btnOk_Click);
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new Point(24, 102);
			this.label5.Name = "label5";
			this.label5.Size = new Size(66, 17);
			this.label5.TabIndex = 2;
			this.label5.Text = "售    價：";
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new Point(24, 65);
			this.label6.Name = "label6";
			this.label6.Size = new Size(66, 17);
			this.label6.TabIndex = 1;
			this.label6.Text = "貨物名稱：";
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new Point(24, 139);
			this.label7.Name = "label7";
			this.label7.Size = new Size(66, 17);
			this.label7.TabIndex = 3;
			this.label7.Text = "平均成本：";
			// 
			// lblBarCode
			// 
			this.lblBarCode.BorderStyle = BorderStyle.FixedSingle;
			this.lblBarCode.Font = new Font("宋体", 9f, FontStyle.Bold, GraphicsUnit.Point, (byte)134);
			this.lblBarCode.Location = new Point(96, 24);
			this.lblBarCode.Name = "lblBarCode";
			this.lblBarCode.Size = new Size(100, 21);
			this.lblBarCode.TabIndex = 12;
			this.lblBarCode.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// lblInPrice
			// 
			this.lblInPrice.BorderStyle = BorderStyle.FixedSingle;
			this.lblInPrice.Font = new Font("黑体", 9f, FontStyle.Bold, GraphicsUnit.Point, (byte)134);
			this.lblInPrice.Location = new Point(96, 135);
			this.lblInPrice.Name = "lblInPrice";
			this.lblInPrice.Size = new Size(100, 21);
			this.lblInPrice.TabIndex = 13;
			this.lblInPrice.Text = "0.00";
			this.lblInPrice.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// AddPurchase
			// 
			this.AutoScale = false;
			this.AutoScaleBaseSize = new Size(6, 14);
			this.ClientSize = new Size(640, 294);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.gbDataName);
			this.Font = new Font("宋体", 9f, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
			this.Icon = (Icon)resources.GetObject("$this.Icon");
			this.MaximizeBox = false;
			this.MaximumSize = new Size(648, 328);
			this.MinimizeBox = false;
			this.MinimumSize = new Size(648, 328);
			this.Name = "AddPurchase";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "MRetail 零售寶 v1.0 - 采購貨物";
			this.Load += new EventHandler(this.AddPurchase_Load);
			this.gbDataName.ResumeLayout(false);
			((ISupportInitialize)this.DGPurchase).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private void btnClose_Click(object sender, EventArgs e)
		{
			base.Close();
		}

		private void txtInprice_KeyPress(object sender, KeyPressEventArgs e)
		{
			// A key is rejected unless it is a digit. The branches below then let through one '.'
			// (never first or twice) and backspace. Once the whole text is exactly "0", further
			// digits are blocked, so "05" cannot be typed, but "0.5" can.
			e.Handled = e.KeyChar < '0' || e.KeyChar > '9';
			if (e.KeyChar == '.')
			{
				if (((TextBox)sender).Text.IndexOf('.') != -1 || ((TextBox)sender).Text == "")
				{
					e.Handled = true;
				}
				else
				{
					e.Handled = false;
				}
			}
			else if (e.KeyChar == '\b')
			{
				e.Handled = false;
			}
			else if (((TextBox)sender).Text == "0")
			{
				e.Handled = true;
			}
			// Enter does not insert anything here; with a price present it only moves focus to the
			// quantity box.
			if (e.KeyChar == '\r')
			{
				if (this.txtInprice.Text == "")
				{
					MessageBox.Show("請輸入進貨價格！", "提示");
					this.txtInprice.Focus();
				}
				else
				{
					this.txtQuantity.Focus();
				}
			}
			if (e.KeyChar == '\u001b')
			{
				base.Close();
			}
		}

		private void txtQuantity_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Quantity accepts only digits and backspace, with no decimal point. With MaxLength 6
			// the largest value is 999999.
			e.Handled = e.KeyChar < '0' || e.KeyChar > '9';
			if (e.KeyChar == '\b')
			{
				e.Handled = false;
			}
			if (e.KeyChar == '\r')
			{
				if (this.txtQuantity.Text == "")
				{
					MessageBox.Show("請輸入進貨數量！", "提示");
					this.txtQuantity.Focus();
				}
				else
				{
					string _Indate = "";
					try
					{
						// The picker's text is parsed back into a DateTime. When it equals today
						// at midnight, _Indate is cleared, so the shorter insert below leaves
						// InDate out. Any other day is sent as a value.
						_Indate = DateTime.Parse(this.dtpInDate.Text.ToString().Trim()).ToString();
						if (_Indate == DateTime.Today.Date.ToString())
						{
							_Indate = "";
						}
					}
					catch
					{
						MessageBox.Show("來貨日期格式不正確！", "提示");
						this.dtpInDate.Focus();
						return;
					}
					string Inprice = this.txtInprice.Text;
					if (this.txtInprice.Text == "")
					{
						MessageBox.Show("進貨價不能為空！", "提示");
						this.txtInprice.Focus();
					}
					else
					{
						Inprice = this.txtInprice.Text;
						if (this.txtQuantity.Text == "")
						{
							MessageBox.Show("進貨數量不能為空！", "提示");
							this.txtQuantity.Focus();
						}
						else
						{
							string Quantity = this.txtQuantity.Text;
							string cmdstr = "";
							this.objDialogResult = MessageBox.Show("進貨價：" + Inprice + "\n進貨數量：" + Quantity + "\n您確定要采購當前纪录吗？", "確認", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
							// Only a Yes answer in the confirmation box reaches the database; No
							// leaves both text boxes unchanged.
							if (this.objDialogResult == DialogResult.Yes)
							{
								try
								{
									this.myConnection.Open();
									// The row total is price times quantity. For example, 4.00 at
									// 5 units stores 20.
									double allSum = double.Parse(Inprice) * double.Parse(Quantity);
									cmdstr = "insert into Purchase(BarCode,InPrice,Quantity,AllSum) values(?,?,?,?)";
									// The shorter column list is used when _Indate is empty. The
									// InDate parameter is added under the same test, which keeps
									// the number of '?' placeholders equal to the number of
									// parameters.
									if (_Indate.ToString().Trim() != "")
									{
										cmdstr = "insert into Purchase(BarCode,InPrice,Quantity,AllSum,InDate) values(?,?,?,?,?)";
									}
									this.myCommand = new OleDbCommand(cmdstr, this.myConnection);
									this.myCommand.Parameters.AddWithValue("@BarCode", this.Merchandise_BarCode ?? "");
									this.myCommand.Parameters.AddWithValue("@InPrice", Inprice);
									this.myCommand.Parameters.AddWithValue("@Quantity", Quantity);
									this.myCommand.Parameters.AddWithValue("@AllSum", allSum.ToString());
									if (_Indate.ToString().Trim() != "")
									{
										this.myCommand.Parameters.AddWithValue("@InDate", _Indate.ToString());
									}
									// ExecuteNonQuery returns the count of affected rows, so "1"
									// means exactly one Purchase row was added.
									string result = this.myCommand.ExecuteNonQuery().ToString();
									if (result.Equals("1"))
									{
										this.myConnection.Close();
										double AllMoney = 0.0;
										double AllQuantity = 0.0;
										this.myConnection.Open();
										cmdstr = "select sum(AllSum) from Purchase where BarCode=?";
										this.myCommand = new OleDbCommand(cmdstr, this.myConnection);
										this.myCommand.Parameters.AddWithValue("@BarCode", this.Merchandise_BarCode ?? "");
										this.myReader = this.myCommand.ExecuteReader();
										// The row just inserted guarantees at least one match, so
										// the sums here are numbers rather than nulls.
										if (this.myReader.Read())
										{
											AllMoney = double.Parse(this.myReader[0].ToString());
										}
										this.myConnection.Close();
										this.myConnection.Open();
										cmdstr = "select sum(Quantity) from Purchase where BarCode=?";
										this.myCommand = new OleDbCommand(cmdstr, this.myConnection);
										this.myCommand.Parameters.AddWithValue("@BarCode", this.Merchandise_BarCode ?? "");
										this.myReader = this.myCommand.ExecuteReader();
										if (this.myReader.Read())
										{
											AllQuantity = double.Parse(this.myReader[0].ToString());
										}
										// Weighted average over every purchase row for this bar
										// code, including the row just inserted. For example,
										// earlier rows totalling 20.00 for 10 units plus a new 5
										// units at 4.00 give (20 + 20) / (10 + 5) = 2.67. With no
										// units at all, the entered price is the cost.
										double AveragePrice = AllQuantity == 0 ? double.Parse(Inprice) : AllMoney / AllQuantity;
										Inprice = AveragePrice.ToString();
										// The cost label shows the average rounded to two places,
										// and btnOk_Click later saves that label's text.
										this.lblInPrice.Text = double.Parse(Inprice).ToString("0.00");
										this.myConnection.Close();
										// Stock grows by the quantity just bought, and the
										// Merchandise cost becomes the weighted average.
										cmdstr = "update Merchandise set Stock=Stock+?,InPrice=? where BarCode=?";
										this.myConnection.Open();
										this.myCommand = new OleDbCommand(cmdstr, this.myConnection);
										this.myCommand.Parameters.AddWithValue("@Quantity", double.Parse(Quantity));
										this.myCommand.Parameters.AddWithValue("@InPrice", AveragePrice);
										this.myCommand.Parameters.AddWithValue("@BarCode", this.Merchandise_BarCode ?? "");
										result = this.myCommand.ExecuteNonQuery().ToString();
										// A count other than 1 leaves the Purchase row in place
										// but changes no stock. This happens, for example, when no
										// Merchandise row has this bar code. Only on success are
										// the inputs cleared and the grid reloaded.
										if (result.Equals("1"))
										{
											MessageBox.Show("采購成功！", "提示");
											this.txtInprice.Text = "";
											this.txtQuantity.Text = "";
											this.txtInprice.Focus();
											this.AllLook();
										}
										else
										{
											MessageBox.Show("采購成功！庫存沒變", "提示");
										}
									}
									else
									{
										MessageBox.Show("采購失敗！", "提示");
									}
								}
								catch (OleDbException alterr)
								{
									MessageBox.Show("采購失敗！\n" + alterr.Message, "提示");
								}
								catch (FormatException alterr)
								{
									MessageBox.Show("采購失敗！\n" + alterr.Message, "提示");
								}
								finally
								{
									this.myConnection.Close();
								}
							}
						}
					}
				}
			}
			if (e.KeyChar == '\u001b')
			{
				base.Close();
			}
		}

		private void AddPurchase_Load(object sender, EventArgs e)
		{
			this.AllLook();
		}

		/// <summary>
		/// Reloads the grid with every Purchase row for the current bar code, newest InDate first.
		/// The data set table is named "Purchase" so that the designer's table style applies.
		/// </summary>
		private void AllLook()
		{
			string cmdstr = "";
			try
			{
				// Closing first means Open cannot fail just because the connection was left open.
				this.myConnection.Close();
				this.myConnection.Open();
				cmdstr = "select * from Purchase where BarCode=? order by InDate desc";
				this.myDA = new OleDbDataAdapter(cmdstr, this.myConnection);
				this.myDA.SelectCommand.Parameters.AddWithValue("@BarCode", this.Merchandise_BarCode ?? "");
				this.ds = new DataSet();
				this.myDA.Fill(this.ds, "Purchase");
				this.DGPurchase.SetDataBinding(this.ds, "Purchase");
			}
			catch (OleDbException alterr)
			{
				MessageBox.Show("讀取貨物資料失敗！\n" + alterr.Message, "提示");
			}
			finally
			{
				this.myConnection.Close();
			}
		}

		/// <summary>
		/// Returns the plain mean of the unit prices, not weighted by quantity. For example, rows
		/// at 2.00 and 4.00 give 3.00 whatever their quantities. A database error yields 0.
		/// </summary>
		private double AllInPrice()
		{
			string cmdstr = "";
			double price = 0.0;
			try
			{
				this.myConnection.Close();
				this.myConnection.Open();
				cmdstr = "select avg(InPrice) as p from Purchase where BarCode=?";
				this.myCommand = new OleDbCommand(cmdstr, this.myConnection);
				this.myCommand.Parameters.AddWithValue("@BarCode", this.Merchandise_BarCode ?? "");
				this.myReader = this.myCommand.ExecuteReader();
				if (this.myReader.Read())
				{
					price = double.Parse(this.myReader["p"].ToString());
				}
			}
			catch (OleDbException alterr)
			{
				price = 0.0;
				MessageBox.Show("計算成本價失敗！\n" + alterr.Message, "提示");
			}
			finally
			{
				this.myConnection.Close();
			}
			return price;
		}

		/// <summary>
		/// Checks each field in turn and stops at the first empty one. It then updates the
		/// Merchandise row whose BID matches Merchandise_BID and closes the form only when exactly
		/// one row changed.
		/// </summary>
		private void btnOk_Click(object sender, EventArgs e)
		{
			if (this.lblBarCode.Text == "")
			{
				MessageBox.Show("條形碼不能為空！", "提示");
				this.lblBarCode.Focus();
			}
			else
			{
				// Apostrophes are swapped for the ‘ character before the values are stored.
				string BarCode = this.lblBarCode.Text.ToString().Replace("'", "‘");
				if (this.txtName.Text == "")
				{
					MessageBox.Show("貨物名稱不能為空！", "提示");
					this.txtName.Focus();
				}
				else
				{
					string Name = this.txtName.Text.ToString().Replace("'", "‘");
					if (this.lblInPrice.Text == "")
					{
						MessageBox.Show("成本價不能為空！", "提示");
						this.lblInPrice.Focus();
					}
					else
					{
						string InPrice = this.lblInPrice.Text.ToString().Replace("'", "‘");
						if (this.txtOutPrice.Text == "")
						{
							MessageBox.Show("售價不能為空！", "提示");
							this.txtOutPrice.Focus();
						}
						else
						{
							string OutPrice = this.txtOutPrice.Text.ToString().Replace("'", "‘");
							try
							{
								this.myConnection.Open();
								string cmdstr = "update Merchandise set BarCode=?,MerchandiseName=?,InPrice=?,OutPrice=? where BID=?";
								this.myCommand = new OleDbCommand(cmdstr, this.myConnection);
								this.myCommand.Parameters.AddWithValue("@BarCode", BarCode);
								this.myCommand.Parameters.AddWithValue("@MerchandiseName", Name);
								this.myCommand.Parameters.AddWithValue("@InPrice", InPrice);
								this.myCommand.Parameters.AddWithValue("@OutPrice", OutPrice);
								this.myCommand.Parameters.AddWithValue("@BID", this.Merchandise_BID ?? "");
								string result = this.myCommand.ExecuteNonQuery().ToString();
								if (result.Equals("1"))
								{
									MessageBox.Show("修改成功！", "提示");
									base.Close();
								}
								else
								{
									MessageBox.Show("修改失敗！", "提示");
								}
							}
							catch (OleDbException alterr)
							{
								MessageBox.Show("添加失敗！\n" + alterr.Message, "提示");
							}
							finally
							{
								this.myConnection.Close();
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Escape on either button or the grid closes the form, as in the text boxes.
		/// </summary>
		private void btnOk_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == '\u001b')
			{
				base.Close();
			}
		}

		private void btnClose_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == '\u001b')
			{
				base.Close();
			}
		}

		private void DGPurchase_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == '\u001b')
			{
				base.Close();
			}
		}

		private void txtOutPrice_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Uses the same filter as the purchase price: digits, one non-leading '.', backspace,
			// and no digits after a lone "0".
			e.Handled = e.KeyChar < '0' || e.KeyChar > '9';
			if (e.KeyChar == '.')
			{
				if (((TextBox)sender).Text.IndexOf('.') != -1 || ((TextBox)sender).Text == "")
				{
					e.Handled = true;
				}
				else
				{
					e.Handled = false;
				}
			}
			else if (e.KeyChar == '\b')
			{
				e.Handled = false;
			}
			else if (((TextBox)sender).Text == "0")
			{
				e.Handled = true;
			}
			if (e.KeyChar == '\r')
			{
				if (this.txtOutPrice.Text == "")
				{
					MessageBox.Show("請輸入售價！", "提示");
					this.txtOutPrice.Focus();
				}
				else
				{
					this.btnOk.Focus();
				}
			}
			if (e.KeyChar == '\u001b')
			{
				base.Close();
			}
		}

		/// <summary>
		/// Enter moves on to the sale price only when a name is present. Any other key passes
		/// through unfiltered.
		/// </summary>
		private void txtName_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r')
			{
				if (this.txtName.Text == "")
				{
					MessageBox.Show("請輸入貨物名稱！", "提示");
					this.txtName.Focus();
				}
				else
				{
					this.txtOutPrice.Focus();
				}
			}
			if (e.KeyChar == '\u001b')
			{
				base.Close();
			}
		}

		// Supports the following expressions: These strings can contain the following: "12", "12.", "12.88"
		public bool IsNatural_Number(string str)
		{
			// The pattern also matches an empty string and a leading point such as ".5", because
			// the whole-number digits and the point are both optional.
			Regex regex = new Regex("^[0-9]*\\.?[0-9]{0,2}$");
			return regex.IsMatch(str);
		}

		/// <summary>
		/// Keeps a whole row highlighted for the current cell. It first unselects rows 0 to
		/// VisibleRowCount-1 and then selects the current row, falling back to row 0 if the current
		/// cell cannot be read.
		/// </summary>
		private void DGPurchase_CurrentCellChanged(object sender, EventArgs e)
		{
			if (this.DGPurchase.VisibleRowCount > 0 && this.DGPurchase.DataSource != null)
			{
				for (int i = 0; i < this.DGPurchase.VisibleRowCount; i++)
				{
					this.DGPurchase.UnSelect(i);
				}
				try
				{
					this.DGPurchase.Select(this.DGPurchase.CurrentCell.RowNumber);
				}
				catch
				{
					this.DGPurchase.Select(0);
				}
			}
		}
}
}
