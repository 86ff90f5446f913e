/*
 * Converts a SeparatorCollection to and from one URL-encoded string. Each separator becomes an
 * encoded pair of location date and HTML color, and the pairs are encoded again as the items of an
 * outer list. An empty string stands for an empty collection, which is also what ConvertTo writes
 * for one.
 */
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
			// Each '&' inside a pair was encoded as %26, so this split gives one piece per
			// separator. Decoding a piece restores its inner '&'.
			string[] separators = ((string) value).Split('&');
			SeparatorCollection ret = new SeparatorCollection();
			foreach (string separator in separators)
			{				
				
				string[] data = DayPilot.Utils.Encoder.UrlDecode(separator).Split('&');
				Separator newSeparator = new Separator();
				newSeparator.Location = DayPilot.Utils.Encoder.UrlDecodeDateTime(data[0]);
				// FromHtml reads both forms that ToHtml writes, e.g. Color.Red as "Red" and a
				// custom color as "#RRGGBB".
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
				data.Add(System.Drawing.ColorTranslator.ToHtml(separator.Color));
				separators.Add(DayPilot.Utils.Encoder.UrlEncode(data));
			}
			return DayPilot.Utils.Encoder.UrlEncode(separators);
		}

	}
}
