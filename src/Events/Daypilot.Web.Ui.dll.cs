namespace DayPilot.Web.Ui.Events
{
	/// <summary>
	/// Tags are stored by position, and a field name maps to a position through the parallel fields
	/// array, so both must stay in the same order.
	/// </summary>
	public class TagCollection : System.Collections.CollectionBase
	{
		/// <summary>
		///  Access a tag by its index.
		/// </summary>
		/// <returns>The value of the tag field for the specified event or resource.</returns>
		/// <remarks>Parameter index specifies the position of the tag.</remarks>
		public string this[int index]
		{
			get
			{
				// The sentinel is turned back into null here, so callers never see the placeholder
				// object.
				if (List[index] == Null)
					return null;
				return (string) List[index];
			}
		}

		/// <summary>
		///  Access a tag by its field name.
		/// </summary>
		/// <returns>The value of the tag field for the specified event or resource.</returns>
		/// <remarks>Parameter <var>field</var> specifies the name of the tag field.</remarks>
		public string this[string field]
		{
			get
			{
				// An unknown name throws, while a known name with no stored value returns null.
				int index = GetIndex(field);
				if (index == -1)
					throw new System.ArgumentOutOfRangeException("No field with name '" + field + "' was found.");
				// Fields can outnumber the stored tags when the array constructor gets fewer tags
				// than field names; such a field reads as null rather than throwing.
				if (index > List.Count - 1)
					return null;
				return this[index];
			}
		}

		internal TagCollection(DayPilot.Json.JsonData data)
		{
			if (!data.IsNull) {
				System.Collections.Generic.List<string> fields = new System.Collections.Generic.List<string>();

				// Key order sets each tag's position, and the keys become the field names, so the
				// two stay aligned one to one.
				foreach (string key in data.Keys) {
					fields.Add(key);
					if (data[key] == null || data[key].IsNull) {
						// A missing or JSON-null value is kept as the sentinel, which still holds
						// its position.
						List.Add(Null);
					}
					else {
						List.Add((string)data[key]);
					}
				
				}
				// When the data is null, no tags are added and fields is left unset.
				this.fields = fields.ToArray();
			}

		}

		private string[] fields;

		/// <summary>
		/// CollectionBase rejects null items during validation, so this shared object marks a tag
		/// whose value is null.
		/// </summary>
		private static object Null = new object();

		internal TagCollection(string[] fields, string[] tags)
		{
			this.fields = fields;

			if (tags != null)
			{
				for (int i = 0; i < tags.Length; i++)
					List.Add(tags[i] ?? Null);
			}
		}

		private int GetIndex(string field)
		{
			// The comparison is ordinal and case-sensitive, and the first matching name wins when
			// names repeat.
			// With no field names (null tag data) no name is known.
			for (int i = 0; fields != null && i < fields.Length; i++)
				if (field == fields[i])
					return i;
			return -1;
		}

		internal DayPilot.Json.JsonData ToJson()
		{
			DayPilot.Json.JsonData data = new DayPilot.Json.JsonData();
			// With no field names there is nothing to key values by, so an empty object is
			// returned even if tags exist.
			if (fields == null || fields.Length == 0) {
				return data;
			}
			for (int i = 0; i < fields.Length; i++)
			{
				// Fields past the last stored tag are written as null, so the output always has
				// one key per field.
				data[fields[i]] = i < List.Count ? this[i] : null;
			}
			return data;
		}

	}
}

namespace DayPilot.Web.Ui.Events
{
	public class BeforeTimeHeaderRenderEventArgs : System.EventArgs
	{
		private DayPilot.Web.Ui.Data.TimeHeaderCell cell;


		internal static BeforeTimeHeaderRenderEventArgs FromCell(DayPilot.Web.Ui.Data.TimeHeaderCell cell)
		{
			BeforeTimeHeaderRenderEventArgs e = new BeforeTimeHeaderRenderEventArgs();
			e.cell = cell;
			return e;
		}

		/// <summary>
		/// Setters write straight through to the cell, so handler changes show up in the rendered
		/// header.
		/// </summary>
		internal string BackColor
		{
			get {return cell.BackColor;}
			set {cell.BackColor = value;}
		}

		public string BackgroundColor
		{
			get {return BackColor;}
			set {BackColor = value;}
		}

		public System.DateTime End
		{
			get {return cell.End;}
		}

		internal string InnerHtml
		{
			get {return cell.InnerHtml;}
			set {cell.InnerHtml = value;}
		}

		public string InnerHTML
		{
			get {return InnerHtml;}
			set {InnerHtml = value;}
		}

		public bool IsColGroup
		{
			get {return cell.IsColGroup;}
		}

		public int Level
		{
			get {return cell.Level;}
		}

		public System.DateTime Start
		{
			get {return cell.Start;}
		}

		public string ToolTip
		{
			get {return cell.ToolTip;}
			set {cell.ToolTip = value;}
		}

