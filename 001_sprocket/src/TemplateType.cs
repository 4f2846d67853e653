/*
 * Template kinds; TableAwareData and TSqlCode enable @TABLE_NAME/@SCHEMA_NAME substitution in
 * ScriptEngine.
 */
namespace sprocket
{
  public enum TemplateType { GlobalData, TableAwareData, PostProcessData, CSharpCode, TSqlCode, Output }
}
