using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.Text.RegularExpressions;

using Microsoft.CSharp;
using System.CodeDom.Compiler;

using Suplex.Data;
using Suplex.General;

namespace sprocket
{
  /// <summary>
  /// Runs SQL and C# script templates for one session; compiled C# templates are cached per session
  /// so each template is built only once.
  /// </summary>
  public class ScriptEngine
  {
    #region declarations
    private const string __compilerOptionsBeginTag = "<CompilerOptions>";
    private const string __compilerOptionsEndTag = "</CompilerOptions>";
    private Guid _sessionId = Guid.Empty;
    private Dictionary<string, Assembly> _assemblyCache;
    #endregion

    #region ctor/dtor
    public ScriptEngine()
    {
      _sessionId = Guid.NewGuid();
      _assemblyCache = new Dictionary<string, Assembly>();
    }
    /// <summary>
    /// Deletes the session's compiled DLLs at finalization; failures are ignored because a file may
    /// still be loaded.
    /// </summary>
    ~ScriptEngine()
    {
      foreach (string fileName in _assemblyCache.Keys)
      {
        if (File.Exists(fileName))
          try { File.Delete(fileName); }
          catch { }
      }
    }
    #endregion

    #region public methods
    /// <summary>
    /// Executes enabled tsql-script templates, or individually triggered ones against the database and generates datatables.
    /// </summary>
    /// <param name="t"></param>
    /// <param name="currentTable"></param>
    /// <param name="ds"></param>
    /// <param name="da"></param>
    public void ExecuteSql(Template t, string currentTable, ref DataSet ds, DataAccessor da)
    {
      string sql = t.ScriptTemplate;

      // currentTable is split on dots and parts 1 and 2 are taken as schema and name, so it needs
      // at least three parts, e.g. "db.dbo.Orders" gives schema "dbo" and name "Orders"; fewer
      // parts throw.
      if (t.TemplateType == TemplateType.TableAwareData && !string.IsNullOrEmpty(currentTable))
      {
        // replace the script variables @TABLE_NAME and @SCHEMA_NAME using the currentTable name
        string[] temp = currentTable.Split('.');
        var curSchema = temp[1];
        var curName = temp[2];

        // The table name is replaced before the schema name; both are regex patterns, so every
        // occurrence is replaced, including inside longer words.
        sql = Regex.Replace(sql, "@TABLE_NAME", curName);
        sql = Regex.Replace(sql, "@SCHEMA_NAME", curSchema);
      }

      DataSet resultDS = da.GetDataSet(sql);
      // Only the first result table is kept, renamed to the template name; an older table of that
      // name is removed so that Add does not throw on a duplicate.
      if (resultDS.Tables.Count > 0)
      {
        resultDS.Tables[0].TableName = t.Name;
        if (ds.Tables.Contains(t.Name))
          ds.Tables.Remove(t.Name);
        // A copy is added because a DataTable can belong to only one DataSet.
        ds.Tables.Add(resultDS.Tables[0].Copy());
      }
    }

