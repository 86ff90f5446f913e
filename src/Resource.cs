/*
 * Describes one resource node in a tree: a name, value and tooltip, child resources and column
 * entries, plus flags for expansion and for whether children are loaded. The Children and Columns
 * collections are created by every constructor and have no setters, so callers fill them rather
 * than replace them, and markup supplies them as inner properties.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using DayPilot.Json;

namespace DayPilot.Web.Ui
{
    [Serializable]
    public class Resource
    {
        private ResourceCollection children;
        private List<ResourceColumn> columns;
        private string name;
        private string toolTip;
        private string val;

        /// <summary>
        /// Each constructor creates empty Children and Columns collections and sets Expanded to
        /// false, so the collection getters never return null.
        /// </summary>
        public Resource()
        {
            children = new ResourceCollection();
            columns = new List<ResourceColumn>();
            Expanded = false;
            ChildrenLoaded = true;
        }

        public Resource(string name, string val)
        {   
            children = new ResourceCollection();
            columns = new List<ResourceColumn>();
            Expanded = false;
            ChildrenLoaded = true;
            this.name = name;
            this.val = val;
        }

        /// <summary>
        /// Passing false marks a node whose children are not yet filled in; the other two
        /// constructors set ChildrenLoaded to true.
        /// </summary>
        public Resource(string name, string val, bool childrenLoaded)
        {  
            children = new ResourceCollection();
            columns = new List<ResourceColumn>();
            Expanded = false;
            this.name = name;
            this.val = val;
            ChildrenLoaded = childrenLoaded;
        }

        /// <summary>
        /// Returns Name, which is null for a resource made with the parameterless constructor until
        /// Name is set.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public ResourceCollection Children
        {
            get { return children; }
        }

        public Boolean ChildrenLoaded { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public List<ResourceColumn> Columns
        {
            get { return columns; }
        }

        public Boolean Expanded { get; set; }

        /// <summary>
        /// IsParent is a plain flag; nothing here derives it from the Children count.
        /// </summary>
        public Boolean IsParent { get; set; }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string ToolTip
        {
            get { return toolTip; }
            set { toolTip = value; }
        }

        public string Value
        {
            get { return val; }
            set { val = value; }
        }

        /// <summary>
        /// One shared instance made by the parameterless constructor, so its name and value start
        /// out null.
        /// </summary>
        internal static Resource Empty = new Resource();
    }
}
