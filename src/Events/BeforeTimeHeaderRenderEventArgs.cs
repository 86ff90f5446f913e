/*
 * Wraps one time header cell for the BeforeTimeHeaderRender handler. BackgroundColor, InnerHTML
 * and ToolTip write straight through to the wrapped cell, so a handler's changes reach the
 * rendered header.
 */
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
		/// Visible is kept on this object, not on the cell, and starts as false because FromCell
		/// does not set it.
		/// </summary>
		public bool Visible { get; set; }
	}
}
