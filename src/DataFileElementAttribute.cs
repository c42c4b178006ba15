/*
 * Marks a property as a record field, carrying its fixed string length and its sort position.
 */
using System;

namespace PixelEngine
{
	public class DataFileElementAttribute : Attribute
	{
		private int fieldLength = 0;
		public int FieldLength {get {return fieldLength;} set {fieldLength = value;}}

		private int order = 0;
		public int Order {get {return order;} set {order = value;}}
	}
}
