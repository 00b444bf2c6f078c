/*
 * Starts the program on the login form and runs until that form closes.
 */
using System;
using System.Windows.Forms;

namespace TalviVex
{
	public class Program
	{
		[STAThread]
		static void Main()
		{
			Application.Run(new LoginForm());
		}
	}
}
