using System.Xml;

namespace TellaDor
{
    /// <summary>
    /// Interface to be implemented to build Socrates XML requests
    /// </summary>
    public interface IXMLSocrates
    {
        /// <summary>
        /// Invokes the action to write the Start Of a Session Into XML Format.
        /// </summary>
        /// <param name="writer">The XML writer</param>
        void ToSocratesXML(XmlWriter writer);
    }
}
