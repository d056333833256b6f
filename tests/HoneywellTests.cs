/*
 * Tests the Honeywell label printer class by printing into a per-test printer folder and reading
 * back the single document that lands there. Each test builds a DataTable of object-typed columns,
 * calls one Print method with the column indexes, then checks that expected script fragments
 * appear in order and that page headers and footers appear the expected number of times. The
 * constructor must run first: it points WINSPOOL_DIR at the shared root, creates this test's
 * printer folder and fixes the culture that number formatting depends on.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Threading;
using Honeywell_Printer;
using Xunit;

// Each test prints onto its own printer folder of the stand-in spooler (stubs/) and reads back
// the document that reached it.
public class HoneywellTests
{
    /// <summary>
    /// Static, so every test instance shares one root folder; xUnit creates a new instance per
    /// test, so each PrinterName is fresh and each test reads only its own subfolder.
    /// </summary>
    private static readonly string Root = Path.Combine(Path.GetTempPath(), "winspool-" + Guid.NewGuid());
    private readonly Honeywell Printer = new Honeywell();
    private readonly string PrinterName = Guid.NewGuid().ToString();

    public HoneywellTests()
    {
        // The environment variable is process-wide, but every instance writes the same Root, so
        // setting it again in later tests changes nothing.
        Environment.SetEnvironmentVariable("WINSPOOL_DIR", Root);
        Directory.CreateDirectory(Path.Combine(Root, PrinterName));
        // Expected text such as "$ 1,234.50" assumes en-US group and decimal separators; another
        // culture would change the printed numbers.
        Thread.CurrentThread.CurrentCulture = CultureInfo.GetCultureInfo("en-US");
    }

    /// <summary>
    /// Makes one object column per cell of the first row (C0, C1, ...), so cells keep their own CLR
    /// types; that lets tests pass a string or decimal where the printer expects an int or double.
    /// </summary>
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

    /// <summary>
    /// Assert.Single fails on zero or several files, so any test that prints twice deletes the
    /// first document before printing again.
    /// </summary>
    private string Printed()
    {
        string[] Files = Directory.GetFiles(Path.Combine(Root, PrinterName));
        Assert.Single(Files);
        return File.ReadAllText(Files[0]);
    }

    private static int Count(string Script, string Part)
    {
        // Splitting on the part and subtracting one counts non-overlapping occurrences, e.g. "ab
        // ab" splits into three pieces, giving 2.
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
            // Searching resumes after the end of the previous match, so a part listed twice, such
            // as the same barcode, needs two separate occurrences.
            At = Found + Part.Length;
        }
    }

    /// <summary>
    /// Each two-across page row is expected to open with this header and close with LayoutFooter;
    /// the four-across and one-per-page layouts use the SetupHeader and SetupFooter pair instead.
    /// </summary>
    private const string Header84 = "<xpml><page quantity='1' pitch='84 mm'></xpml>";
    private const string LayoutFooter = "LAYOUT RUN \"tmp:LABEL1\"";
    private const string SetupHeader = "OPTIMIZE \"BATCH\" ON";
    private const string SetupFooter = "LAYOUT RUN \"\"";

    [Fact]
    public void Print40x25_PrintsPriceLabelsTwoAcross()
    {
        // Two items with one copy each fill exactly one row, so both labels share a single header
        // and footer, at x 175 and 505.
        DataTable DT = Table(new object[] { "111", "Hand Cream", 1234.5, 1 }, new object[] { "222", "Lip Balm", 0.5, 1 });

        Assert.True(Printer.Print40x25(PrinterName, DT, 0, 1, 2, 3));

        string Script = Printed();
        // 1234.5 must print as "$ 1,234.50" and 0.5 as "$ .50", with no leading zero.
        AssertInOrder(Script, Header84,
            "PP 175,5", "T$=\"$ 1,234.50\"", "T$=\"Hand Cream\"", "T$=\"111\"", "PP 175,165:", "PB \"111\"",
            "PP 505,5", "T$=\"$ .50\"", "T$=\"Lip Balm\"", "T$=\"222\"", "PP 505,165:", "PB \"222\"",
            LayoutFooter, "PF");
        Assert.Equal(1, Count(Script, Header84));
        Assert.Equal(1, Count(Script, LayoutFooter));
    }

    [Fact]
    public void Print40x25_F1_PrintsPhoneLabelsTwoAcross()
    {
        DataTable DT = Table(new object[] { "111", "Hand Cream", "012 345 678", 1 }, new object[] { "222", "Lip Balm", "099 888 777", 1 });

        Assert.True(Printer.Print40x25_F1(PrinterName, DT, 0, 1, 2, 3));

        string Script = Printed();
        AssertInOrder(Script, Header84,
            "PP 175,0", "T$=\"012 345 678\"", "PP 175,30", "T$=\"Hand Cream\"", "T$=\"111\"", "PP 175,165:", "PB \"111\"",
            "PP 505,0", "T$=\"099 888 777\"", "PP 505,30", "T$=\"Lip Balm\"", "T$=\"222\"", "PP 505,165:", "PB \"222\"",
            LayoutFooter);
        Assert.Equal(1, Count(Script, LayoutFooter));
    }

    [Fact]
    public void Print40x20_F1_PrintsCompanyLabelsTwoAcross()
    {
        // The third column is already text, so "USD 4.50" is expected to print exactly as given.
        DataTable DT = Table(new object[] { "111", "Hand Cream", "USD 4.50", 1 }, new object[] { "222", "Lip Balm", "USD 1.00", 1 });

        Assert.True(Printer.Print40x20_F1(PrinterName, "Beauty Shop", DT, 0, 1, 2, 3));

        string Script = Printed();
        AssertInOrder(Script, Header84,
            "PP 175,0", "T$=\"USD 4.50\"", "T$=\"111\"", "PP 175,83:", "PB \"111\"", "PP 175,73", "T$=\"Hand Cream\"", "PP 175,100", "T$=\"Beauty Shop\"",
            "PP 505,0", "T$=\"USD 1.00\"", "T$=\"222\"", "PP 505,83:", "PB \"222\"", "PP 505,73", "T$=\"Lip Balm\"", "PP 505,100", "T$=\"Beauty Shop\"",
            LayoutFooter);
        Assert.Equal(1, Count(Script, LayoutFooter));
    }

    [Fact]
    public void Print40x25_F2_PrintsTitledLabelsTwoAcrossAndCutsLongNames()
    {
        string Long = "Moisturising Hand Cream With Aloe";
        string Thirty = "Lip Balm Strawberry Extra Soft";
        // Long has 33 characters and is cut to its first 27 plus "..."; Thirty has exactly 30 and
        // prints whole, so the cut applies only above 30.
        DataTable DT = Table(new object[] { "111", "ID-1", Long, "4.50", 1 }, new object[] { "222", "ID-2", Thirty, "1.00", 1 });

        Assert.True(Printer.Print40x25_F2(PrinterName, DT, "Beauty Shop", 0, 1, 2, 3, 4));

        string Script = Printed();
        // Names carry two leading spaces and prices one trailing space in the expected text.
        AssertInOrder(Script, Header84,
            "PP 10,0", "T$=\"  " + Long.Substring(0, 27) + "...\"", "PP 330,25", "T$=\"4.50 \"", "PP 175,52", "T$=\"ID-1\"", "PB \"111\"", "PP 175,138", "T$=\"Beauty Shop\"",
            "PP 345,0", "T$=\"  " + Thirty + "\"", "PP 665,25", "T$=\"1.00 \"", "PP 505,52", "T$=\"ID-2\"", "PB \"222\"", "PP 505,138", "T$=\"Beauty Shop\"",
            LayoutFooter);
        Assert.Equal(1, Count(Script, LayoutFooter));
    }

    [Fact]
    public void Print25x15_F1_PrintsFourAcrossWithSetupAroundTheRow()
    {
        // Two copies of each of two items give four labels, filling one four-across row at x 140,
        // 340, 540 and 740.
        DataTable DT = Table(new object[] { "111", "ID-1", "Hand Cream", "4.50", 2 }, new object[] { "222", "ID-2", "Lip Balm", "1.00", 2 });

        Assert.True(Printer.Print25x15_F1(PrinterName, DT, "Beauty Shop", 0, 1, 2, 3, 4));

        string Script = Printed();
        AssertInOrder(Script, "SYSVAR(48) = 0", SetupHeader,
            "PP 140,0", "T$=\"111\"", "PP 140,75:", "PB \"111\"", "PP 140,78", "T$=\"ID-1\"",
            "PP 340,0", "T$=\"111\"", "PP 340,75:", "PB \"111\"", "PP 340,78", "T$=\"ID-1\"",
            "PP 540,0", "T$=\"222\"", "PP 540,75:", "PB \"222\"", "PP 540,78", "T$=\"ID-2\"",
            "PP 740,0", "T$=\"222\"", "PP 740,75:", "PB \"222\"", "PP 740,78", "T$=\"ID-2\"",
            SetupFooter, "PF");
        Assert.Equal(1, Count(Script, SetupHeader));
        Assert.Equal(1, Count(Script, SetupFooter));

        // Run from a folder that can't be written, as a program without a D: drive: the labels still print.
        File.Delete(Directory.GetFiles(Path.Combine(Root, PrinterName))[0]);
        string Folder = Environment.CurrentDirectory;
        // CurrentDirectory is process-wide, so the finally block restores it before any other test
        // can run in the wrong folder.
        Environment.CurrentDirectory = "/proc";
        try
        {
            Assert.True(Printer.Print25x15_F1(PrinterName, DT, "Beauty Shop", 0, 1, 2, 3, 4));
        }
        finally
        {
            Environment.CurrentDirectory = Folder;
        }
        // The second run must produce the same script byte for byte as the first.
        Assert.Equal(Script, Printed());
    }

    [Fact]
    public void Print30x20_F1_PrintsThreeAcrossOn100mmPages()
    {
        DataTable DT = Table(new object[] { "111", "ID-1", "Hand Cream", "4.50", 1 }, new object[] { "222", "ID-2", "Lip Balm", "1.00", 2 });

        // One copy of 111 and two of 222 fill the three slots of a single 100 mm row, 255 units
        // apart.
        Assert.True(Printer.Print30x20_F1(PrinterName, DT, "Beauty Shop", 0, 1, 2, 3, 4));

        string Script = Printed();
        AssertInOrder(Script, "<xpml><page quantity='1' pitch='100 mm'></xpml>", "KILL \"tmp:LABEL1\"",
            "PP 155,0", "T$=\"111\"", "PP 155,110:", "PB \"111\"", "PP 155,120", "T$=\"ID-1\"",
            "PP 410,0", "T$=\"222\"", "PP 410,110:", "PB \"222\"", "PP 410,120", "T$=\"ID-2\"",
            "PP 665,0", "T$=\"222\"", "PP 665,110:", "PB \"222\"", "PP 665,120", "T$=\"ID-2\"",
            LayoutFooter, "PF");
        Assert.Equal(1, Count(Script, LayoutFooter));
    }

    [Fact]
    public void Print50x30_F1_PrintsOneLabelAPageWithBothPricesWithoutUSD()
    {
        // One row with two copies: each copy is its own page inside a setup pair.
        DataTable DT = Table(new object[] { "111", "ID-1", "Hand Cream", "USD 4.50", "18,000", 2 });

        Assert.True(Printer.Print50x30_F1(PrinterName, DT, "Beauty Shop", 0, 1, 2, 3, 4, 5));

        string Script = Printed();
        string[] Label =
        {
            SetupHeader, "PP 215,0", "T$=\"111\"", "PP 215,110:", "PB \"111\"", "PP 215,110", "T$=\"Hand Cream\"",
            "PP 115,160", "T$=\"18,000\"", "PP 315,160", "T$=\"4.50\"", "PP 115,185", "T$=\"KHR\"", "PP 315,185", "T$=\"USD\"",
            "PP 15,160", "PL 400,3", SetupFooter
        };
        AssertInOrder(Script, Label);
        // Starting one character past the first SetupFooter skips it, so the whole label sequence
        // must appear a second time for the second copy.
        AssertInOrder(Script.Substring(Script.IndexOf(SetupFooter) + 1), Label);
        Assert.Equal(2, Count(Script, SetupHeader));
        Assert.Equal(2, Count(Script, SetupFooter));
        // The "USD " prefix must be removed from the price, with "USD" printed as a separate
        // caption.
        Assert.DoesNotContain("USD 4.50", Script);
    }

    [Fact]
    public void Test_PrintsTheFixedSamplePair()
    {
        // Test ignores any data and prints a fixed sample pair, two across on one row.
        Printer.Test(PrinterName);

        string Script = Printed();
        AssertInOrder(Script, Header84,
            "PP 175,0", "T$=\"USD50.05\"", "T$=\"5000019\"", "PB \"5000019\"", "T$=\"Sample Product 3ml\"", "T$=\"Sample Beauty Shop\"",
            "PP 505,0", "T$=\"USD50.05\"", "T$=\"5000019\"", "PB \"5000019\"", "T$=\"Sample Product 3ml\"", "T$=\"Sample Beauty Shop\"",
            LayoutFooter);
    }

    [Fact]
    public void ByteArrayToFile_ReplacesTheFileAndFailsOnAPathItCannotWrite()
    {
        string FileName = Path.Combine(Root, PrinterName, "bytes.bin");
        // Starting with a longer file shows that writing three bytes replaces the content instead
        // of leaving the old tail behind.
        File.WriteAllBytes(FileName, new byte[] { 9, 9, 9, 9, 9 });

        Assert.True(Printer.ByteArrayToFile(FileName, new byte[] { 1, 2, 3 }));
        Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(FileName));

        // A missing folder makes the method return false rather than throw.
        Assert.False(Printer.ByteArrayToFile(Path.Combine(Root, "no such folder", "bytes.bin"), new byte[] { 1 }));
    }

    [Fact]
    public void ImageToByte_GivesBmpBytesOfTheSameImage()
    {
        using (Bitmap Image = new Bitmap(7, 3))
        {
            byte[] Bytes = Honeywell.ImageToByte(Image);

            // BMP data starts with the ASCII signature "BM"; reloading it then checks that the 7x3
            // size survives.
            Assert.Equal("BM", System.Text.Encoding.ASCII.GetString(Bytes, 0, 2));
            using (Bitmap Loaded = new Bitmap(new MemoryStream(Bytes)))
            {
                Assert.Equal(Image.Size, Loaded.Size);
            }
        }
    }

    [Fact]
    public void GetString_ReadsTheRestOfTheStream()
    {
        MemoryStream Stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes("skip:label text"));
        // Position 5 skips "skip:", so GetString must read from the current position, not from the
        // start.
        Stream.Position = 5;

        Assert.Equal("label text", Honeywell.GetString(Stream));
    }

    [Fact]
    public void Copies_FillEachRowAcrossItems_ClosePartRows_AndZeroAddsNone()
    {
        // 2 across: 3 + 0 labels leave the second row with only its left label.
        DataTable Pairs = Table(new object[] { "111", "Hand Cream", 4.5, 3 }, new object[] { "222", "Lip Balm", 1.0, 0 });
        // Three copies plus zero give three labels: a full first row and a second row holding only
        // the left label; the zero-copy item must not appear at all.
        Assert.True(Printer.Print40x25(PrinterName, Pairs, 0, 1, 2, 3));
        string Script = Printed();
        AssertInOrder(Script, Header84, "PP 175,5", "PB \"111\"", "PP 505,5", "PB \"111\"", LayoutFooter,
            Header84, "PP 175,5", "PB \"111\"", LayoutFooter);
        Assert.Equal(2, Count(Script, LayoutFooter));
        Assert.DoesNotContain("222", Script);
        File.Delete(Directory.GetFiles(Path.Combine(Root, PrinterName))[0]);

        // 3 across: 4 labels leave one on the second row.
        DataTable Rows = Table(new object[] { "111", "ID-1", "Hand Cream", "4.50", 3 }, new object[] { "222", "ID-2", "Lip Balm", "1.00", 1 });
        // Three copies of 111 fill the row, ending at x 665, so 222 starts a new 100 mm page at
        // the left slot.
        Assert.True(Printer.Print30x20_F1(PrinterName, Rows, "Beauty Shop", 0, 1, 2, 3, 4));
        Script = Printed();
        AssertInOrder(Script, "PB \"111\"", "PB \"111\"", "PP 665,110:", "PB \"111\"", LayoutFooter, "pitch='100 mm'", "PP 155,110:", "PB \"222\"", LayoutFooter);
        Assert.Equal(2, Count(Script, LayoutFooter));
        File.Delete(Directory.GetFiles(Path.Combine(Root, PrinterName))[0]);

        // 4 across: 4 + 1 labels leave one on the second row.
        Rows.Rows[0][4] = 4;
        Assert.True(Printer.Print25x15_F1(PrinterName, Rows, "Beauty Shop", 0, 1, 2, 3, 4));
        Script = Printed();
        AssertInOrder(Script, "PP 740,75:", "PB \"111\"", SetupFooter, SetupHeader, "PP 140,75:", "PB \"222\"", SetupFooter);
        Assert.Equal(2, Count(Script, SetupFooter));
    }

    [Fact]
    public void WrongColumnTypes_ReturnFalseAndPrintNothing()
    {
        // Copies given as the string "2", then price as decimal 4.5m, are both rejected before
        // anything is sent, so no document file appears.
        Assert.False(Printer.Print40x25(PrinterName, Table(new object[] { "111", "Hand Cream", 4.5, "2" }), 0, 1, 2, 3));
        Assert.False(Printer.Print40x25(PrinterName, Table(new object[] { "111", "Hand Cream", 4.5m, 2 }), 0, 1, 2, 3));

        Assert.Empty(Directory.GetFiles(Path.Combine(Root, PrinterName)));
    }

    [Fact]
    public void UnknownPrinter_PrintMethodsReturnFalse_AndTestThrows()
    {
        string Unknown = "no such printer";
        // Six columns let each method pick the index types it needs: a double price at 3, a text
        // price at 4, copies at 5.
        DataTable DT = Table(new object[] { "111", "ID-1", "Hand Cream", 4.5, "1.00", 1 });

        Assert.False(Printer.Print40x25(Unknown, DT, 0, 2, 3, 5));
        Assert.False(Printer.Print40x25_F1(Unknown, DT, 0, 2, 4, 5));
        Assert.False(Printer.Print40x20_F1(Unknown, "Beauty Shop", DT, 0, 2, 4, 5));
        Assert.False(Printer.Print40x25_F2(Unknown, DT, "Beauty Shop", 0, 1, 2, 4, 5));
        Assert.False(Printer.Print25x15_F1(Unknown, DT, "Beauty Shop", 0, 1, 2, 4, 5));
        Assert.False(Printer.Print30x20_F1(Unknown, DT, "Beauty Shop", 0, 1, 2, 4, 5));
        Assert.False(Printer.Print50x30_F1(Unknown, DT, "Beauty Shop", 0, 1, 2, 4, 4, 5));

        // Unlike the Print methods, which return false, Test lets the spooler's Win32Exception
        // reach the caller with its native error code.
        Win32Exception Error = Assert.Throws<Win32Exception>(() => Printer.Test(Unknown));
        Assert.Equal(1801, Error.NativeErrorCode);
    }
}
