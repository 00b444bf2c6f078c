/*
 * Reads hardware identifiers through WMI and holds, in public fields, the state for a second
 * registration scheme. GetKey and LoginForm use only getCpu and GetDiskVolumeSerialNumber. The
 * other methods share CPUHardDisk. button1_Click fills it, and button2_Click and button3_Click
 * only act when it is not empty; otherwise they show a prompt.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Management;

namespace TalviVex
{
	/// <summary>
	/// KeyGenerator 的摘要说明。
	/// </summary>
	public class KeyGenerator
	{
		/// <summary>
		/// Sized 127 so any character code from 0 to 126 can index it. setIntCode fills indices 1
		/// to 126.
		/// </summary>
		public int[] intCode = new int[127];	//存放随机序列的数组
		public int[] intNumber = new int[25];	//存放转化后的随机序列对应的ASCII值的数组
		public char[] Charcode = new char[25];	//存放随机序列的数组
		public string CPUHardDisk="";			//存放提取的CPU和硬盘序列号字符的字符串
		public string keycode="";				//存放生成的注册码的字符串
		public string reg="";

        public KeyGenerator()
        {
        }
        //获取CPU序列号
        public string getCpu() 
        { 
            string strCpu = null; 
            ManagementClass myCpu = new ManagementClass("win32_Processor"); 
            ManagementObjectCollection myCpuConnection = myCpu.GetInstances(); 
            foreach (ManagementObject myObject in myCpuConnection) 
            { 
                // Only the first processor instance is used. With no instances, null is returned.
                strCpu = myObject.Properties["Processorid"].Value.ToString(); 
                break; 
            } 
            return strCpu; 
        } 
        //获取硬盘ID
        public String GetDiskVolumeSerialNumber() 
        { 
            ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration"); 
            ManagementObject disk = new ManagementObject("win32_logicaldisk.deviceid=\"c:\""); 
            disk.Get(); 
            return disk.GetPropertyValue("VolumeSerialNumber").ToString(); 
        } 

		public void button1_Click()		//单击按钮，得到CPU和硬盘序列号对应的字符
		{
			CPUHardDisk=getCpu()+GetDiskVolumeSerialNumber();   //提取字符串
			// Needs at least 24 characters in the combined id, or Substring throws.
			string[] str=new string[24];
			for(int i=0;i<24;i++)
			{
				str[i]=CPUHardDisk.Substring(i,1);        //分别存放CPU和硬盘的序列号
			}
			CPUHardDisk="";
			// Picks 24 positions with replacement, so characters may repeat or be left out, and
			// each call gives a different string.
			Random randCode=new Random();		//生成随机数对象
			//进行CPU和硬盘的序列号非规律性重新排序
			for(int i=0;i<24;i++)
				CPUHardDisk=CPUHardDisk+str[randCode.Next(0,24)];
		}

		public void setIntCode()					//设置随机数
		{
			Random randCode=new Random();		//生成随机数对象
			for(int i=1;i<intCode.Length;i++)	
			{
				// The upper bound is exclusive, so each value is 0 to 8.
				intCode[i]=randCode.Next(0,9);		//生成一个0~8的随机数，作为序列码
			}
		}

		public void button2_Click()			//生成按钮，生成注册码
		{
			if(CPUHardDisk != "")
			{
				setIntCode();
				// Index 0 is left unused, so Charcode[1..24] holds CPUHardDisk characters 0 to 23.
				for(int i=1;i<Charcode.Length;i++)										//将CPU和硬盘的序列号放入字符数组中
					Charcode[i]=Convert.ToChar(CPUHardDisk.Substring(i-1,1));

				for(int i=1;i<intNumber.Length;i++)										//将序列码中每一位数字对应的字符放入一个数组中
					intNumber[i]=intCode[Convert.ToInt32(Charcode[i])]+Convert.ToInt32(Charcode[i]);
				
				string @sbyte=null;
				for(int i=1;i<intNumber.Length;i++)										//将intNumber中的元素对应的ASCII值的字符放入注册码字符串中
				{
					// Codes already in 0-9, A-Z or a-z are kept, codes above 122 lose 10, and the
					// rest lose 9. For example, 59 becomes 50 ('2'), and 'z' plus 5 (127) becomes
					// 117 ('u').
					if(intNumber[i]>=48 && intNumber[i]<=57)
					{@sbyte=@sbyte+Convert.ToChar(intNumber[i]).ToString();}
					else if(intNumber[i]>=65 && intNumber[i]<=90)
					{@sbyte=@sbyte+Convert.ToChar(intNumber[i]).ToString();}
					else if(intNumber[i]>=97 && intNumber[i]<=122)
					{@sbyte=@sbyte+Convert.ToChar(intNumber[i]).ToString();}
					else if(intNumber[i]>122)
					{@sbyte=@sbyte+Convert.ToChar(intNumber[i]-10).ToString();}
					else
					{@sbyte=@sbyte+Convert.ToChar(intNumber[i]-9).ToString();}
					
					//保存注册码字符串
					keycode=@sbyte;
				}
			}
			else
			{
				MessageBox.Show("請選生成機器碼", "註冊提示");
			}


		}

		public bool button3_Click()		
		{
			if(CPUHardDisk!="")
			{
				// TrimEnd(null) strips trailing whitespace on both sides before the comparison.
				if(reg.TrimEnd(null).Equals(CPUHardDisk.TrimEnd(null)))//获得真实的机器码
				{
					//添加注册表
					RegistryKey key = Registry.CurrentUser.OpenSubKey("software",true).CreateSubKey("Quavovan").CreateSubKey("Quavovan.INI").CreateSubKey("TalviVex");
						
					key.SetValue("MySoft","TalviVex");
					key.SetValue("Version","1");
					key.SetValue("Copyright","Copyright@ 2010  Quavovan. All rights reserved.");
					key.SetValue("key",reg.TrimEnd(null));
					MessageBox.Show("註冊成功");
					return true;
				}
				else
				{
					MessageBox.Show("註冊碼輸入錯誤");
					return false;
					
				}
			}
			else
			{
				MessageBox.Show("請生成註冊碼", "註冊提示");
				return false;
			}
		}
	}
}
