// Replacement for the Jet 4.0 OLE DB provider (System.Data.OleDb), which Mono does not implement.
// Compiled into the program, these types win over System.Data's (CS0436), so the forms stay as
// they are. They hand the work on to SQLite through Mono.Data.Sqlite: the file named by the
// connection string's Data Source, relative to the working folder, with "?" bound by position.
// Only the members the program calls are here.
using System.Collections.Generic;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	public class OleDbException : Exception
	{
		public OleDbException(string message) : base(message)
		{
		}

		internal static T Run<T>(Func<T> work)
		{
			try
			{
				return work();
			}
			catch(SqliteException ex)
			{
				throw new OleDbException(ex.Message);
			}
		}
	}

	public class OleDbConnection
	{
		private string dataSource = "";
		internal SqliteConnection Inner;
		internal List<IDisposable> Opened = new List<IDisposable>();

		public OleDbConnection(string connectionString)
		{
			foreach(string part in connectionString.Split(';'))
			{
				string[] pair = part.Split(new char[]{'='}, 2);
				if(pair.Length == 2 && pair[0].Trim().ToLower() == "data source")
					dataSource = pair[1].Trim();
			}
		}

		public void Open()
		{
			// Jet opens an existing file only; SQLite would make an empty one.
			Inner = new SqliteConnection("Data Source=" + dataSource + ";FailIfMissing=True");
			OleDbException.Run(() => { Inner.Open(); return 0; });
		}

		public void Close()
		{
			// As Jet does, closing the connection closes the readers still open on it (with
			// their commands, or SQLite keeps the file open).
			foreach(IDisposable opened in Opened)
				opened.Dispose();
			Opened.Clear();
			if(Inner != null)
				Inner.Close();
			Inner = null;
		}
	}

	public class OleDbParameter
	{
		public string ParameterName;
		public object Value;

		public OleDbParameter(string name, object value)
		{
			ParameterName = name;
			Value = value;
		}
	}

	public class OleDbParameterCollection : List<OleDbParameter>
	{
		public OleDbParameter AddWithValue(string name, object value)
		{
			OleDbParameter p = new OleDbParameter(name, value);
			Add(p);
			return p;
		}
	}

	public class OleDbCommand
	{
		private string commandText;
		private OleDbConnection connection;
		public OleDbParameterCollection Parameters = new OleDbParameterCollection();

		public OleDbCommand(string cmdText, OleDbConnection connection)
		{
			commandText = cmdText;
			this.connection = connection;
		}

		private SqliteCommand Build()
		{
			SqliteCommand cmd = connection.Inner.CreateCommand();
			cmd.CommandText = commandText;
			foreach(OleDbParameter p in Parameters)
			{
				object value = p.Value;
				// As Jet does for a date column: text in the general date-time format of the
				// current culture, as DateTime.ToString() writes it, is stored as that date.
				DateTime date;
				if(value is string && DateTime.TryParse((string)value, out date) && date.ToString() == (string)value)
					value = date;
				// Unnamed, so "?" binds by position.
				cmd.Parameters.Add(new SqliteParameter { Value = value });
			}
			return cmd;
		}

		public OleDbDataReader ExecuteReader()
		{
			SqliteCommand cmd = Build();
			SqliteDataReader reader = OleDbException.Run(() => cmd.ExecuteReader());
			connection.Opened.Add(reader);
			connection.Opened.Add(cmd);
			return new OleDbDataReader(reader);
		}

		public int ExecuteNonQuery()
		{
			using(SqliteCommand cmd = Build())
				return OleDbException.Run(() => cmd.ExecuteNonQuery());
		}
	}

	public class OleDbDataReader
	{
		internal SqliteDataReader Inner;

		internal OleDbDataReader(SqliteDataReader reader)
		{
			Inner = reader;
		}

		public bool Read()
		{
			return OleDbException.Run(() => Inner.Read());
		}

		public object this[string name]
		{
			get { return Inner[name]; }
		}

		public object this[int i]
		{
			get { return Inner[i]; }
		}
	}

	public class OleDbDataAdapter : DbDataAdapter
	{
		public new OleDbCommand SelectCommand;

		public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
		{
			SelectCommand = new OleDbCommand(selectCommandText, selectConnection);
		}

		protected override int Fill(DataSet dataSet, int startRecord, int maxRecords, string srcTable, IDbCommand command, CommandBehavior behavior)
		{
			return OleDbException.Run(() =>
			{
				using(IDataReader reader = SelectCommand.ExecuteReader().Inner)
					return Fill(dataSet, srcTable, reader, startRecord, maxRecords);
			});
		}
	}
}
