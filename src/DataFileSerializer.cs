/*
 * Reads and writes objects as flat binary records by reflection: each public property with the
 * attribute becomes one field, in ascending Order. GetElementStructure builds that field list once
 * per type and caches it in a static dictionary shared by all serializer instances, so Serialize
 * and Deserialize walk the same layout. Int32 and UInt16 are stored as raw binary values and
 * strings as exactly FieldLength chars. Properties of any other type are skipped on both sides, so
 * writer and reader stay in step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace PixelEngine
{
	public class DataFileSerializer
	{
		/// <summary>
		/// Keyed by runtime type and filled on the first use of each type, then kept for the life
		/// of the process.
		/// </summary>
		private static Dictionary<Type, List<DataFileElementStructure>> typeStructures = new Dictionary<Type, List<DataFileElementStructure>>();

		public void Serialize(object obj, string filename)
		{
			FileStream fs = File.Create(filename);
			BinaryWriter bw = new BinaryWriter(fs);

			// Closing the writer also closes the file stream, even if Serialize throws.
			try
			{
				Serialize(obj, bw);
			}
			finally
			{
				bw.Close();
			}
		}

		/// <summary>
		/// Uses obj's runtime type, not a declared type, to pick the layout; the writer is left
		/// open so more records can follow in the same stream.
		/// </summary>
		public void Serialize(object obj, BinaryWriter bw)
		{
			Type objectType = obj.GetType();
			List<DataFileElementStructure> structure = GetElementStructure(objectType);

			foreach(DataFileElementStructure element in structure)
			{
				String type = element.PropertyInfo.PropertyType.ToString();
				switch(type)
				{
					case "System.Int32":
						int IntValue = (int)element.PropertyInfo.GetValue(obj, null);
						bw.Write(IntValue);
						break;
					case "System.UInt16":
						ushort UInt16Value = (ushort)element.PropertyInfo.GetValue(obj, null);
						bw.Write(UInt16Value);
						break;
					case "System.String":
						String StringValue = (String)element.PropertyInfo.GetValue(obj, null);
						// Writes exactly FieldLength chars from the string, padded with spaces
						// when shorter; a null value throws.
						bw.Write(StringValue.PadRight(element.Attribute.FieldLength).ToCharArray( ), 0, element.Attribute.FieldLength);
						break;
				}
			}
		}

		public object Deserialize(Type objectType, String filename)
		{
			FileStream fs = File.OpenRead(filename);
			BinaryReader br = new BinaryReader(fs);

			try
			{
				return Deserialize(objectType, br);
			}
			finally
			{
				br.Close();
			}
		}

		/// <summary>
		/// Needs a public parameterless constructor on objectType. Fields are read in the same
		/// sorted order Serialize wrote them. Strings are read as FieldLength chars, not bytes, and
		/// the padding spaces stay in the value, e.g. "ab" written with FieldLength 4 reads back as
		/// "ab  ".
		/// </summary>
		public object Deserialize(Type objectType, BinaryReader br)
		{
			object obj = Activator.CreateInstance(objectType);
			List<DataFileElementStructure> structure = GetElementStructure(objectType);

			foreach(DataFileElementStructure element in structure)
			{
				String type = element.PropertyInfo.PropertyType.ToString();
				switch(type)
				{
					case "System.Int32":
						int IntValue = br.ReadInt32();
						element.PropertyInfo.SetValue(obj, IntValue, null);
						break;
					case "System.UInt16":
						ushort UInt16Value = br.ReadUInt16();
						element.PropertyInfo.SetValue(obj, UInt16Value, null);
						break;
					case "System.String":
						String StringValue = new String(br.ReadChars(element.Attribute.FieldLength));
						element.PropertyInfo.SetValue(obj, StringValue, null);
						break;
				}
			}

			return obj;
		}

		/// <summary>
		/// Every public property with the attribute gets an entry; one without it is not part of
		/// the record.
		/// </summary>
		private List<DataFileElementStructure> GetElementStructure(Type type)
		{
			if(typeStructures.ContainsKey(type))
				return typeStructures[type];
				
			List<DataFileElementStructure> ret = new List<DataFileElementStructure>();
			PropertyInfo[] info = type.GetProperties();
			foreach(PropertyInfo p in info)
			{
				DataFileElementStructure element = new DataFileElementStructure();
				element.PropertyInfo = p;

				// Only the first matching attribute is used; its Order and FieldLength define this
				// field.
				object[] attributes = p.GetCustomAttributes(typeof(DataFileElementAttribute), true);
				if(attributes.Length > 0)
				{
					element.Attribute = (DataFileElementAttribute)attributes[0];
					ret.Add(element);
				}
			}

			// Sort calls CompareTo, which reads Attribute.Order.
			ret.Sort();
			// The sorted list is cached, so later calls for the same type skip reflection and
			// return this same list instance.
			typeStructures[type] = ret;
			return ret;
		}
	}

	internal class DataFileElementStructure : IComparable
	{
		private DataFileElementAttribute attribute;
		private PropertyInfo propertyInfo;
		public DataFileElementAttribute Attribute { get {return attribute;} set {attribute = value;} }
		public PropertyInfo PropertyInfo { get {return propertyInfo;} set {propertyInfo = value;} }

		public int CompareTo(object obj)
		{
			// Subtraction yields the sign Sort needs, e.g. Order 1 against Order 3 gives -2, so 1
			// comes first. Equal orders give 0, and List.Sort is not stable, so fields sharing an
			// Order have no fixed sequence.
			return Attribute.Order - ((DataFileElementStructure)obj).Attribute.Order;
		}
	}
}
