// Stand-in for the chart library class XmlPersist (third-party chart library, not available).
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Infragistics.UltraChart.Core
{
	/// <summary>
	/// Saves and loads the layout of a component as XML, through XmlSerializer of its type.
	/// </summary>
	public static class XmlPersist
	{
		public static void Persist(object component, string filePath)
		{
			using (StreamWriter writer = new StreamWriter(filePath))
				Persist(component, writer);
		}

		public static void Persist(object component, TextWriter writer)
		{
			new XmlSerializer(component.GetType()).Serialize(writer, component);
		}

		public static void Persist(object component, XmlWriter writer)
		{
			new XmlSerializer(component.GetType()).Serialize(writer, component);
		}

		public static void UnPersist(object component, string filePath)
		{
			using (StreamReader reader = new StreamReader(filePath))
				UnPersist(component, reader);
		}

		public static void UnPersist(object component, TextReader reader)
		{
			Copy(new XmlSerializer(component.GetType()).Deserialize(reader), component);
		}

		public static void UnPersist(object component, XmlReader reader)
		{
			Copy(new XmlSerializer(component.GetType()).Deserialize(reader), component);
		}

		private static void Copy(object from, object to)
		{
			foreach (System.Reflection.PropertyInfo property in to.GetType().GetProperties())
			{
				if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)
					property.SetValue(to, property.GetValue(from, null), null);
			}
		}
	}
}
