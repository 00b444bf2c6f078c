/*
 * Shows a login window that first checks the license and then opens a form chosen by the user's
 * role and the selected mode. LoginForm_Load reads a stored "key" value through RegInfo. A value
 * equal to the double MD5 of the machine code sets Passkey, and a number from 1 to 100 equal to
 * DBLogin.Get_Num sets PassUse. With neither set, the process exits. BtnLogin_Click checks the
 * fields and the credentials, then opens MainForm or StageForm. If only the trial check passed, it
 * marks that form isExpire, hides itself, and closes when the opened form closes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Management;
using System.Security.Cryptography;
using System.Text;

namespace TalviVex
{
	/// <summary>
	/// LoginForm 的摘要说明。
	/// </summary>
	public class LoginForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label LUserName;
		private System.Windows.Forms.Label LPassword;
		private System.Windows.Forms.TextBox TxtUserName;
		private System.Windows.Forms.TextBox TxtPassword;
		private System.Windows.Forms.Label LMode;
		private System.Windows.Forms.ComboBox CboMode;
		private System.Windows.Forms.Button BtnLogin;
		private System.Windows.Forms.GroupBox groupBox1;


		/// <summary>
		/// Set in LoginForm_Load when the stored key equals the machine-bound activation code. When
		/// true, the trial count is skipped.
		/// </summary>
		public bool Passkey=false;
		/// <summary>
		/// Set when the stored key is a number equal to the DBLogin count. It only lets the form
		/// load; BtnLogin_Click still calls Check_Num.
		/// </summary>
		public bool PassUse =false;

		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public LoginForm()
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(LoginForm));
			this.LUserName = new System.Windows.Forms.Label();
			this.LPassword = new System.Windows.Forms.Label();
			this.TxtUserName = new System.Windows.Forms.TextBox();
			this.TxtPassword = new System.Windows.Forms.TextBox();
			this.LMode = new System.Windows.Forms.Label();
			this.CboMode = new System.Windows.Forms.ComboBox();
			this.BtnLogin = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// LUserName
			// 
			this.LUserName.AutoSize = true;
			this.LUserName.Location = new System.Drawing.Point(16, 28);
			this.LUserName.Name = "LUserName";
			this.LUserName.Size = new System.Drawing.Size(66, 17);
			this.LUserName.TabIndex = 0;
			this.LUserName.Text = "賬    號：";
			// 
			// LPassword
			// 
			this.LPassword.AutoSize = true;
			this.LPassword.Location = new System.Drawing.Point(16, 60);
			this.LPassword.Name = "LPassword";
			this.LPassword.Size = new System.Drawing.Size(66, 17);
			this.LPassword.TabIndex = 1;
			this.LPassword.Text = "密    碼：";
			// 
			// TxtUserName
			// 
			this.TxtUserName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.TxtUserName.Location = new System.Drawing.Point(96, 24);
			this.TxtUserName.Name = "TxtUserName";
			this.TxtUserName.Size = new System.Drawing.Size(104, 21);
			this.TxtUserName.TabIndex = 2;
			this.TxtUserName.Text = "";
			this.TxtUserName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TxtUserName_KeyPress);
			// 
			// TxtPassword
			// 
			this.TxtPassword.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.TxtPassword.Location = new System.Drawing.Point(96, 56);
			this.TxtPassword.Name = "TxtPassword";
			this.TxtPassword.PasswordChar = '*';
			this.TxtPassword.Size = new System.Drawing.Size(104, 21);
			this.TxtPassword.TabIndex = 3;
			this.TxtPassword.Text = "";
			this.TxtPassword.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TxtPassword_KeyPress);
			// 
			// LMode
			// 
			this.LMode.AutoSize = true;
			this.LMode.Location = new System.Drawing.Point(16, 91);
			this.LMode.Name = "LMode";
			this.LMode.Size = new System.Drawing.Size(66, 17);
			this.LMode.TabIndex = 4;
			this.LMode.Text = "登陸模式：";
			// 
			// CboMode
			// 
			this.CboMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.CboMode.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.CboMode.Items.AddRange(new object[] {
													 "前臺",
													 "後臺"});
			this.CboMode.Location = new System.Drawing.Point(96, 88);
			this.CboMode.Name = "CboMode";
			this.CboMode.Size = new System.Drawing.Size(104, 20);
			this.CboMode.TabIndex = 5;
			this.CboMode.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.CboMode_KeyPress);
			// 
			// BtnLogin
			// 
			this.BtnLogin.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((System.Byte)(134)));
			this.BtnLogin.Location = new System.Drawing.Point(72, 120);
			this.BtnLogin.Name = "BtnLogin";
			this.BtnLogin.TabIndex = 6;
			this.BtnLogin.Text = "登  陸";
			this.BtnLogin.Click += new System.EventHandler(this.BtnLogin_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.TxtUserName);
			this.groupBox1.Controls.Add(this.LUserName);
			this.groupBox1.Controls.Add(this.TxtPassword);
			this.groupBox1.Controls.Add(this.LPassword);
			this.groupBox1.Controls.Add(this.LMode);
			this.groupBox1.Controls.Add(this.CboMode);
			this.groupBox1.Controls.Add(this.BtnLogin);
			this.groupBox1.Location = new System.Drawing.Point(8, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(216, 160);
			this.groupBox1.TabIndex = 7;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "登陸窗口";
			// 
			// LoginForm
			// 
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(232, 174);
			this.Controls.Add(this.groupBox1);
			this.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((System.Byte)(134)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(240, 208);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(240, 208);
			this.Name = "LoginForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "MRetail 零售寶 v1.0";
			this.Load += new System.EventHandler(this.LoginForm_Load);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void BtnLogin_Click(object sender, System.EventArgs e)
		{
			if(TxtUserName.Text=="")
			{
				MessageBox.Show("賬號不能為空！","登陸提示");
				TxtUserName.Focus();
				return;
			}
			if(TxtPassword.Text=="")
			{
				MessageBox.Show("密碼不能為空！","登陸提示");
				TxtPassword.Focus();
				return;
			}
			if(CboMode.Text=="")
			{
				MessageBox.Show("請選擇登陸模式！","登陸提示");
				CboMode.Focus();
				return;
			}

			DBLogin db = new DBLogin();
			
			//判断用户是否存在
			if(!db.Check_Login(TxtUserName.Text,TxtPassword.Text))
			{
				MessageBox.Show("不存在該用戶！","提示");
				TxtUserName.SelectAll();
				TxtUserName.Focus();
				return;
			}
			
			//管理员权限
			if(db.Role.ToString()=="系統管理員" && CboMode.Text=="後臺")
			{
				// A State of "1" is refused with the disabled-account message before any form
				// opens.
				if(db.State.ToString()=="1")
				{
					MessageBox.Show("該賬號已被停用！","提示");
					return;
				}
                if (Passkey)            //判断软件是否已获得授权
                {
                    this.Hide();
                    MainForm Mform = new MainForm();
                    Mform.Closed += new EventHandler(this.obj_Closed);
                    Mform.Show();
                }
                else
                {
                    // When Check_Num fails, a message is shown and the page is opened, but this
                    // form stays visible so another login can be tried.
                    if (db.Check_Num())//判断试用版期限是否到期
                    {
                        this.Hide();
                        MainForm Mform = new MainForm();
                        Mform.Closed += new EventHandler(this.obj_Closed);
                        Mform.isExpire = true;
                        Mform.Show();
                    }
                    else
                    {
                        MessageBox.Show("試用次數已到" + "\n" + "如有需要請聯繫我們", "提示");
                        System.Diagnostics.Process.Start("www.retail-vendor.example/MRetail");
                    }
                }
			}

			//营业员权限
			else if(db.Role.ToString()=="營業員" && CboMode.Text=="前臺" ||          //营业员权限
				db.Role.ToString()=="系統管理員" && CboMode.Text=="前臺")      //系统管理员权限
			{
				if(db.State.ToString()=="1")
				{
					MessageBox.Show("該賬號已被停用！","提示");
					return;
				}
					if(Passkey)
					{
					this.Hide();
					StageForm form=new StageForm();
					// The licensed path shows db.Account here, while the trial path shows
					// db.UserName.
					form.txtUsersName.Text=db.Account.ToString();
					form.UserID=TxtUserName.Text;
					form.Closed += new EventHandler(this.obj_Closed);
					form.Show();
					}
				else
				{
				if(db.Check_Num())
				{
					this.Hide();
					StageForm form=new StageForm();
					form.txtUsersName.Text=db.UserName.ToString();
					form.UserID=TxtUserName.Text;
					form.Closed += new EventHandler(this.obj_Closed);
					form.isExpire = true;
					form.Show();
				}
				else
				{
					MessageBox.Show("您好，您的登陸次數已用完"+"\n"+"如有需要，請聯繫我們","提示");
					System.Diagnostics.Process.Start("www.retail-vendor.example/MRetail");
				}
				}
			}

			else
			{
				// Reached for any other combination, for example a cashier who picks the back
				// office.
				MessageBox.Show("該用戶權限不夠！","提示");
				CboMode.Focus();
				return;
			}

		}
		
		private void obj_Closed(object sender, System.EventArgs e)
		{ 
			this.Close();
		}

		#region 回车事件
		private void TxtUserName_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Character 13 is Enter. On a non-empty field the key is marked handled and focus
			// moves on: user name, then password, then mode, then the login button.
			if(e.KeyChar==13)
			{
				if(TxtUserName.Text=="")
				{
					MessageBox.Show("請輸入用戶名！","提示");
					TxtUserName.Focus();
					return;
				}
				else
				{
					e.Handled = true;
					TxtPassword.Focus();
				}
			}
		}

		private void TxtPassword_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if(e.KeyChar==13)

			{
				if(TxtPassword.Text=="")
				{
					MessageBox.Show("請輸入密碼！","提示");
					TxtPassword.Focus();
					return;
				}
				else 
				{
					e.Handled = true;
					CboMode.Focus();
				}
			}
		}

		private void CboMode_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if(e.KeyChar==13)
			{
				if(CboMode.Text=="")
				{
					MessageBox.Show("請選擇登陸模式！","提示");
					CboMode.Focus();
					return;
				}
				else
				{
					e.Handled = true;
					BtnLogin.Focus();
				}
			}

		}
		#endregion


		private void LoginForm_Load(object sender, System.EventArgs e)
		{
            #region 产品授权开始
            RegInfo reg = new RegInfo();
            string passkey = "";
            try
            {
                // If the read throws, CreateRegValue is called and the read is tried once more. A
                // second failure leaves passkey empty, which leads to the exit below.
                passkey = reg.GetRegValue("HKEY_CURRENT_USER\\Software\\Quavovan\\Quavovan.INI\\TalviVex", "key").ToString();
            }
            catch
            {
                reg.CreateRegValue();
                try
                {
                    passkey = reg.GetRegValue("HKEY_CURRENT_USER\\Software\\Quavovan\\Quavovan.INI\\TalviVex", "key").ToString();
                }
                catch
                {
                }
            }
            if (passkey.ToString() != "")
            {
                KeyGenerator key = new KeyGenerator();

                // Same formula that GetKey uses for the activation code, so a code saved there
                // matches here on the same machine.
                string PStr = TOMD5(TOMD5(key.getCpu() + key.GetDiskVolumeSerialNumber()) + "LICENSE_SALT_PLACEHOLDER");
                if (PStr.ToString().Trim() == passkey.ToString().Trim())
                    Passkey = true;
                else
                {
                    try
                    {
                        // A hash string makes int.Parse throw, and the empty catch leaves both
                        // flags false. For example, a stored "25" with Get_Num returning 25 sets
                        // PassUse.
                        int Pnum = int.Parse(passkey.ToString());
                        if (Pnum > 0 && Pnum <= 100)
                        {
                            
                            DBLogin dblogin = new DBLogin();
                            
                            if (Pnum == dblogin.Get_Num())
                            {
                            
                                PassUse = true;
                           
                            }
                        }
                    }
                    catch
                    {

                    }
 
                }
            }
            if (!PassUse && !Passkey)
            {
                MessageBox.Show("請註冊后再使用本軟件");
                System.Diagnostics.Process.Start("www.retail-vendor.example/MRetail");
                // Ends the process inside the Load handler, so the login window is never shown.
                System.Environment.Exit(0);
            }
            #endregion
            // CboMode is a drop-down list, so setting Text to an existing item selects the
            // front-desk entry.
            this.CboMode.Text = "前臺";
		}
		/// <summary>
		/// Must stay identical to GetKey.TOMD5, or codes saved by that dialog stop matching here.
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
