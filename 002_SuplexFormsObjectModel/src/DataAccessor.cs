using System.Data;
using System.Data.Common;

namespace Suplex.Data
{
	/// <summary>
	/// Runs SQL through any ADO.NET provider, such as SqlClientFactory for SQL Server.
	/// </summary>
	public class DataAccessor
	{
		private DbProviderFactory _factory = null;
		private string _connectionString = null;

		/// <summary>
		/// Initializes a new instance of the <see cref="DataAccessor"/> class.
		/// </summary>
		public DataAccessor(DbProviderFactory factory, string connectionString)
		{
			_factory = factory;
			_connectionString = connectionString;
		}

		/// <summary>
		/// Runs the SQL and returns every result set that it yields as the tables of one DataSet.
		/// </summary>
		public DataSet GetDataSet(string sql)
		{
			DataSet ds = new DataSet();
			using (DbConnection connection = _factory.CreateConnection())
			{
				connection.ConnectionString = _connectionString;
				DbCommand command = connection.CreateCommand();
				command.CommandText = sql;
				DbDataAdapter adapter = _factory.CreateDataAdapter();
				adapter.SelectCommand = command;
				adapter.Fill(ds);
			}
			return ds;
		}
	}
}
