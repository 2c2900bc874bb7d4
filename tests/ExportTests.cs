/*
 * Checks the page's two exports against the grid after a search. The .xls workbook must hold the
 * grid's header and rows cell for cell. The JSON text file must list the same creators, in the
 * same order, with their invited flags. Export clicks a button, answers the save dialog with a
 * fresh temporary path and waits for the tip to confirm the save.
 */
using Newtonsoft.Json;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using 启动程序.Model.WeiXin;

namespace Sunny.UI.Demo.Tests
{
    [Collection("page")]
    public class ExportTests
    {
        private readonly PageFixture page;

        public ExportTests(PageFixture page)
        {
            this.page = page;
            page.NewServer();
            page.SetLicence();
        }

        private string Export(string button, string extension)
        {
            // A new GUID for each call keeps the two exports from writing to the same file.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + extension);
            this.page.Click(button);
            this.page.AnswerSaveDialog(path);
            this.page.WaitFor(() => this.page.Find<Label>("tip").Text == path + "资料保存成功", "the export");
            return path;
        }

        [Fact]
        public void Export_WritesTheCreatorsOfTheGridToWorkbookAndJson()
        {
            this.page.Search("1", new[] { "6033" });
            string[] nicknames = { "林小美", "穿搭日记Coco", "时尚先生Leo" };
            // The first two columns are left out of the comparison, and the header texts are put
            // in front as row 0 so they line up with the sheet's first row.
            string[][] grid = this.page.Ui(() => this.page.Grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells.Cast<DataGridViewCell>().Skip(2).Select(c => c.Value?.ToString() ?? "").ToArray())
                .Prepend(this.page.Grid.Columns.Cast<DataGridViewColumn>().Skip(2).Select(c => c.HeaderText).ToArray()).ToArray());

            ISheet sheet;
            using (FileStream file = File.OpenRead(this.Export("ExportBtn", ".xls")))
            {
                sheet = new HSSFWorkbook(file).GetSheetAt(0);
            }
            // LastRowNum is zero-based, so 3 means four rows: the header and three creators.
            Assert.Equal(3, sheet.LastRowNum);
            Assert.Equal(grid, Enumerable.Range(0, 4).Select(i => Enumerable.Range(2, grid[0].Length).Select(j => sheet.GetRow(i).GetCell(j).StringCellValue).ToArray()));
            Assert.Equal(nicknames, grid.Skip(1).Select(r => r[0]));

            List<Finder> finders = JsonConvert.DeserializeObject<List<Finder>>(File.ReadAllText(this.Export("JSONBtn", ".txt")));
            Assert.Equal(nicknames, finders.Select(f => f.finderNickname));
            // Only 穿搭日记Coco is marked invited in data.json, so only it exports with addCompare
            // true.
            Assert.Equal(new[] { false, true, false }, finders.Select(f => f.addCompare));
        }
    }
}
