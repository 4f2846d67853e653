using System.IO;
using System.Text;
using System.Xml.Serialization;

using Suplex.General;

namespace sprocket
{
  /// <summary>
  /// Compiler settings read from a &lt;CompilerOptions&gt; XML block inside a C# script template.
  /// </summary>
  public class CompilerOptions
  {
    #region members

    /// <summary>
    /// Specifies the version of the C# compiler with which it is desired to compile code files.  
    /// (Use either v4.0, v3.5, v3.0, or v2.0 as the usual value.)
    /// </summary>
    public string Version { get; set; }

    /// <summary>
    /// Semicolon-delimited list of assembly references to be added to the resulting/compiled assembly.
    /// </summary>
    public string References { get; set; }

    /// <summary>
    /// indicates whether a C# compiler version was defined.
    /// </summary>
    [XmlIgnore]
    public bool HasVersion
    {
      // An empty Version leaves the provider's default compiler version.
      get { return !string.IsNullOrEmpty(Version); }
    }

    /// <summary>
    /// List of references to be added to the resulting assembly.
    /// </summary>
    [XmlIgnore]
    public string[] ReferenceList { get; private set; }

    /// <summary>
    /// indicates whether an assembly reference list was defined.
    /// </summary>
    [XmlIgnore]
    public bool HasReferences
    {
      get { return !string.IsNullOrEmpty(References); }
    }
    #endregion

    #region methods (public)

    /// <summary>
    /// Serializes this instance.
    /// </summary>
    /// <returns>string</returns>
    public string Serialize()
    {
      // Overwrites both properties with fixed values before serializing, so the output is always
      // this sample, not the current settings.
      References = @"x.x;y.y";
      Version = @"v3.5";
      UTF8Encoding encoding = new UTF8Encoding(false); // suppress preamble
      return XmlUtils.Serialize<CompilerOptions>(this, true, true, false, encoding);
    }

    /// <summary>
    /// Deserializes the specified data.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns>The CompilerOptions object.</returns>
    public static CompilerOptions Deserialize(string data)
    {
      StringReader textReader = new StringReader(data);
      CompilerOptions compilerOptions = XmlUtils.Deserialize<CompilerOptions>(textReader);
      // ReferenceList is set only here; References "a.dll;b.dll" gives two entries, and a trailing
      // semicolon gives an empty entry.
      compilerOptions.ReferenceList = compilerOptions.HasReferences ? compilerOptions.References.Split(';') : new string[0];
      return compilerOptions;
    }
    #endregion
  }
}
