/*
 * Holds the value, name and date of a clicked header, built either from a positional array of
 * URL-encoded strings or from JSON parameters plus a data payload.
 */
using System;
using DayPilot.Json;
using DayPilot.Utils;

namespace DayPilot.Web.Ui.Events
{
	public class HeaderClickEventArgs : DayPilotEventArgs
	{
		private readonly DateTime date;
		private readonly string name;
		private readonly string val;

		internal HeaderClickEventArgs(string[] arguments)
		{
			// The array form needs exactly three parts in the order value, name, date; any other
			// count throws before anything is decoded.
			if (arguments.Length != 3)
				throw new ArgumentException("Expected 3 parameters (supplied " + arguments.Length + ").");

			val = Encoder.UrlDecode(arguments[0]);
			name = Encoder.UrlDecode(arguments[1]);
			date = Encoder.UrlDecodeDateTime(arguments[2]);
		}

        /// <summary>
        /// Unlike the array form, this constructor also sets Data.
        /// </summary>
        internal HeaderClickEventArgs(JsonData parameters, JsonData data)
		{
            val = (string) parameters["value"];
            name = (string) parameters["name"];
            date = (DateTime)parameters["date"];
            Data = data;
		}

		public DateTime Date
		{
			get { return date; }
		}

		public string Name
		{
			get { return name; }
		}

		public string Value
		{
			get { return val; }
		}

	}
}
