// Stand-in for the console's SQL Server Express, reached through System.Data.SqlClient: only the
// members DBChecker calls, backed by SQLite through Mono.Data.Sqlite. The instance in Data Source
// names a folder in the working directory and Initial Catalog a SQLite file in it, for example
// SQLEXPRESS\scanprotocols.pdb; schema.sql beside this file makes a catalog.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlClient
{
    public class SqlConnection
    {
        private readonly string catalogName;
        private readonly string file;
        internal SqliteConnection Catalog;

        static SqlConnection()
        {
            SqliteFunction.RegisterFunction(typeof(LenFunction));
            SqliteFunction.RegisterFunction(typeof(DataLengthFunction));
        }

        public SqlConnection(string connectionString)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
            string dataSource = (string)builder["Data Source"];
            catalogName = (string)builder["Initial Catalog"];
            file = Path.Combine(dataSource.Substring(dataSource.LastIndexOf('\\') + 1), catalogName);
        }

        /// <summary>The catalog's file is looked up when the connection opens.</summary>
        public void Open()
        {
            if (!File.Exists(file))
            {
                throw new InvalidOperationException("Cannot open database \"" + catalogName + "\" requested by the login. The login failed.");
            }
            Catalog = new SqliteConnection("Data Source=" + file);
            Catalog.Open();
        }

        public void Close()
        {
            if (Catalog != null)
            {
                Catalog.Close();
                Catalog = null;
            }
        }
    }

    public class SqlParameter
    {
        public SqlParameter(string parameterName, object value)
        {
            ParameterName = parameterName;
            Value = value;
        }

        public string ParameterName { get; }
        public object Value { get; }
    }

    public class SqlCommand
    {
        /// <summary>T-SQL's "select top N ..." is SQLite's "select ... limit N".</summary>
        private static readonly Regex selectTop = new Regex(@"^\s*select\s+top\s+(\d+)\s+(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        /// <summary>
        /// SQL Server takes the names in "order by" from the select list first, so "order by x"
        /// after "t.x" in the select list is not ambiguous; in SQLite it is unless the select
        /// becomes a subquery.
        /// </summary>
        private static readonly Regex orderBy = new Regex(@"^(\s*select\s.*)\sorder\s+by\s+(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private readonly string commandText;

        public SqlCommand(string cmdText, SqlConnection connection)
        {
            commandText = cmdText;
            Connection = connection;
        }

        public SqlConnection Connection { get; }

        public List<SqlParameter> Parameters { get; } = new List<SqlParameter>();

        public object ExecuteScalar()
        {
            using (SqliteCommand command = CreateCommand())
            {
                return command.ExecuteScalar();
            }
        }

        public SqlDataReader ExecuteReader()
        {
            return new SqlDataReader(CreateCommand().ExecuteReader());
        }

        private SqliteCommand CreateCommand()
        {
            var command = new SqliteCommand(selectTop.Replace(orderBy.Replace(commandText, "select * from ($1) order by $2"), "select $2 limit $1"), Connection.Catalog);
            foreach (SqlParameter parameter in Parameters)
            {
                // SqlClient takes a parameter's name with or without its '@'.
                command.Parameters.AddWithValue("@" + parameter.ParameterName.TrimStart('@'), parameter.Value);
            }
            return command;
        }
    }

    public class SqlDataReader
    {
        private readonly SqliteDataReader reader;

        internal SqlDataReader(SqliteDataReader reader)
        {
            this.reader = reader;
        }

        public object this[int i] { get { return reader[i]; } }

        public object this[string name] { get { return reader[name]; } }

        public bool Read()
        {
            return reader.Read();
        }

        public void Close()
        {
            reader.Close();
        }
    }

    /// <summary>T-SQL's len(): the length of the text without its trailing spaces.</summary>
    [SqliteFunction(Name = "len", Arguments = 1, FuncType = FunctionType.Scalar)]
    internal class LenFunction : SqliteFunction
    {
        public override object Invoke(object[] args)
        {
            return args[0] is DBNull ? args[0] : args[0].ToString().TrimEnd(' ').Length;
        }
    }

    /// <summary>T-SQL's datalength() of an nvarchar: two bytes a character.</summary>
    [SqliteFunction(Name = "datalength", Arguments = 1, FuncType = FunctionType.Scalar)]
    internal class DataLengthFunction : SqliteFunction
    {
        public override object Invoke(object[] args)
        {
            return args[0] is DBNull ? args[0] : args[0].ToString().Length * 2;
        }
    }
}
