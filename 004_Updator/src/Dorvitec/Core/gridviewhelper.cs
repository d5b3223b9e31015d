/*
 * Extension helpers that configure DataGridView behaviour: a read-only, single-row selection style
 * with column sizing on rebind, row numbers painted into the row headers, click-to-sort headers,
 * and export of the grid to a tab-separated file. Sorting runs through SetColumSortable, which
 * switches a column to programmatic sort mode and adds a header-click handler that flips the
 * column's sort glyph and then sorts. The two comparer classes read that glyph to choose their
 * direction, so the glyph must be set before sorting. SetSortable and SetDefaultStyle hook into
 * DataSourceChanged, so their effect repeats for each new data source. Export runs from
 * ShowDialog, which picks the file, to WriteGrid2XLS, which writes it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
namespace Dorvitec.Core
{
    public static class gridviewhelper
    {
        public static void SetDefaultStyle(this DataGridView dgv, bool autosizecolumn = true)
        {
            dgv.AllowUserToAddRows = false;
            dgv.AllowUserToDeleteRows = false;
            dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgv.MultiSelect = false;
            dgv.ReadOnly = true;
            if (autosizecolumn)
            {
                // Each call adds another handler. Sizing happens only when the data source
                // changes, not during this call.
                dgv.DataSourceChanged += (sender, e) => { dgv.AutoSizeColumn(); };
            }
        }
        public static void AutoSizeColumn(this DataGridView dgv)
        {
            // Columns are first sized to their content and their widths summed. Example: widths
            // 120, 80 and 150 give 350. In a 300-pixel grid that overflows and DisplayedCells is
            // used; in a 400-pixel grid, Fill stretches the columns over the free space.
            int total = 0;
            for (int i = 0; i < dgv.Columns.Count; i++)
            {
                dgv.AutoResizeColumn(i, DataGridViewAutoSizeColumnMode.AllCells);
                total += dgv.Columns[i].Width;
            }
            if (total > dgv.Size.Width)
            {
                dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.DisplayedCells;
            }
            else
            {
                dgv.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            }
        }

       
        public static void SetListStringAsDataSource(DataGridView dgv, IList<string> datas)
        {
            // Each string is wrapped in an object with a single Key property, so the grid binds
            // one column named Key that shows the string.
            dgv.DataSource = datas.Select(s => new { Key = s }).ToList();
        }

        //显示行号
        public static void AddRowIndex(this DataGridView dg)
        {
            // The one-based number is drawn into the row-header area after every row paint, so
            // RowIndex 0 shows 1. Because it comes from the row's current index, the numbers run
            // top to bottom even after a sort.
            dg.RowPostPaint += (sender, e) =>
        {
            DataGridView dgv = sender as DataGridView;
            string rowNum = (e.RowIndex + 1).ToString();
            using (StringFormat f = new StringFormat() { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            {
                Rectangle headerbounds = new Rectangle(e.RowBounds.Left, e.RowBounds.Top, dgv.RowHeadersWidth, e.RowBounds.Height);
                e.Graphics.DrawString(rowNum, dg.Font, SystemBrushes.ControlText, headerbounds, f);
            }
        };
        }


        public enum ESortType
        {
            EStringSort,
            EDoubleSort
        }
       public class DoubleDataGridViewComparer : System.Collections.IComparer
        {
            private DataGridViewColumn m_Column;
            public DoubleDataGridViewComparer(DataGridViewColumn p_Column)
            {
                m_Column = p_Column;
            }
            int System.Collections.IComparer.Compare(Object x, Object y)
            {
                if (m_Column == null) return -1;
                double  p,q;
                // The TryParse results are not checked. A cell that does not parse yields 0, so
                // "abc" compares equal to "0".
                bool xbool=double.TryParse(((DataGridViewRow)x).Cells[m_Column.Name].Value.ToString(),out p);
                bool ybool = double.TryParse(((DataGridViewRow)y).Cells[m_Column.Name].Value.ToString(),out q);
            
                // The glyph is read on every comparison, so the caller sets it before sorting.
                // Descending flips the sign, and any other glyph keeps ascending order.
                int compareResult = p.CompareTo(q);

                //谁是基准点？upward downward
                if (m_Column.HeaderCell.SortGlyphDirection == SortOrder.Descending)
                    return compareResult * -1;
                else
                    return compareResult;
            }
        }
     
        public class StringDataGridViewComparer : System.Collections.IComparer
        {
            private DataGridViewColumn m_Column;
            public StringDataGridViewComparer(DataGridViewColumn p_Column)
            {
                m_Column = p_Column;
            }
            int System.Collections.IComparer.Compare(Object x, Object y)
            {
                if (m_Column == null) return -1;

                string p = ((DataGridViewRow)x).Cells[m_Column.Name].Value.ToString();
                string  q = ((DataGridViewRow)y).Cells[m_Column.Name].Value.ToString();
                // string.CompareTo compares as culture-sensitive text, so "10" sorts before "9".
                // EDoubleSort gives numeric order.
                int compareResult = p.CompareTo(q);

                //谁是基准点？upward downward
                if (m_Column.HeaderCell.SortGlyphDirection == SortOrder.Descending)
                    return compareResult * -1;
                else
                    return compareResult;
            }
        }

        public static void SetColumSortable(this System.Windows.Forms.DataGridView dgv, string columnname, ESortType sorttype)
        {
            // Finds the first column whose Name matches exactly. An unknown name does nothing.
            int find = -1;
            for (int i = 0; i < dgv.Columns.Count; i++)
            {
                if (dgv.Columns[i].Name == columnname)
                {
                    find = i;
                    break;
                }
            }
            if (find == -1) return;
         
            SetColumSortable(dgv, find, sorttype);
          
        }
        public static void SetSortable(this System.Windows.Forms.DataGridView dgv)
        {
            // Runs on every rebind and gives every new column string sorting. Handlers from
            // earlier bindings stay attached and are skipped by the column check inside the click
            // handler.
            dgv.DataSourceChanged += (s, e) => {
                for (int i = 0; i < dgv.Columns.Count; i++)
                {
                    SetColumSortable(dgv, i, ESortType.EStringSort);
                }
            };
        }
        public static void  SetColumSortable(this System.Windows.Forms.DataGridView dgv, int columnindex, ESortType sorttype)
        {
            var column = dgv.Columns[columnindex];
            // Programmatic mode stops the grid from sorting on header clicks by itself, leaving
            // the decision to the handler below.
            column.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Programmatic;
            // The comparer is created once per call and tied to this column object.
            System.Collections.IComparer comparer = sorttype == ESortType.EDoubleSort
                ? (System.Collections.IComparer)new DoubleDataGridViewComparer(column)
                : new StringDataGridViewComparer(column);
            dgv.ColumnHeaderMouseClick += (sender, e) =>
            {
                // The click event is grid-wide, so each column's handler checks that the click
                // landed on its own column (e.X and e.Y are relative to the header cell, so the
                // event's column index tells), and that this column is still in the grid: a rebind
                // replaces the columns and their handlers are added again.
                if (e.ColumnIndex != columnindex || dgv.Columns[columnindex] != column) return;
                // If the column's SortMode is changed later, this handler stops acting.
                if (dgv.Columns[columnindex].SortMode != System.Windows.Forms.DataGridViewColumnSortMode.Programmatic)
                {
                    return;
                }
                SortOrder order = dgv.Columns[columnindex].HeaderCell.SortGlyphDirection;
                // None and Descending go to Ascending, and Ascending goes to Descending. So the
                // first click sorts ascending and each later click flips the order.
                switch (order)
                {

                    case System.Windows.Forms.SortOrder.Descending:
                    case System.Windows.Forms.SortOrder.None:
                        {
                            // The comparer reads the glyph while sorting, so it is set first.
                            dgv.Columns[columnindex].HeaderCell.SortGlyphDirection = System.Windows.Forms.SortOrder.Ascending;
                        }
                        break;

                    default:
                        {
                            dgv.Columns[columnindex].HeaderCell.SortGlyphDirection = System.Windows.Forms.SortOrder.Descending;
                        }
                        break;
                }
                // A bound grid refuses a comparer, so its data source sorts the column.
                if (dgv.DataSource != null)
                    dgv.Sort(column, column.HeaderCell.SortGlyphDirection == SortOrder.Descending ? ListSortDirection.Descending : ListSortDirection.Ascending);
                else
                    dgv.Sort(comparer);
            };
        }
        /// <summary>
        /// 导出表格到excel
        /// </summary>
        /// <param name="dgvBusinessQ"></param>
        public static bool  ShowDialog(System.Windows.Forms.DataGridView dgvBusinessQ)
        {
            // Returns false without a dialog for an empty grid, and false when the user cancels.
            // It returns true only after the file has been written.
            if (dgvBusinessQ.RowCount <= 0)
                return false;
            //保存文件对话框
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = "Execl files (*.xls)|*.xls";
                dialog.FilterIndex = 0;
                dialog.RestoreDirectory = true;
                // CreatePrompt asks the user before creating a file that does not yet exist.
                dialog.CreatePrompt = true;
                dialog.Title = "Export Excel File To";
                // The suggested name is today's date as eight digits: year, month and day.
                dialog.FileName = DateTime.Now.Date.ToString("yyyyMMdd");
                if (dialog.ShowDialog(dgvBusinessQ) != System.Windows.Forms.DialogResult.OK)
                {
                    return false;
                }
                Stream myStream = dialog.OpenFile();
                // Code page 0 selects the system's default encoding.
                StreamWriter sw = new StreamWriter(myStream, System.Text.Encoding.GetEncoding(0));
                try
                {
                    //调用导出函数将 gridview数据导出
                    WriteGrid2XLS(sw, true, dgvBusinessQ);
                    sw.Close();
                    myStream.Close();
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    // The finally block closes both streams whether writing succeeded or threw.
                    sw.Close();
                    myStream.Close();
                }
            }
            return true;
        }
        /// <summary>
        /// 将Grid导出到Excel文件类 参数1：StreamWriter 2:导出的行标题是否导出 
        /// </summary>
        public static void WriteGrid2XLS(StreamWriter sw, bool writehead, DataGridView grid)
        {
            // Each line is the cells joined by tabs, with no quoting. Example: headers Name and
            // Qty produce "Name\tQty", followed by one line per row in grid order.
            string values = "";
            //表头部分 如果要打印表头则输出
            if (writehead)
            {
                for (int i = 0; i < grid.ColumnCount; i++)
                {
                    if (i > 0)
                    {
                        values += "\t";
                    }
                    values += grid.Columns[i].HeaderText;
                }
                sw.WriteLine(values);
            }
            // Rows.Count includes every row, hidden ones too.
            for (int r = 0; r < grid.Rows.Count; r++)
            {
                values = "";
                for (int c = 0; c < grid.Columns.Count; c++)
                {
                    if (c > 0)
                    {
                        values += "\t";
                    }
                    // Each cell's ValueType is set to string before its value is read, so
                    // exporting also changes the grid's own cells.
                    grid.Rows[r].Cells[c].ValueType = typeof(string);
                    try
                    {
                        values += grid.Rows[r].Cells[c].Value.ToString();
                    }
                    catch (System.Exception)
                    {
                        // A null cell throws on ToString and is left empty: the cells "a", null,
                        // "c" produce "a\t\tc".
                        continue;
                    }
                }
                sw.WriteLine(values);
            }
        }


       
    }
}
