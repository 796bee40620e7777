/*
 * Static helpers for an XML document with a /transactions root. They read or overwrite the index
 * attribute on that root, and return the inner XML of the transaction child whose index attribute
 * matches a given number. All lookups use absolute XPath from the document root.
 */
using System.Xml;

public class WSFakeReader
{
	private const string TRANSACTIONS_QUERY = "/transactions";
	private const string TRANSACTION_QUERY = "/transactions/transaction";
	private const string INDEX_ATTRIBUTE_NAME = "index";
	
	public static int ReadTransactionIndex(XmlDocument xmlDocument)
	{
		XmlNodeList xmlNodeList = xmlDocument.SelectNodes(WSFakeReader.TRANSACTIONS_QUERY);
		foreach (XmlNode xmlNode in xmlNodeList)
		{
			if (xmlNode.Attributes[WSFakeReader.INDEX_ATTRIBUTE_NAME] != null)
			{
				// int.Parse throws on a non-numeric value. A missing root or a missing attribute
				// gives 0 instead.
				return int.Parse(xmlNode.Attributes[WSFakeReader.INDEX_ATTRIBUTE_NAME].Value);
			}
		}
		return 0;
	}
	
	public static void WriteTransactionIndex(ref XmlDocument xmlDocument, int index)
	{
		XmlNodeList xmlNodeList = xmlDocument.SelectNodes(WSFakeReader.TRANSACTIONS_QUERY);
		foreach (XmlNode xmlNode in xmlNodeList)
		{
			if (xmlNode.Attributes[WSFakeReader.INDEX_ATTRIBUTE_NAME] != null)
			{
				// Only an existing index attribute is changed. Without one, nothing is written.
				xmlNode.Attributes[WSFakeReader.INDEX_ATTRIBUTE_NAME].Value = index.ToString();
				break;
			}
		}
	}
	
	public static string ReadTransactionOfIndex(XmlDocument xmlDocument, int index)
	{
		// Example: index 3 gives /transactions/transaction[@index='3']. The first match's inner
		// XML is returned, and no match returns an empty string.
		string xpath = WSFakeReader.TRANSACTION_QUERY + "[@" + WSFakeReader.INDEX_ATTRIBUTE_NAME + "='" + index + "']";
		XmlNodeList xmlNodeList = xmlDocument.SelectNodes(xpath);
		foreach (XmlNode xmlNode in xmlNodeList)
		{
			return xmlNode.InnerXml;
		}
		return string.Empty;
	}
}
