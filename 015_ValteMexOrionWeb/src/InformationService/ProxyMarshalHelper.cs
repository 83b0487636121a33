/*
 * Turns call arguments into XML elements with DataContractSerializer, and turns a returned XML
 * element back into an object. A call runs ArgsStart, then ArgsAdd once per argument, then
 * ArgsEnd. One MemoryStream and one XmlTextWriter are shared by every call sequence on an
 * instance, and _empty tracks whether the wrapping params element has been opened yet.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters;

namespace ValteMex.Orion.Web.InformationService
{
    internal class ProxyMarshalHelper : IDisposable
    {
        readonly MemoryStream _stream;
        readonly XmlTextWriter _writer;
        /// <summary>
        /// This flag is true until the first ArgsAdd writes the document start and the params
        /// element, and ArgsEnd reads it to know whether there is anything to close.
        /// </summary>
        bool _empty;

        public ProxyMarshalHelper()
        {
            _stream = new MemoryStream();
            _writer = new XmlTextWriter(_stream, System.Text.Encoding.UTF8);
            _empty = true;
        }

        public void Dispose()
        {
            _stream.Dispose();
        }

        public void ArgsStart()
        {
            // Truncating the stream drops the bytes of the previous argument set, so ArgsEnd
            // parses only the arguments added since this call.
            _stream.Position = 0;
            _stream.SetLength(0);
            _empty = true;
        }

        public XmlElement[] ArgsEnd()
        {
            // With no arguments there is no open params element to end, so an empty array is
            // returned instead.
            if
            (
                _empty
            )
                return new XmlElement[] { };

            // This closes params and flushes the writer's buffer, then rewinds the stream so the
            // reader parses the document from its start.
            _writer.WriteEndElement();
            _writer.WriteEndDocument();
            _writer.Flush();
            _stream.Position = 0;

            XmlDocument result = new XmlDocument();
            XmlTextReader reader = new XmlTextReader(_stream);
            result.Load(reader);

            if
            (
                result.DocumentElement == null
            )
                return new XmlElement[] { };

            // Each child element of params is one argument, in the order ArgsAdd wrote them.
            XmlNodeList xmlArgs = result.DocumentElement.SelectNodes("*");

            if
            (
                xmlArgs != null
            )
            {
                XmlElement[] args = new XmlElement[xmlArgs.Count];

                int c = 0;

                foreach
                (
                    XmlElement xmlArg in xmlArgs
                )
                {
                    args[c] = xmlArg;
                    c++;
                }

                return args;
            }

            else
                return new XmlElement[] { };
        }

        public void ArgsAdd(Type argType, object argValue)
        {
            if
            (
                _empty
            )
            {
                _empty = false;
                _writer.WriteStartDocument();
                _writer.WriteStartElement("params");
            }

            DataContractSerializer serializer = new DataContractSerializer(argType);
            // Each argument is written as a sibling element inside params, and its element name
            // comes from the data contract of argType.
            serializer.WriteObject(_writer, argValue);
        }

        public object RetConvert(Type retType, XmlElement retValue)
        {
            if
            (
                retValue == null
            )
                return null;

            DataContractSerializer serializer = new DataContractSerializer(retType);

            XPathNavigator en = retValue.CreateNavigator();

            if
            (
                en == null
            )
                return null;
            
            // ReadSubtree limits reading to retValue's own element, and false skips the check that
            // its name matches the contract of retType.
            return serializer.ReadObject(en.ReadSubtree(), false);
        }
    }
}
