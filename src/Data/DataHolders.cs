using System;
using System.Collections;
using System.Collections.Generic;
using System.Web.UI;

namespace DayPilot.Web.Ui.Data
{
    /// <summary>
    /// The active areas of an event or a header. No area type exists yet, so the list stays empty.
    /// </summary>
    public class AreaCollection
    {
        private readonly ArrayList areas = new ArrayList();

        public AreaCollection()
        {
        }

        internal ArrayList GetList()
        {
            return areas;
        }
    }

    /// <summary>
    /// Gives a render handler access to the fields of the data item that an event was loaded from.
    /// </summary>
    public class DataItemWrapper
    {
        private readonly object source;

        internal DataItemWrapper(object source)
        {
            this.source = source;
        }

        public object this[string field]
        {
            get { return DataBinder.GetPropertyValue(source, field); }
        }
    }
}

namespace DayPilot.Web.Ui
{
    [Serializable]
    public class ResourceCollection : List<Resource>
    {
    }

    [Serializable]
    public class ResourceColumn
    {
    }

    /// <summary>
    /// A vertical line drawn at Location.
    /// </summary>
    [Serializable]
    public class Separator
    {
        public System.Drawing.Color Color { get; set; }

        public DateTime Location { get; set; }
    }

    [Serializable]
    [System.ComponentModel.TypeConverter(typeof(DayPilot.Web.Ui.Serialization.SeparatorCollectionConverter))]
    public class SeparatorCollection : CollectionBase
    {
        internal bool designMode;

        public void Add(Separator separator)
        {
            List.Add(separator);
        }
    }
}
