using System.Xml;

namespace TellaDor
{
	/// <summary>
	/// Interface to be implemented to build Menu XML requests
	/// </summary>
	public interface IXMLMenu
	{
        /// <summary>
        /// Invokes the action to write the Start Of a Session Into XML Format.
        /// </summary>
        /// <param name="writer">The XML writer</param>
        void ToMenuXML(XmlWriter writer);
	}
}
