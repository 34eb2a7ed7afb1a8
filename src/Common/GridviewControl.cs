/*
 * Shows a GridView's column headers and its EmptyDataText when the grid has no rows and its data
 * source is empty, instead of leaving only the grid's own empty-data output. It builds a
 * header-like row from the column definitions and a single centred row holding EmptyDataText, then
 * puts both into the table control that the grid creates during DataBind. If the grid has no child
 * controls yet, it writes a JavaScript alert into the response instead. As a side effect, the
 * grid's EmptyDataRowStyle is overwritten with its HeaderStyle.
 */
using System.Collections;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Common
{
	public class GridviewControl
	{
		public GridviewControl()
		{
		}

		/// <summary>
		/// 如果数据源为空或者DataSource.Rows.Count小于1则显示模板内容
		/// </summary>
		public static void ShowNullTable(GridView grd)
		{
			// If any rows were rendered, the normal layout stays untouched.
			if (grd.Rows.Count > 0) return;
			// A DataView is unwrapped to its Table and a DataSet to its first table. For example,
			// a DataSet whose Tables[0] holds 3 rows returns before any change. Other sources are
			// checked as ICollection, and anything else, including null, is treated as empty.
			object data = grd.DataSource is DataView ? ((DataView)grd.DataSource).Table : grd.DataSource is DataSet ? ((DataSet)grd.DataSource).Tables[0] : grd.DataSource;
			if (data is DataTable ? ((DataTable)data).Rows.Count > 0 : data is ICollection && ((ICollection)data).Count > 0)
			{
				return;
			}
			// The row type is EmptyDataRow, so this row picks up the EmptyDataRowStyle that is set
			// below.
			GridViewRow row = new GridViewRow(-1, -1, DataControlRowType.EmptyDataRow, DataControlRowState.Normal);
			// Adds one cell per column, with the column's header text and each header style value
			// copied across.
			foreach (DataControlField dcField in grd.Columns)
			{
				TableCell cell = new TableCell();
				cell.Text = dcField.HeaderText;
				cell.Width = dcField.HeaderStyle.Width;
				cell.Height = dcField.HeaderStyle.Height;
				cell.ForeColor = dcField.HeaderStyle.ForeColor;
				cell.Font.Size = dcField.HeaderStyle.Font.Size;
				cell.Font.Name = dcField.HeaderStyle.Font.Name;
				cell.Font.Strikeout = dcField.HeaderStyle.Font.Strikeout;
				cell.Font.Underline = dcField.HeaderStyle.Font.Underline;
				cell.BackColor = dcField.HeaderStyle.BackColor;
				cell.VerticalAlign = dcField.HeaderStyle.VerticalAlign;
				cell.HorizontalAlign = dcField.HeaderStyle.HorizontalAlign;
				cell.CssClass = dcField.HeaderStyle.CssClass;
				cell.BorderColor = dcField.HeaderStyle.BorderColor;
				cell.BorderStyle = dcField.HeaderStyle.BorderStyle;
				cell.BorderWidth = dcField.HeaderStyle.BorderWidth;

				row.Cells.Add(cell);
			}
			// sty2 is the grid's own style object, so these assignments stay on the control.
			TableItemStyle sty = grd.HeaderStyle;
			TableItemStyle sty2 = grd.EmptyDataRowStyle;
			sty2.Width = sty.Width;
			sty2.Height = sty.Height;
			sty2.ForeColor = sty.ForeColor;
			sty2.Font.Size = sty.Font.Size;
			sty2.Font.Bold = sty.Font.Bold;
			sty2.Font.Name = sty.Font.Name;
			sty2.Font.Strikeout = sty.Font.Strikeout;
			sty2.Font.Underline = sty.Font.Underline;
			sty2.BackColor = sty.BackColor;
			sty2.VerticalAlign = sty.VerticalAlign;
			sty2.HorizontalAlign = sty.HorizontalAlign;
			sty2.CssClass = sty.CssClass;
			sty2.BorderColor = sty.BorderColor;
			sty2.BorderStyle = sty.BorderStyle;
			sty2.BorderWidth = sty.BorderWidth;
			// Controls[0] is the table that DataBind creates; without it there is nothing to
			// rewrite.
			if (grd.Controls.Count == 0)
			{
				grd.Page.Response.Write("<script language='javascript'>alert('必须在初始化表格类之前执行DataBind方法并设置EmptyDataText属性不为空!');</script>");
			}
			else
			{
				// Clearing removes the grid's default empty-data row before the header row goes in
				// at position 0.
				grd.Controls[0].Controls.Clear();
				grd.Controls[0].Controls.AddAt(0, row);
				// One cell spans every column (5 columns gives ColumnSpan 5) and shows
				// EmptyDataText at a fixed height of 100.
				GridViewRow row2 = new GridViewRow(0, 0, DataControlRowType.DataRow, DataControlRowState.Normal);
				row2.Cells.Add(new TableCell());
				row2.Cells[0].ColumnSpan = grd.Columns.Count;
				row2.Cells[0].HorizontalAlign = HorizontalAlign.Center;
				row2.Cells[0].Text = grd.EmptyDataText;
				row2.Cells[0].Height = 100;
				row2.Cells[0].Font.Bold = false;
				grd.Controls[0].Controls.Add(row2);
			}
		}
	}
}
