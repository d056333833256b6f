using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Threading;
using Honeywell_Printer;
using Xunit;

// Each test prints onto its own printer folder of the stand-in spooler (stubs/) and reads back
// the document that reached it.
public class HoneywellTests
{
    private static readonly string Root = Path.Combine(Path.GetTempPath(), "winspool-" + Guid.NewGuid());
    private readonly Honeywell Printer = new Honeywell();
    private readonly string PrinterName = Guid.NewGuid().ToString();

    public HoneywellTests()
    {
        Environment.SetEnvironmentVariable("WINSPOOL_DIR", Root);
        Directory.CreateDirectory(Path.Combine(Root, PrinterName));
        Thread.CurrentThread.CurrentCulture = CultureInfo.GetCultureInfo("en-US");
    }

    private static DataTable Table(params object[][] Rows)
    {
        DataTable DT = new DataTable();
        foreach (object Cell in Rows[0])
        {
            DT.Columns.Add("C" + DT.Columns.Count, typeof(object));
        }
        foreach (object[] Row in Rows)
        {
            DT.Rows.Add(Row);
        }
        return DT;
    }

    private string Printed()
    {
        string[] Files = Directory.GetFiles(Path.Combine(Root, PrinterName));
        Assert.Single(Files);
        return File.ReadAllText(Files[0]);
    }

    private static int Count(string Script, string Part)
    {
        return Script.Split(new[] { Part }, StringSplitOptions.None).Length - 1;
    }

    // Each part must follow the one before it in the script.
    private static void AssertInOrder(string Script, params string[] Parts)
    {
        int At = 0;
        foreach (string Part in Parts)
        {
            int Found = Script.IndexOf(Part, At, StringComparison.Ordinal);
            Assert.True(Found >= 0, "Not found in order: " + Part);
            At = Found + Part.Length;
        }
    }

    private const string Header84 = "<xpml><page quantity='1' pitch='84 mm'></xpml>";
    private const string LayoutFooter = "LAYOUT RUN \"tmp:LABEL1\"";

    [Fact]
    public void Print40x25_PrintsPriceLabelsTwoAcross()
    {
        DataTable DT = Table(new object[] { "111", "Hand Cream", 1234.5, 1 }, new object[] { "222", "Lip Balm", 0.5, 1 });

        Assert.True(Printer.Print40x25(PrinterName, DT, 0, 1, 2, 3));

        string Script = Printed();
        AssertInOrder(Script, Header84,
            "PP 175,5", "T$=\"$ 1,234.50\"", "T$=\"Hand Cream\"", "T$=\"111\"", "PP 175,165:", "PB \"111\"",
            "PP 505,5", "T$=\"$ .50\"", "T$=\"Lip Balm\"", "T$=\"222\"", "PP 505,165:", "PB \"222\"",
            LayoutFooter, "PF");
        Assert.Equal(1, Count(Script, Header84));
        Assert.Equal(1, Count(Script, LayoutFooter));
    }
}