    /// <summary>
    /// Executes enabled c#-script templates, or individually triggered ones, and possibly other code elements in the dataset.
    /// </summary>
    /// <param name="t"></param>
    /// <param name="ds"></param>
    /// <param name="currentTable"></param>
    /// <param name="result"></param>
    public bool ExecuteCSharpCode(Template t, DataSet ds, string currentTable, ref SortedDictionary<string, string> result)
    {
      bool success = false;
      Assembly assembly = null;

      if (result == null)
        result = new SortedDictionary<string, string>();

      // The file name includes the session id and template name, so a template is compiled at most
      // once per session and names do not clash across sessions.
      string fileName = string.Format("{0}\\sprocket_{1}_{2}.dll", Application.StartupPath, _sessionId, t.Name);
      if (!File.Exists(fileName))
      {
        // interrogate the template for compiler options
        var compilerOptions = new CompilerOptions();

        // The options block runs from the start of the begin tag to the end of the end tag;
        // without the end tag the defaults are used.
        var bm = Regex.Match(t.ScriptTemplate, __compilerOptionsBeginTag);
        if (bm.Success)
        {
          var bx = bm.Index;
          var em = Regex.Match(t.ScriptTemplate, __compilerOptionsEndTag);
          if (em.Success)
          {
            int len = em.Index + __compilerOptionsEndTag.Length - bx;
            string data = t.ScriptTemplate.Substring(bx, len);
            compilerOptions = CompilerOptions.Deserialize(data);
          }
        }

        // get correct code provider based on compiler options
        var options = new Dictionary<string, string>();
        if (compilerOptions.HasVersion)
          options.Add("CompilerVersion", compilerOptions.Version);

        CodeDomProvider provider = new CSharpCodeProvider(options);
        CompilerParameters parms = new CompilerParameters();

        // define assembly compilation parameters
        parms.GenerateExecutable = false;
        parms.OutputAssembly = fileName;
        // The assembly is loaded in memory but still written to OutputAssembly, and that file's
        // existence is what marks the template as compiled.
        parms.GenerateInMemory = true;
        parms.TreatWarningsAsErrors = false;
        if (compilerOptions.HasReferences) // add assembly references from compiler options to the compiler parameters
          foreach (string referenceEntry in compilerOptions.ReferenceList)
            parms.ReferencedAssemblies.Add(referenceEntry);

        // compile the code, and if successful, add to cache dictionary
        CompilerResults compile = provider.CompileAssemblyFromSource(parms, t.ScriptTemplate);
        success = !compile.Errors.HasErrors;
        if (success)
        {
          assembly = compile.CompiledAssembly;
          // Add throws if the key exists, which cannot happen here because this branch runs only
          // when the file does not exist.
          _assemblyCache.Add(fileName, compile.CompiledAssembly);
        }
        else
        {
          // Compiler errors are keyed "0", "1", and so on, so they sort by their number as text.
          int n = 0;
          foreach (CompilerError err in compile.Errors)
            result.Add(n++.ToString(), err.ToString());
        }
      }
      else
      {
        // retrieve assembly from cache
        assembly = _assemblyCache[fileName];
        success = assembly != null;
        if (!success)
          result.Add(DateTime.Now.Ticks.ToString(), string.Format("Could not load cached assembly {0}", fileName));
      }

      if (success) // run it, and collect the returned variables and values into result
      {
        // The script must define a public class SprocketScript with a GetVariables(DataSet,
        // string) method that returns a SortedDictionary<string, string>.
        var instance = assembly.CreateInstance("SprocketScript");
        try
        {
          object varlist = instance.GetType().InvokeMember("GetVariables", BindingFlags.InvokeMethod, null, instance, new object[] { ds, currentTable });
          foreach (KeyValuePair<string, string> kvp in (SortedDictionary<string, string>)varlist)
            result[kvp.Key] = kvp.Value;
          // Returned variables overwrite existing keys in result.
          success = true;
        }
        catch (Exception ex)
        {
          // The key is the current tick count; a key that already exists makes Add throw.
          result.Add(DateTime.Now.Ticks.ToString(), ex.ToString());
          success = false;
        }
      }

      return success;
    }

    /// <summary>
    /// Executes tsql-code against the database and adds the returned key-value pairs to the result.
    /// </summary>
    /// <param name="t"></param>
    /// <param name="currentTable"></param>
    /// <param name="result"></param>
    /// <param name="da"></param>
    public void ExecuteTSqlCode(Template t, string currentTable, ref SortedDictionary<string, string> result, DataAccessor da)
    {
      if (result == null)
        result = new SortedDictionary<string, string>();

      string tsql = t.ScriptTemplate;
      // Table substitution applies only to TSqlCode templates that have a current table;
      // currentTable uses the same three-part form as in ExecuteSql.
      if (t.TemplateType == TemplateType.TSqlCode && !string.IsNullOrEmpty(currentTable))
      {
        // replace the script variables @TABLE_NAME and @SCHEMA_NAME using the currentTable name
        string[] temp = currentTable.Split('.');
        string curSchema = temp[1];
        string curName = temp[2];

        tsql = Regex.Replace(tsql, "@TABLE_NAME", curName);
        tsql = Regex.Replace(tsql, "@SCHEMA_NAME", curSchema);
      }

      DataSet resultDS = da.GetDataSet(tsql);
      // Only tables with both "key" and "value" columns are read; later rows overwrite earlier
      // ones with the same key.
      foreach (DataTable table in resultDS.Tables)
        if (table.Columns.Contains("key") && table.Columns.Contains("value"))
          // spin through data rows; adding or replacing key-pair values in result collection
          foreach (DataRow row in table.Rows)
            result[row["key"].ToString()] = row["value"].ToString();
    }
    #endregion
  }
}
