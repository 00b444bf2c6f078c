/*
 * Runs a registration dialog that ties an activation code to this machine. On load it shows a
 * request code, the MD5 hex of the processor id joined with the C: volume serial number read
 * through KeyGenerator. When the register button is clicked, the typed code is compared with the
 * MD5 of that request code plus a fixed suffix. On a match it sets CheckKey, stores the code and
 * company details through RegInfo, and closes.
 */
using System;
using System.Drawing;
 using System.Security.Cryptography;
using System.Text;
using System.ComponentModel;
using System.Windows.Forms;

namespace TalviVex
{
	/// <summary>
	/// GetKey 的摘要说明。
	/// </summary>
	public class GetKey : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button btChange;
		private System.Windows.Forms.TextBox T_CorpPhone;
		private System.Windows.Forms.TextBox TCorpName;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		/// <summary>
		/// Starts false and becomes true only after a successful match, so the code that opened the
		/// dialog can read it once the dialog has closed.
		/// </summary>
		public bool CheckKey=false;
		private System.Windows.Forms.TextBox TKeyStr;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox Tkey;
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public GetKey()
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
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.TKeyStr = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.btChange = new System.Windows.Forms.Button();
			this.T_CorpPhone = new System.Windows.Forms.TextBox();
			this.TCorpName = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.Tkey = new System.Windows.Forms.TextBox();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.Tkey);
			this.groupBox1.Controls.Add(this.label4);
			this.groupBox1.Controls.Add(this.TKeyStr);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.btChange);
			this.groupBox1.Controls.Add(this.T_CorpPhone);
			this.groupBox1.Controls.Add(this.TCorpName);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Font = new System.Drawing.Font("黑体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((System.Byte)(134)));
			this.groupBox1.Location = new System.Drawing.Point(8, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(288, 208);
			this.groupBox1.TabIndex = 1;
			this.groupBox1.TabStop = false;
			// 
			// TKeyStr
			// 
			this.TKeyStr.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.TKeyStr.Location = new System.Drawing.Point(96, 58);
			this.TKeyStr.Name = "TKeyStr";
			this.TKeyStr.Size = new System.Drawing.Size(176, 26);
			this.TKeyStr.TabIndex = 9;
			this.TKeyStr.Text = "";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(32, 62);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(72, 22);
			this.label3.TabIndex = 8;
			this.label3.Text = "激活碼：";
			// 
			// btChange
			// 
			this.btChange.Font = new System.Drawing.Font("黑体", 10F);
			this.btChange.Location = new System.Drawing.Point(104, 168);
			this.btChange.Name = "btChange";
			this.btChange.Size = new System.Drawing.Size(80, 24);
			this.btChange.TabIndex = 7;
			this.btChange.Text = "註冊";
			this.btChange.Click += new System.EventHandler(this.btChange_Click);
			// 
			// T_CorpPhone
			// 
			this.T_CorpPhone.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.T_CorpPhone.Location = new System.Drawing.Point(96, 126);
			this.T_CorpPhone.Name = "T_CorpPhone";
			this.T_CorpPhone.Size = new System.Drawing.Size(176, 26);
			this.T_CorpPhone.TabIndex = 6;
			this.T_CorpPhone.Text = "55501234";
			// 
			// TCorpName
			// 
			this.TCorpName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.TCorpName.Location = new System.Drawing.Point(96, 92);
			this.TCorpName.Name = "TCorpName";
			this.TCorpName.Size = new System.Drawing.Size(176, 26);
			this.TCorpName.TabIndex = 5;
			this.TCorpName.Text = "示 範 貿 易 行";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(16, 130);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(88, 22);
			this.label2.TabIndex = 4;
			this.label2.Text = "公司電話：";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(16, 96);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(88, 22);
			this.label1.TabIndex = 3;
			this.label1.Text = "公司名稱：";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(32, 28);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(72, 22);
			this.label4.TabIndex = 10;
			this.label4.Text = "申請碼：";
			// 
			// Tkey
			// 
			this.Tkey.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.Tkey.Location = new System.Drawing.Point(96, 24);
			this.Tkey.Name = "Tkey";
			this.Tkey.ReadOnly = true;
			this.Tkey.Size = new System.Drawing.Size(176, 26);
			this.Tkey.TabIndex = 11;
			this.Tkey.Text = "";
			// 
			// GetKey
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(304, 222);
			this.Controls.Add(this.groupBox1);
			this.MaximumSize = new System.Drawing.Size(312, 256);
			this.MinimumSize = new System.Drawing.Size(312, 256);
			this.Name = "GetKey";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "MRetail 零售寶 v1.0 後臺管理系統";
			this.Load += new System.EventHandler(this.GetKey_Load);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void btChange_Click(object sender, System.EventArgs e)
		{
			if(TKeyStr.Text.Trim()!="")
			{
				KeyGenerator key=new KeyGenerator();
				// Hashes twice, so the activation code cannot be read off the request code shown
				// in Tkey; both use the same inner hash as GetKey_Load.
				string PStr=TOMD5(TOMD5(key.getCpu()+key.GetDiskVolumeSerialNumber())+"LICENSE_SALT_PLACEHOLDER");

				// The comparison is exact. TOMD5 gives uppercase hex, so a code typed in lowercase
				// is rejected.
				if(TKeyStr.Text.Trim()==PStr)
				{
					CheckKey=true;
					RegInfo reg=new RegInfo();
					reg.CreateRegValue(TKeyStr.Text.Trim());
					// Company name and phone are passed as typed; the defaults in the text boxes
					// are saved if the user leaves them unchanged.
					reg.button5_Click(this.TCorpName.Text.ToString(),this.T_CorpPhone.Text.ToString());
					MessageBox.Show("註冊成功");
					this.Close();
				}
				else
					MessageBox.Show("註冊失敗");
			}
			else
			{
				MessageBox.Show("請填寫激活碼");
				this.TKeyStr.Focus();
			}
		}

		private void GetKey_Load(object sender, System.EventArgs e)
		{
            KeyGenerator key = new KeyGenerator();
            this.Tkey.Text = TOMD5(key.getCpu() + key.GetDiskVolumeSerialNumber());
		}
		/// <summary>
		/// Encoding.Default is the system ANSI code page, so the same text can hash differently
		/// under another code page. BitConverter gives "0F-A1-…" and removing the dashes leaves 32
		/// uppercase hex characters.
		/// </summary>
		private string TOMD5(string str)
		{
			System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
			byte[] bytes_md5 = System.Text.Encoding.Default.GetBytes(str);
			bytes_md5 = md5.ComputeHash(bytes_md5);
			string str_md5 = System.BitConverter.ToString(bytes_md5);
			str_md5 = str_md5.Replace("-", "");
			return str_md5;
		}
	}
}
