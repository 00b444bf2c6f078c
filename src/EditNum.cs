/*
 * Small dialog for changing a quantity: txtOld shows the old value and txtNews takes a new one of
 * up to six digits. Every cancel path, the Cancel button or Escape, copies txtOld back into
 * txtNews before closing, so txtNews holds the value to use either way. OK closes the dialog only
 * when txtNews is not empty.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace TalviVex
{
	/// <summary>
	/// EditNum 的摘要说明。
	/// </summary>
	public class EditNum : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		/// <summary>
		/// txtNews, GBName and txtOld are public so code outside the form can set and read them.
		/// </summary>
		public System.Windows.Forms.TextBox txtNews;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnNo;
		public System.Windows.Forms.GroupBox GBName;
		public System.Windows.Forms.Label txtOld;
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public EditNum()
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(EditNum));
			this.GBName = new System.Windows.Forms.GroupBox();
			this.txtOld = new System.Windows.Forms.Label();
			this.txtNews = new System.Windows.Forms.TextBox();
			this.btnNo = new System.Windows.Forms.Button();
			this.btnOk = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.GBName.SuspendLayout();
			this.SuspendLayout();
			// 
			// GBName
			// 
			this.GBName.Controls.Add(this.txtOld);
			this.GBName.Controls.Add(this.txtNews);
			this.GBName.Controls.Add(this.btnNo);
			this.GBName.Controls.Add(this.btnOk);
			this.GBName.Controls.Add(this.label2);
			this.GBName.Controls.Add(this.label1);
			this.GBName.Location = new System.Drawing.Point(8, 8);
			this.GBName.Name = "GBName";
			this.GBName.Size = new System.Drawing.Size(184, 112);
			this.GBName.TabIndex = 0;
			this.GBName.TabStop = false;
			this.GBName.Text = "修改數量";
			// 
			// txtOld
			// 
			this.txtOld.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtOld.Location = new System.Drawing.Point(72, 16);
			this.txtOld.Name = "txtOld";
			this.txtOld.Size = new System.Drawing.Size(100, 21);
			this.txtOld.TabIndex = 1;
			this.txtOld.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtNews
			// 
			this.txtNews.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.txtNews.Location = new System.Drawing.Point(72, 48);
			this.txtNews.MaxLength = 6;
			this.txtNews.Name = "txtNews";
			this.txtNews.TabIndex = 3;
			this.txtNews.Text = "";
			this.txtNews.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtNews_KeyPress);
			// 
			// btnNo
			// 
			this.btnNo.Location = new System.Drawing.Point(96, 80);
			this.btnNo.Name = "btnNo";
			this.btnNo.TabIndex = 5;
			this.btnNo.Text = "取消";
			this.btnNo.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.btnNo_KeyPress);
			this.btnNo.Click += new System.EventHandler(this.btnNo_Click);
			// 
			// btnOk
			// 
			this.btnOk.Location = new System.Drawing.Point(16, 80);
			this.btnOk.Name = "btnOk";
			this.btnOk.TabIndex = 4;
			this.btnOk.Text = "確定";
			this.btnOk.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.btnOk_KeyPress);
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(16, 52);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(54, 17);
			this.label2.TabIndex = 2;
			this.label2.Text = "現數量：";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(16, 20);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(54, 17);
			this.label1.TabIndex = 0;
			this.label1.Text = "原數量：";
			// 
			// EditNum
			// 
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(200, 126);
			this.Controls.Add(this.GBName);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(208, 160);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(208, 160);
			this.Name = "EditNum";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "MRetail 零售寶 v1.0";
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.EditNum_KeyPress);
			this.GBName.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Digits pass through, and all other keys are swallowed except backspace (8). Enter (13)
		/// moves focus to OK, or warns if the box is empty. Escape (27) restores the old value and
		/// closes. Example: typing "12a" leaves "12".
		/// </summary>
		private void txtNews_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			e.Handled = ((e.KeyChar < '0')||(e.KeyChar > '9'));
			if(e.KeyChar ==8)
				e.Handled = false;
			if(e.KeyChar == 13)
				if(txtNews.Text == "")
					MessageBox.Show("請輸入要修改的數量！","提示");
				else
					btnOk.Focus();
			if(e.KeyChar == 27)
			{
				txtNews.Text = txtOld.Text;
				this.Close();
			}
                        
		}

		private void btnNo_Click(object sender, System.EventArgs e)
		{
			txtNews.Text = txtOld.Text;
			this.Close();
		}

		/// <summary>
		/// An empty box keeps the dialog open and puts focus back on it, so OK never closes the
		/// form without a quantity.
		/// </summary>
		private void btnOk_Click(object sender, System.EventArgs e)
		{
			if(txtNews.Text == "") 
			{
				MessageBox.Show("請輸入要修改的數量！","提示");
				txtNews.Focus();
			}
			else
				this.Close();
		}

		/// <summary>
		/// Escape on either button cancels the same way as the Cancel button.
		/// </summary>
		private void btnOk_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if(e.KeyChar == 27)
			{
				txtNews.Text = txtOld.Text;
				this.Close();
			}
		}

		private void btnNo_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if(e.KeyChar == 27)
			{
				txtNews.Text = txtOld.Text;
				this.Close();
			}
		}

		/// <summary>
		/// Escape key presses that reach the form itself are handled the same way.
		/// </summary>
		private void EditNum_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if(e.KeyChar == 27)
			{
				txtNews.Text = txtOld.Text;
				this.Close();
			}
		}
	}
}
