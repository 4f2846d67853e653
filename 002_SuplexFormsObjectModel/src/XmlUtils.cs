using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Suplex.General
{
	/// <summary>
	/// Reads and writes objects as XML through the XmlSerializer.
	/// </summary>
	public static class XmlUtils
	{
		/// <summary>
		/// Serializes data to an XML string in the given encoding; without namespaces the root
		/// element carries no xmlns attributes.
		/// </summary>
		public static string Serialize<T>(T data, bool indent, bool omitXmlDeclaration, bool includeNamespaces, Encoding encoding)
		{
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = indent;
			settings.OmitXmlDeclaration = omitXmlDeclaration;
			settings.Encoding = encoding;

			XmlSerializerNamespaces ns = null;
			if (!includeNamespaces)
			{
				ns = new XmlSerializerNamespaces();
				ns.Add(string.Empty, string.Empty);
			}

			MemoryStream stream = new MemoryStream();
			using (XmlWriter writer = XmlWriter.Create(stream, settings))
			{
				new XmlSerializer(typeof(T)).Serialize(writer, data, ns);
			}
			return encoding.GetString(stream.ToArray());
		}

		/// <summary>
		/// Deserializes an object of type T from the reader.
		/// </summary>
		public static T Deserialize<T>(TextReader reader)
		{
			return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
		}
	}
}
