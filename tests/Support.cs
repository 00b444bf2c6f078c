using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Mono.Data.Sqlite;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace TalviVex.Tests
{
	// Each test runs in a fresh working folder holding a database made from TalviVex.sql, with no
	// licence key in the registry and no PR.DLL counter: a fresh install.
	public abstract class ShopTest : IDisposable
	{
		private readonly string folder;
		private readonly string oldFolder = Environment.CurrentDirectory;

		protected ShopTest()
		{
			folder = Path.Combine(Path.GetTempPath(), "talvivex-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			Environment.CurrentDirectory = folder;
			Sql(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TalviVex.sql")));
			Registry.CurrentUser.OpenSubKey("software", true).DeleteSubKeyTree("Quavovan", false);
		}

		public void Dispose()
		{
			foreach(Form f in Application.OpenForms.Cast<Form>().ToList())
				f.Dispose();
			Environment.CurrentDirectory = oldFolder;
			Directory.Delete(folder, true);
		}

		// Runs SQL on the test's database and gives the first column of the first row.
		public static object Sql(string sql, params object[] values)
		{
			using(SqliteConnection c = new SqliteConnection("Data Source=TalviVex.DLL"))
			{
				c.Open();
				SqliteCommand cmd = c.CreateCommand();
				cmd.CommandText = sql;
				foreach(object v in values)
					cmd.Parameters.Add(new SqliteParameter { Value = v });
				return cmd.ExecuteScalar();
			}
		}

		public static void AddItem(string barCode, string name, double inPrice, double outPrice, int stock)
		{
			Sql("insert into Merchandise(BarCode,MerchandiseName,InPrice,OutPrice,Stock) values(?,?,?,?,?)", barCode, name, inPrice, outPrice, stock);
		}

		public static T Get<T>(object o, string name)
		{
			for(Type t = o.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if(f != null)
					return (T)f.GetValue(o);
			}
			throw new MissingFieldException(o.GetType().Name, name);
		}

		public static object Call(object o, string method, params object[] args)
		{
			try
			{
				return o.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(o, args);
			}
			catch(TargetInvocationException ex)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
				throw;
			}
		}

		// A key typed into a control, as its KeyPress (or KeyDown) handler gets it: the sender is
		// the control the handler is named after.
		public static void Type(object form, string handler, char key)
		{
			Call(form, handler, Sender(form, handler), new KeyPressEventArgs(key));
		}

		public static void Press(object form, string handler, Keys key)
		{
			Call(form, handler, Sender(form, handler), new KeyEventArgs(key));
		}

		private static object Sender(object form, string handler)
		{
			FieldInfo f = form.GetType().GetField(handler.Substring(0, handler.LastIndexOf('_')), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return f == null ? null : f.GetValue(form);
		}

		// Runs act. Every message box it shows is recorded as "caption: text" and answered with
		// Yes, or with what reply gives; every other form it shows as a dialog is handed once to
		// onDialog (closed when there is none). A dialog's own dialogs need a Dialogs call of their own.
		public static List<string> Dialogs(Action act, Action<Form> onDialog = null, Func<string, DialogResult> reply = null)
		{
			List<string> seen = new List<string>();
			HashSet<Form> handled = new HashSet<Form>();
			Timer timer = new Timer { Interval = 50 };
			timer.Tick += delegate
			{
				foreach(Form f in Application.OpenForms.Cast<Form>().ToList())
				{
					if(!f.Visible || !handled.Add(f))
						continue;
					if(f.GetType().Name == "MessageBoxForm")
					{
						string text = f.Text + ": " + Get<string>(f, "msgbox_text");
						seen.Add(text);
						f.DialogResult = reply == null ? DialogResult.Yes : reply(text);
					}
					else if(!f.Modal)
						handled.Remove(f);
					else if(onDialog != null)
						onDialog(f);
					else
						f.Close();
				}
			};
			timer.Start();
			try
			{
				act();
			}
			finally
			{
				timer.Dispose();
			}
			return seen;
		}
	}
}
