/*
 * Converts a calendar Event to and from a JSON object string, with SimpleJsonSerializer writing it
 * and SimpleJsonDeserializer reading it. Both directions use the same keys: allDay, tag, start,
 * end, value, text, resource, sort, recurrent and master. Renaming a key on either side breaks the
 * round trip.
 */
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

			// A malformed string throws a FormatException from the deserializer.
			DayPilot.Json.JsonData data = DayPilot.Web.Ui.Json.SimpleJsonDeserializer.Deserialize(str);

			string[] tags = null;
			// Tags stays null unless "tag" holds an array; each element is cast to string. Sort
			// follows the same rule below.
			if (data["tag"] != null && data["tag"].IsArray) {
				DayPilot.Json.JsonData array = data["tag"];
				tags = new string[array.Count];
				for (int i = 0; i < array.Count; i++) {
					tags[i] = (string)array[i];
				}
			}


			// allDay is read as an integer and turned into a bool, so any nonzero value means
			// true.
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
			// recurrent follows the same integer-to-bool rule as allDay.
			eventData.Recurrent = System.Convert.ToBoolean((int)data["recurrent"]);
			eventData.RecurrentMasterId = (string)data["master"];

			return eventData;
		}	

		public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, System.Type destinationType)
		{
			if (destinationType == null) throw new System.ArgumentException("destinationType");
			DayPilot.Web.Ui.Data.Event eventData = value as DayPilot.Web.Ui.Data.Event;
			if (eventData != null) {
				System.Collections.Hashtable data = new System.Collections.Hashtable();
				data["allDay"] = eventData.AllDay;
				// The tags are copied into an ArrayList for the serializer; null stays null.
				data["tag"] = (eventData.Tags == null) ? null : new System.Collections.ArrayList(eventData.Tags);
				data["start"] = eventData.Start;
				data["end"] = eventData.End;
				data["value"] = eventData.Value;
				data["text"] = eventData.Text;
				data["resource"] = eventData.ResourceId;
				data["sort"] = eventData.Sort;
				data["recurrent"] = eventData.Recurrent;
				data["master"] = eventData.RecurrentMasterId;
				return DayPilot.Web.Ui.Json.SimpleJsonSerializer.Serialize(data);
			}
			// Anything that is not an Event goes to the base converter.
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
