/*
 * Converts a ColumnCollection to and from one URL-encoded string, nesting child columns by
 * recursion. Each column becomes an encoded list of date, name, tooltip, value and its children's
 * string. The columns' lists are then encoded again as the items of an outer list, so ConvertFrom
 * must undo the two levels in the same order.
 */
namespace DayPilot.Web.Ui.Serialization
{
	public class ColumnCollectionConverter : System.ComponentModel.TypeConverter
	{
		public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Type sourceType)
		{
			if (sourceType == typeof(string))
				return true;
			return base.CanConvertFrom(context, sourceType);
		}

		public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Type destinationType)
		{
			if (destinationType == typeof(string))
				return true;
			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			switch (value as string)
			{
				case null:
					return base.ConvertFrom(context, culture, value);
				case "":
					// This ends the recursion, because a column with no children was written as an
					// empty string.
					return new ColumnCollection();
			}
			// The outer encoding turned each '&' inside a column into %26, so this split yields
			// one piece per column.
			string[] columns = ((string) value).Split('&');
			ColumnCollection ret = new ColumnCollection();
			foreach (string column in columns)
			{				
				
				// Decoding the piece restores the column's own '&' separators, and each field is
				// then decoded once more.
				string[] data = DayPilot.Utils.Encoder.UrlDecode(column).Split('&');
				Column newColumn = new Column();
				newColumn.Date = DayPilot.Utils.Encoder.UrlDecodeDateTime(data[0]);
				newColumn.Name = DayPilot.Utils.Encoder.UrlDecode(data[1]);
				newColumn.ToolTip = DayPilot.Utils.Encoder.UrlDecode(data[2]);
				newColumn.Value = DayPilot.Utils.Encoder.UrlDecode(data[3]);
				// data[4] holds the children's string as ConvertTo wrote it, and the same method
				// parses it.
				ColumnCollection children = (ColumnCollection) ConvertFrom(context, culture, DayPilot.Utils.Encoder.UrlDecode(data[4]));
				
				foreach (Column child in children) {
					newColumn.Children.Add(child);
				}

				ret.Add(newColumn);
			}
			return ret;
		}

		public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, System.Type destinationType)
		{
			if (destinationType == null)
				throw new System.ArgumentException("destinationType");
			ColumnCollection list = value as ColumnCollection;
			if (list == null)
				return base.ConvertTo(context, culture, value, destinationType);
			if (list.designMode)
				return "(Collection)";
			System.Collections.ArrayList columns = new System.Collections.ArrayList();
			foreach (Column column in list)
			{
				System.Collections.ArrayList data = new System.Collections.ArrayList();
				data.Add(column.Date);
				data.Add(column.Name);
				data.Add(column.ToolTip);
				data.Add(column.Value);
				// Children nest to any depth through recursion; a null Children list is written as
				// an empty string.
				if (column.Children != null) {
					string children = (string) ConvertTo(context, culture, column.Children, destinationType);
					data.Add(children);
				}
				else {
					data.Add("");
				}
				columns.Add(DayPilot.Utils.Encoder.UrlEncode(data));
			}
			return DayPilot.Utils.Encoder.UrlEncode(columns);
		}
		
	}
}
