using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace ValteMex.Orion.NetFlow.JobEngineSupport
{
	/// <summary>
	/// Provides deserialization methods based on the XML serializer.
	/// </summary>
	public static class Serializer
	{
		/// <summary>
		/// Deserializes the specified data.
		/// </summary>
		/// <typeparam name="T">Type of the object.</typeparam>
		/// <param name="data">The data.</param>
		/// <returns></returns>
		public static T Deserialize<T>(string data)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}

			return (T)Deserialize(data, typeof(T));
		}


		/// <summary>
		/// Deserializes the specified stream.
		/// </summary>
		/// <typeparam name="T">Type of the object.</typeparam>
		/// <param name="stream">The stream.</param>
		/// <returns></returns>
		public static T Deserialize<T>(Stream stream)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}

			return (T)Deserialize(stream, typeof(T));
		}


		/// <summary>
		/// Deserializes the specified text reader.
		/// </summary>
		/// <typeparam name="T">Type of the object.</typeparam>
		/// <param name="textReader">The text reader.</param>
		/// <returns></returns>
		public static T Deserialize<T>(TextReader textReader)
		{
			if (textReader == null)
			{
				throw new ArgumentNullException("textReader");
			}

			return (T)Deserialize(textReader, typeof(T));
		}


		/// <summary>
		/// Deserializes the specified XML reader.
		/// </summary>
		/// <typeparam name="T">Type of the object.</typeparam>
		/// <param name="xmlReader">The XML reader.</param>
		/// <returns></returns>
		public static T Deserialize<T>(XmlReader xmlReader)
		{
			if (xmlReader == null)
			{
				throw new ArgumentNullException("xmlReader");
			}

			return (T)Deserialize(xmlReader, typeof(T));
		}


		/// <summary>
		/// Deserializes the specified data into the object of the specified type.
		/// </summary>
		/// <param name="data">The data.</param>
		/// <param name="type">The type.</param>
		/// <returns></returns>
		public static object Deserialize(string data, Type type)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}
			if (type == null)
			{
				throw new ArgumentNullException("type");
			}

			// The string is wrapped in a reader so that it goes through the TextReader overload
			// and its DTD settings.
			using (var stringReader = new StringReader(data))
			{
				return Deserialize(stringReader, type);
			}
		}


		/// <summary>
		/// Deserializes the specified stream into the object of the specified type.
		/// </summary>
		/// <param name="stream">The stream.</param>
		/// <param name="type">The type.</param>
		/// <returns></returns>
		public static object Deserialize(Stream stream, Type type)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}
			if (type == null)
			{
				throw new ArgumentNullException("type");
			}

			// Disposing the StreamReader also closes the caller's stream, so the stream cannot be
			// read again after this call.
			using (var streamReader = new StreamReader(stream))
			{
				return Deserialize(streamReader, type);
			}
		}


		/// <summary>
		/// Deserializes the content of the specified TextReader into the graph of objects of the specified type.
		/// </summary>
		/// <param name="textReader">The text reader.</param>
		/// <param name="type">The type.</param>
		/// <returns></returns>
		public static object Deserialize(TextReader textReader, Type type)
		{
			if (textReader == null)
			{
				throw new ArgumentNullException("textReader");
			}
			if (type == null)
			{
				throw new ArgumentNullException("type");
			}

			// Every string, stream and TextReader input ends up here.
			using (var xmlTextReader = new XmlTextReader(textReader))
			{
				// A document containing a DTD is rejected instead of processed, and with no
				// resolver no external resources are fetched.
				xmlTextReader.DtdProcessing = DtdProcessing.Prohibit;
				xmlTextReader.XmlResolver = null;
				return Deserialize(xmlTextReader, type);
			}
		}


		/// <summary>
		/// Deserializes the content of the specified XmlReader into the graph of objects of the specified type.
		/// </summary>
		/// <param name="xmlReader">The XML reader.</param>
		/// <param name="type">The type.</param>
		/// <returns></returns>
		public static object Deserialize(XmlReader xmlReader, Type type)
		{
			// A caller's XmlReader is used as given, so its own DTD and resolver settings apply,
			// not the ones set above.
			if (xmlReader == null)
			{
				throw new ArgumentNullException("xmlReader");
			}
			if (type == null)
			{
				throw new ArgumentNullException("type");
			}

			var serializer = new XmlSerializer(type);
			// XmlSerializer throws InvalidOperationException on malformed XML or on a root element
			// that does not match the type.
			object ret = serializer.Deserialize(xmlReader);
			return ret;
		}
	}
}
