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
