/*
 * Tests ScriptEngine against a throwaway SQLite Orders table. ExecuteSql loads a table named after
 * the template, ExecuteCSharpCode compiles a SprocketScript class and returns either its variables
 * or its errors, and ExecuteTSqlCode collects key and value rows. Code wraps a method body in the
 * shared CodeHead, so each C# test only writes statements.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;

using Mono.Data.Sqlite;
using Suplex.Data;
using sprocket;
using Xunit;

namespace Security.Tests
{
  public class ScriptEngineTests
  {
    /// <summary>
    /// Opens the class and GetVariables but closes neither, and Code appends the two closing braces
    /// after the body.
    /// </summary>
    private const string CodeHead = @"
// <CompilerOptions><References>System.dll;System.Data.dll;System.Xml.dll</References></CompilerOptions>
using System.Collections.Generic;
using System.Data;
public class SprocketScript
{
  public SortedDictionary<string, string> GetVariables(DataSet ds, string currentTable)
  {
";

    private readonly ScriptEngine _engine = new ScriptEngine();

    private static DataAccessor OrdersDb()
    {
      // GetTempFileName creates an empty file, which SQLite opens as a new empty database, so each
      // call gets its own table.
      string file = Path.GetTempFileName();
      string connectionString = "Data Source=" + file;
      using (var connection = new SqliteConnection(connectionString))
      {
        connection.Open();
        new SqliteCommand("CREATE TABLE Orders (item TEXT, qty INTEGER)", connection).ExecuteNonQuery();
        foreach (var row in new[] { "bolt", "nut" })
        {
          var insert = new SqliteCommand("INSERT INTO Orders VALUES (@item, @qty)", connection);
          insert.Parameters.AddWithValue("@item", row);
          // qty is the item's length, so bolt has 4 and nut has 3.
          insert.Parameters.AddWithValue("@qty", row.Length);
          insert.ExecuteNonQuery();
        }
      }
      return new DataAccessor(SqliteFactory.Instance, connectionString);
    }

    private static Template Code(string name, string body)
    {
      return new Template { Name = name, TemplateType = TemplateType.CSharpCode, ScriptTemplate = CodeHead + body + "}}" };
    }

    [Fact]
    public void ExecuteSqlSubstitutesTheTableAndReplacesAnOlderTable()
    {
      var ds = new DataSet();
      // A table already named Rows is in place, and the assertions expect one table holding the
      // new rows afterwards.
      ds.Tables.Add("Rows");
      var t = new Template { Name = "Rows", TemplateType = TemplateType.TableAwareData,
        ScriptTemplate = "SELECT item FROM @SCHEMA_NAME.@TABLE_NAME ORDER BY item" };

      _engine.ExecuteSql(t, "shop.main.Orders", ref ds, OrdersDb());

      Assert.Single(ds.Tables);
      Assert.Equal("bolt", ds.Tables["Rows"].Rows[0]["item"]);
      Assert.Equal(2, ds.Tables["Rows"].Rows.Count);
    }

    [Fact]
    public void ExecuteCSharpCodeReturnsTheScriptsVariables()
    {
      var ds = new DataSet();
      ds.Tables.Add("Rows").Rows.Add();
      var result = new SortedDictionary<string, string>();

      // With one row and currentTable set to @x, the script returns 1 concatenated with @x, giving
      // 1@x.
      bool ok = _engine.ExecuteCSharpCode(Code("Vars",
        "return new SortedDictionary<string, string> { { \"rows\", ds.Tables[\"Rows\"].Rows.Count + currentTable } };"),
        ds, "@x", ref result);

      Assert.True(ok);
      Assert.Equal("1@x", result["rows"]);
    }

    [Fact]
    public void ExecuteCSharpCodeFailsOnCompileErrorsAndOnAThrowingScript()
    {
      var result = new SortedDictionary<string, string>();
      Assert.False(_engine.ExecuteCSharpCode(Code("Broken", "return undefinedName;"), new DataSet(), null, ref result));
      // A compile error comes back in result under key 0, naming the undefined identifier.
      Assert.Contains("undefinedName", result["0"]);

      // Starting from null checks that the engine supplies its own dictionary for the exception
      // message.
      result = null;
      Assert.False(_engine.ExecuteCSharpCode(Code("Throws", "throw new System.InvalidOperationException(\"boom\");"), new DataSet(), null, ref result));
      Assert.Contains(result.Values, v => v.Contains("boom"));
    }

    [Fact]
    public void SerializedCompilerOptionsAreFoundInATemplateAndTheirReferencesUsed()
    {
      string options = new CompilerOptions().Serialize();
      Assert.StartsWith("<CompilerOptions>", options);
      // The options sit in a block comment here, so the engine has to find the CompilerOptions
      // element anywhere in the text.
      var t = new Template { Name = "Options", TemplateType = TemplateType.CSharpCode,
        ScriptTemplate = "/*" + options + "*/ public class SprocketScript { }" };
      var result = new SortedDictionary<string, string>();

      Assert.False(_engine.ExecuteCSharpCode(t, new DataSet(), null, ref result));
      Assert.Contains(result.Values, v => v.Contains("x.x"));
    }

    [Fact]
    public void ExecuteTSqlCodeReadsKeyValueRowsOnly()
    {
      var t = new Template { Name = "Stats", TemplateType = TemplateType.TSqlCode,
        ScriptTemplate = "SELECT item AS [key], qty AS [value] FROM @SCHEMA_NAME.@TABLE_NAME; SELECT 'other' AS [key]" };
      // The second SELECT has no value column and adds nothing, and the qty integers come back as
      // the strings 4 and 3.
      SortedDictionary<string, string> result = null;

      _engine.ExecuteTSqlCode(t, "shop.main.Orders", ref result, OrdersDb());

      Assert.Equal(new Dictionary<string, string> { { "bolt", "4" }, { "nut", "3" } }, result);
    }
  }
}