		/// <summary>
		/// This flag is kept on the event args only and is not backed by the cell.
		/// </summary>
		public bool Visible { get; set; }
	}
}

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
					return new ColumnCollection();
			}
			string[] columns = ((string) value).Split('&');
			ColumnCollection ret = new ColumnCollection();
			foreach (string column in columns)
			{				
				
				// Each column is encoded as a list of its own, so it is decoded before the second
				// split. The field order (date, name, tooltip, value, children) must match
				// ConvertTo.
				string[] data = DayPilot.Utils.Encoder.UrlDecode(column).Split('&');
				Column newColumn = new Column();
				newColumn.Date = DayPilot.Utils.Encoder.UrlDecodeDateTime(data[0]);
				newColumn.Name = DayPilot.Utils.Encoder.UrlDecode(data[1]);
				newColumn.ToolTip = DayPilot.Utils.Encoder.UrlDecode(data[2]);
				newColumn.Value = DayPilot.Utils.Encoder.UrlDecode(data[3]);
				// The fifth field holds the children as a nested encoded collection. An empty
				// string gives an empty collection, which ends the recursion.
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
			// In the designer only a placeholder string is shown, not the encoded data.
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
				if (column.Children != null) {
					string children = (string) ConvertTo(context, culture, column.Children, destinationType);
					data.Add(children);
				}
				else {
					// An empty string keeps the children slot in place, so ConvertFrom always
					// finds five fields.
					data.Add("");
				}
				columns.Add(DayPilot.Utils.Encoder.UrlEncode(data));
			}
			return DayPilot.Utils.Encoder.UrlEncode(columns);
		}
		
	}
}

namespace DayPilot.Web.Ui.Serialization
{
	public class SeparatorCollectionConverter : System.ComponentModel.TypeConverter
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
					return new SeparatorCollection();
			}
			string[] separators = ((string) value).Split('&');
			SeparatorCollection ret = new SeparatorCollection();
			foreach (string separator in separators)
			{				
				
				string[] data = DayPilot.Utils.Encoder.UrlDecode(separator).Split('&');
				Separator newSeparator = new Separator();
				// The field order (location, color) must match ConvertTo.
				newSeparator.Location = DayPilot.Utils.Encoder.UrlDecodeDateTime(data[0]);
				newSeparator.Color = System.Drawing.ColorTranslator.FromHtml(DayPilot.Utils.Encoder.UrlDecode(data[1]));
				ret.Add(newSeparator);
			}
			return ret;
		}
        	
		public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, System.Type destinationType)
		{
			if (destinationType == null)
				throw new System.ArgumentException("destinationType");
			SeparatorCollection list = value as SeparatorCollection;
			if (list == null)
				return base.ConvertTo(context, culture, value, destinationType);
			if (list.designMode)
				return "(Collection)";
			System.Collections.ArrayList separators = new System.Collections.ArrayList();
			foreach (Separator separator in list)
			{
				System.Collections.ArrayList data = new System.Collections.ArrayList();
				data.Add(separator.Location);
				// The HTML color form round-trips through ColorTranslator.FromHtml in ConvertFrom.
				data.Add(System.Drawing.ColorTranslator.ToHtml(separator.Color));
				separators.Add(DayPilot.Utils.Encoder.UrlEncode(data));
			}
			return DayPilot.Utils.Encoder.UrlEncode(separators);
		}

	}
}

namespace DayPilot.Web.Ui.Serialization
{
	public class EventConverter : System.ComponentModel.TypeConverter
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
			string str = value as string;
            if (str == null)
                return base.ConvertFrom(context, culture, value);

			DayPilot.Json.JsonData data = DayPilot.Web.Ui.Json.SimpleJsonDeserializer.Deserialize(str);

			string[] tags = null;
			// Tags are read only when "tag" is a JSON array; otherwise the event has no tags.
			if (data["tag"] != null && data["tag"].IsArray) {
				DayPilot.Json.JsonData array = data["tag"];
				tags = new string[array.Count];
				for (int i = 0; i < array.Count; i++) {
					tags[i] = (string)array[i];
				}
			}


			DayPilot.Web.Ui.Data.Event eventData = new DayPilot.Web.Ui.Data.Event {
				AllDay = System.Convert.ToBoolean((int)data["allDay"]),
				Tags = tags,
				Start = (System.DateTime) data["start"],
				End = (System.DateTime) data["end"],
				Value = (string) data["value"],
				Text = (string) data["text"],
				ResourceId = (string) data["resource"]
			};
			if (data["sort"] != null && data["sort"].IsArray) {
				eventData.Sort = new string[data["sort"].Count];
				for (int i = 0; i < eventData.Sort.Length; i++) {
					eventData.Sort[i] = (string)data["sort"][i];
				}
			}
			eventData.Recurrent = System.Convert.ToBoolean((int)data["recurrent"]);
			eventData.RecurrentMasterId = (string)data["master"];

			return eventData;
		}	

		public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, System.Type destinationType)
		{
			if (destinationType == null) throw new System.ArgumentException("destinationType");
			DayPilot.Web.Ui.Data.Event cell = value as DayPilot.Web.Ui.Data.Event;
			if (cell != null) {
				// These key names must match the ones read in ConvertFrom, or the values are lost
				// on the round trip.
				System.Collections.Hashtable data = new System.Collections.Hashtable();
				data["allDay"] = cell.AllDay;
				data["tag"] = (cell.Tags == null) ? null : new System.Collections.ArrayList(cell.Tags);
				data["start"] = cell.Start;
				data["end"] = cell.End;
				data["value"] = cell.Value;
				data["text"] = cell.Text;
				data["resource"] = cell.ResourceId;
				data["sort"] = cell.Sort;
				data["recurrent"] = cell.Recurrent;
				data["master"] = cell.RecurrentMasterId;
				return DayPilot.Web.Ui.Json.SimpleJsonSerializer.Serialize(data);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
