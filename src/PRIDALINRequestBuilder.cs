using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

/// <summary>
/// Builds one SOAP 1.1 call to the game's web service: the method element in the service
/// namespace holds one child element per AddData, in the order added.
/// </summary>
public class PRIDALINRequestBuilder
{
	public enum Format
	{
		XML,
	}

	public const string SoapNamespace = "http://schemas.xmlsoap.org/soap/envelope/";
	public const string XsiNamespace = "http://www.w3.org/2001/XMLSchema-instance";
	// The default namespace of an .asmx web service; SOAPAction is this plus the method name.
	public const string ServiceNamespace = "http://tempuri.org/";

	Format format;
	string method;
	List<KeyValuePair<string,string>> data = new List<KeyValuePair<string,string>>();

	public PRIDALINRequestBuilder(Format format,string method)
	{
		this.format = format;
		this.method = method;
	}

	/// <summary>
	/// A null value is sent as an empty element marked xsi:nil, which the service reads as null.
	/// </summary>
	public void AddData(string key,string value)
	{
		data.Add(new KeyValuePair<string,string>(key,value));
	}

	/// <summary>
	/// The envelope as UTF-8 bytes without a byte order mark; values are XML-escaped.
	/// </summary>
	public byte[] EncodeToBytes()
	{
		MemoryStream stream = new MemoryStream();
		XmlWriterSettings settings = new XmlWriterSettings();
		settings.Encoding = new UTF8Encoding(false);
		using(XmlWriter writer = XmlWriter.Create(stream,settings))
		{
			writer.WriteStartDocument();
			writer.WriteStartElement("soap","Envelope",SoapNamespace);
			writer.WriteAttributeString("xmlns","xsi",null,XsiNamespace);
			writer.WriteStartElement("soap","Body",SoapNamespace);
			writer.WriteStartElement(method,ServiceNamespace);
			for(int i = 0; i < data.Count; i++)
			{
				writer.WriteStartElement(data[i].Key,ServiceNamespace);
				if(data[i].Value == null)
				{
					writer.WriteAttributeString("nil",XsiNamespace,"true");
				}else{
					writer.WriteString(data[i].Value);
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			writer.WriteEndElement();
			writer.WriteEndElement();
			writer.WriteEndDocument();
		}
		return stream.ToArray();
	}

	/// <summary>
	/// The text inside the first element named tagName (any namespace) of a response, e.g. "1"
	/// from &lt;AddFriendResult&gt;1&lt;/AddFriendResult&gt;. Throws when the text is not XML or
	/// holds no such element.
	/// </summary>
	public static string GetXMLResult(string xml,string tagName)
	{
		XmlDocument document = new XmlDocument();
		document.LoadXml(xml);
		XmlNodeList nodes = document.GetElementsByTagName(tagName,"*");
		if(nodes.Count == 0)
		{
			throw new XmlException("No <" + tagName + "> in the response.");
		}
		return nodes[0].InnerText;
	}
}
