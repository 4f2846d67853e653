namespace sprocket
{
  /// <summary>
  /// A named script that the engine runs; its TemplateType says which method runs it.
  /// </summary>
  public class Template
  {
    public string Name { get; set; }
    public string ScriptTemplate { get; set; }
    public TemplateType TemplateType { get; set; }
  }
}
