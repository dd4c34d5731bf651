/*
 * Exports the contents of a DataGrid, or a caller-supplied set of rows, to an .xls workbook or an
 * A4 landscape PDF. The constructor captures the grid's bound columns in display order. On export,
 * each row object is read by reflection through each column's binding path, producing string rows
 * that both writers share along with the header texts. The PDF writer paginates with fixed row
 * heights and repeats the header on every page. It uses a private font resolver that maps every
 * family to the SimHei font file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace SelbeVan.Ui
{
    /// <summary>
    /// ExportBgdWindow.xaml 的交互逻辑：把数据表格的列（表头与绑定的字段）和数据导出为Excel或PDF文件
    /// </summary>
    public partial class ExportBgdWindow : Window
    {
        /// <summary>
        /// 导出的列
        /// </summary>
        private readonly List<DataGridBoundColumn> columns;
        /// <summary>
        /// 导出的数据行
        /// </summary>
        private readonly IEnumerable items;

        /// <summary>
        /// 导出表格当前的数据
        /// </summary>
        /// <param name="dataGrid">导出的表格</param>
        public ExportBgdWindow(DataGrid dataGrid)
            : this(dataGrid, dataGrid.ItemsSource)
        {
        }

        /// <summary>
        /// 按表格的列导出items（如分页表格的全部数据）
        /// </summary>
        /// <param name="dataGrid">导出的表格</param>
        /// <param name="items">导出的数据行</param>
        public ExportBgdWindow(DataGrid dataGrid, IEnumerable items)
        {
            InitializeComponent();
            // Only bound columns take part, because values are read through their Binding;
            // template and other column types are dropped. Sorting by DisplayIndex follows any
            // column reordering the user made in the grid.
            this.columns = dataGrid.Columns.OfType<DataGridBoundColumn>().OrderBy(c => c.DisplayIndex).ToList();
            this.items = items;
            // The default save folder is the desktop; btnPath lets the user pick another.
            txtPath.Text = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // 标题由调用方在显示前设置，默认文件名取标题加日期
            txtName.Text = txtTitle.Text + DateTime.Now.ToString("yyyyMMdd");
        }

        /// <summary>
        /// DragMove throws when the left button is no longer pressed, hence the catch.
        /// </summary>
        private void Canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                this.DragMove();
            }
            catch (Exception ex)
            {
                new ResultMsgWindow(ex);
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 选择保存路径
        /// </summary>
        private void btnPath_Click(object sender, RoutedEventArgs e)
        {
            using (System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                dialog.SelectedPath = txtPath.Text;
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    txtPath.Text = dialog.SelectedPath;
                }
            }
        }

        /// <summary>
        /// 导出
        /// </summary>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // The name must be non-blank after trimming, and the folder must already exist. The
            // extension is added according to the chosen format.
            if (txtName.Text.Trim().Length == 0 || !Directory.Exists(txtPath.Text.Trim()))
            {
                new ResultMsgWindow("请填写文件名并选择存在的保存路径").ShowDialog();
                return;
            }
            try
            {
                // Convert.ToString turns a non-text header into its string form and a null header
                // into a blank.
                List<string> headers = columns.Select(c => Convert.ToString(c.Header)).ToList();
                List<List<string>> rows = GetRows();
                string fileName = Path.Combine(txtPath.Text.Trim(), txtName.Text.Trim());
                if (rbPdf.IsChecked == true)
                {
                    ExportPdf(fileName + ".pdf", txtTitle.Text, headers, rows);
                }
                else
                {
                    ExportExcel(fileName + ".xls", txtTitle.Text, headers, rows);
                }
                // The window closes before the success dialog appears, so the message is shown on
                // its own.
                this.Close();
                new ResultMsgWindow("导出成功").ShowDialog();
            }
            catch (Exception ex)
            {
                new ResultMsgWindow(ex);
            }
        }

        /// <summary>
        /// 按列绑定的字段取出每行的文字
        /// </summary>
        private List<List<string>> GetRows()
        {
            List<List<string>> rows = new List<List<string>>();
            if (items == null)
            {
                return rows;
            }
            // items may be any enumerable, such as the full data behind a paged grid.
            foreach (object item in items)
            {
                List<string> row = new List<string>();
                foreach (DataGridBoundColumn column in columns)
                {
                    Binding binding = column.Binding as Binding;
                    object value = null;
                    if (binding != null && binding.Path != null)
                    {
                        // Only a plain property name resolves. A nested path such as A.B or a
                        // missing property finds nothing, and the cell is left blank. The column's
                        // converter and string format are not applied, so values appear as their
                        // ToString.
                        value = item.GetType().GetProperty(binding.Path.Path)?.GetValue(item, null);
                    }
                    row.Add(Convert.ToString(value));
                }
                rows.Add(row);
            }
            return rows;
        }

        /// <summary>
        /// 导出Excel（.xls）：第一行为表头
        /// </summary>
        private static void ExportExcel(string fileName, string sheetName, List<string> headers, List<List<string>> rows)
        {
            HSSFWorkbook workbook = new HSSFWorkbook();
            ISheet sheet = workbook.CreateSheet(sheetName);
            IRow headerRow = sheet.CreateRow(0);
            for (int i = 0; i < headers.Count; i++)
            {
                headerRow.CreateCell(i).SetCellValue(headers[i]);
            }
            for (int r = 0; r < rows.Count; r++)
            {
                // Row 0 holds the headers, so data row r is written to sheet row r + 1.
                IRow row = sheet.CreateRow(r + 1);
                for (int i = 0; i < rows[r].Count; i++)
                {
                    row.CreateCell(i).SetCellValue(rows[r][i]);
                }
            }
            // FileMode.Create replaces an existing file with the same name.
            using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                workbook.Write(stream);
            }
        }

        #region 导出PDF
        /// <summary>
        /// PDF的页边距、行高、字号（单位：点）
        /// </summary>
        private const double PDF_MARGIN = 30;
        private const double PDF_ROW_HEIGHT = 18;
        private const double PDF_FONT_SIZE = 8;

        /// <summary>
        /// 导出PDF（A4横向）：标题、表头、数据行，列等宽，一页写满后换页并重复表头
        /// </summary>
        private static void ExportPdf(string fileName, string title, List<string> headers, List<List<string>> rows)
        {
            // The resolver is global to PDFsharp, so it is installed once and reused by later
            // exports. A resolver that is already set is left in place.
            if (GlobalFontSettings.FontResolver == null)
            {
                GlobalFontSettings.FontResolver = new ChineseFontResolver();
            }
            // The title is twice the body size: 16 points against 8.
            XFont titleFont = new XFont(ChineseFontResolver.FAMILY_NAME, PDF_FONT_SIZE * 2);
            XFont font = new XFont(ChineseFontResolver.FAMILY_NAME, PDF_FONT_SIZE);
            PdfDocument document = new PdfDocument();
            document.Info.Title = title;

            XGraphics gfx = null;
            double y = 0, columnWidth = 0;
            // Starting at -1 adds a pass with no data row, which creates the first page with its
            // title and header. An empty export therefore still produces a page, and gfx is never
            // null at the end.
            for (int r = -1; r < rows.Count; r++)
            {
                // A new page starts when the next row would cross the bottom margin. A4 landscape
                // is 842 by 595 points, so a row fits while y is at most 547. Page one starts data
                // at y = 84 after the 36-point title and the header, and holds 26 rows; later
                // pages start at 48 and hold 28.
                if (gfx == null || y + PDF_ROW_HEIGHT > gfx.PageSize.Height - PDF_MARGIN)
                {
                    if (gfx != null)
                    {
                        // The previous page's graphics are released before the next page is
                        // opened.
                        gfx.Dispose();
                    }
                    PdfPage page = document.AddPage();
                    page.Size = PdfSharp.PageSize.A4;
                    page.Orientation = PdfSharp.PageOrientation.Landscape;
                    gfx = XGraphics.FromPdfPage(page);
                    // Columns share the usable width evenly. Taking two 30-point margins from 842
                    // leaves 782, so 10 columns get 78.2 points each. Math.Max keeps a grid with
                    // no bound columns from dividing by zero.
                    columnWidth = (gfx.PageSize.Width - 2 * PDF_MARGIN) / Math.Max(headers.Count, 1);
                    y = PDF_MARGIN;
                    // Only the first page gets the title, which takes up two row heights.
                    if (document.PageCount == 1)
                    {
                        gfx.DrawString(title, titleFont, XBrushes.Black, new XRect(PDF_MARGIN, y, gfx.PageSize.Width - 2 * PDF_MARGIN, PDF_ROW_HEIGHT * 2), XStringFormats.Center);
                        y += PDF_ROW_HEIGHT * 2;
                    }
                    DrawPdfRow(gfx, font, headers, y, columnWidth, true);
                    y += PDF_ROW_HEIGHT;
                }
                if (r >= 0)
                {
                    DrawPdfRow(gfx, font, rows[r], y, columnWidth, false);
                    y += PDF_ROW_HEIGHT;
                }
            }
            // The last page's graphics are released before the document is saved.
            gfx.Dispose();
            document.Save(fileName);
        }

        /// <summary>
        /// 画一行单元格：边框加文字，文字超出单元格的部分剪掉
        /// </summary>
        private static void DrawPdfRow(XGraphics gfx, XFont font, List<string> cells, double y, double columnWidth, bool isHeader)
        {
            // Each row has one cell per exported column, so cell i lines up under header i.
            for (int i = 0; i < cells.Count; i++)
            {
                XRect cell = new XRect(PDF_MARGIN + i * columnWidth, y, columnWidth, PDF_ROW_HEIGHT);
                if (isHeader)
                {
                    // Header cells are filled light gray inside a black border; data cells get
                    // only the border.
                    gfx.DrawRectangle(XPens.Black, XBrushes.LightGray, cell);
                }
                else
                {
                    gfx.DrawRectangle(XPens.Black, cell);
                }
                // Saving and restoring the graphics state undoes the clip after each cell. Without
                // this, the clips would intersect and hide every later cell.
                XGraphicsState state = gfx.Save();
                gfx.IntersectClip(cell);
                // Text is inset 2 points on each side and centred vertically; anything wider than
                // the cell is cut off by the clip.
                gfx.DrawString(cells[i], font, XBrushes.Black, new XRect(cell.X + 2, cell.Y, cell.Width - 4, cell.Height), XStringFormats.CenterLeft);
                gfx.Restore(state);
            }
        }

        /// <summary>
        /// PDF中文字体：取Windows字体目录中的黑体（simhei.ttf）
        /// </summary>
        private class ChineseFontResolver : IFontResolver
        {
            public const string FAMILY_NAME = "SimHei";
            private const string FONT_FILE = "simhei.ttf";

            public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
            {
                // Every request resolves to the single SimHei face, whatever the family or the
                // bold and italic flags, so bold and italic text is not drawn differently.
                return new FontResolverInfo(FAMILY_NAME);
            }

            public byte[] GetFont(string faceName)
            {
                // The font file is read from the Windows fonts folder each time PDFsharp asks for
                // it. If simhei.ttf is absent, the read throws.
                return File.ReadAllBytes(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Fonts), FONT_FILE));
            }
        }
        #endregion
    }
}
