/*
 * Builds a fresh SQLite file with three orders, then runs a data template, a C# template and a
 * T-SQL template through ScriptEngine and prints what they leave in the DataSet and the variables.
 * The order matters: the C# script reads the OrderRows table that ExecuteSql puts into ds, so it
 * must run after ExecuteSql.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

using Mono.Data.Sqlite;
using Suplex.Data;
using sprocket;

namespace SprocketExample
{
  /// <summary>
  /// Runs one template of each kind against a small SQLite table, which stands in for SQL Server.
  /// </summary>
  public static class Program
  {
    public static void Main()
    {
      string dbFile = Path.Combine(Path.GetTempPath(), "sprocket-example.db");
      // File.Delete does not throw for a missing file, and deleting first lets CREATE TABLE
      // succeed on every run.
      File.Delete(dbFile);
      string connectionString = "Data Source=" + dbFile;
      using (var connection = new SqliteConnection(connectionString))
      {
        connection.Open();
        new SqliteCommand("CREATE TABLE Orders (id INTEGER, item TEXT, qty INTEGER)", connection).ExecuteNonQuery();
        string[] items = { "bolt", "nut", "washer" };
        for (int i = 0; i < items.Length; i++)
        {
          var insert = new SqliteCommand("INSERT INTO Orders VALUES (@id, @item, @qty)", connection);
          insert.Parameters.AddWithValue("@id", i + 1);
          insert.Parameters.AddWithValue("@item", items[i]);
          // The rows get qty 10, 20 and 30, so the C# template's totalQty comes to 60.
          insert.Parameters.AddWithValue("@qty", (i + 1) * 10);
          insert.ExecuteNonQuery();
        }
      }

      var da = new DataAccessor(SqliteFactory.Instance, connectionString);
      var engine = new ScriptEngine();
      var ds = new DataSet();
      var variables = new SortedDictionary<string, string>();

      // SQLite names its default database main, so this query runs only if the placeholders
      // resolve to main and Orders from the three-part name passed below.
      var data = new Template { Name = "OrderRows", TemplateType = TemplateType.TableAwareData,
        ScriptTemplate = "SELECT item, qty FROM @SCHEMA_NAME.@TABLE_NAME ORDER BY id" };
      engine.ExecuteSql(data, "example.main.Orders", ref ds, da);

      // Inside this verbatim string each doubled quote is one quote, so the script indexes
      // ds.Tables["OrderRows"] and row["qty"].
      var code = new Template { Name = "Totals", TemplateType = TemplateType.CSharpCode, ScriptTemplate = @"
// <CompilerOptions><References>System.dll;System.Data.dll;System.Xml.dll</References></CompilerOptions>
using System.Collections.Generic;
using System.Data;
public class SprocketScript
{
  public SortedDictionary<string, string> GetVariables(DataSet ds, string currentTable)
  {
    int total = 0;
    foreach (DataRow row in ds.Tables[""OrderRows""].Rows)
      total += System.Convert.ToInt32(row[""qty""]);
    var vars = new SortedDictionary<string, string>();
    vars[""totalQty""] = total.ToString();
    return vars;
  }
}" };
      bool compiled = engine.ExecuteCSharpCode(code, ds, "example.main.Orders", ref variables);

      // Each SELECT yields one key and value row: rowCount is 3, and maxItem is washer, the
      // greatest of bolt, nut and washer.
      var tsql = new Template { Name = "Stats", TemplateType = TemplateType.TSqlCode,
        ScriptTemplate = "SELECT 'rowCount' AS [key], COUNT(*) AS [value] FROM @SCHEMA_NAME.@TABLE_NAME; SELECT 'maxItem' AS [key], MAX(item) AS [value] FROM @SCHEMA_NAME.@TABLE_NAME" };
      engine.ExecuteTSqlCode(tsql, "example.main.Orders", ref variables, da);

      Console.WriteLine("Table {0}:", ds.Tables["OrderRows"].TableName);
      foreach (DataRow row in ds.Tables["OrderRows"].Rows)
        Console.WriteLine("  {0}\t{1}", row["item"], row["qty"]);
      Console.WriteLine("C# template ran: {0}", compiled);
      Console.WriteLine("Variables:");
      foreach (var kvp in variables)
        Console.WriteLine("  {0} = {1}", kvp.Key, kvp.Value);
    }
  }
}
