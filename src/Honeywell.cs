/*
 * Builds printer command text for labels that carry barcodes, item names and prices, taking its
 * values from DataTable rows, and sends the whole job as one string through
 * RawPrinterHelper.SendStringToPrinter. Each public Print method walks the rows and repeats each
 * row as many times as its copy column says. It groups consecutive labels into pages of two, three
 * or four columns, or one for the 50x30 layout, and wraps each page in a matching header and
 * footer builder. Private SubPrint methods emit the fields for one column position and differ
 * mainly in their x coordinates. A few separate helpers render text to a bitmap, convert images to
 * BMP bytes or to 1-bit monochrome, read a stream as text and write bytes to a file.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Data;
using System.Drawing.Imaging;

namespace Honeywell_Printer
{
    /// <summary>
    /// The class holds no fields, so calls share no state. Each public Print method builds its
    /// whole command string in a local variable and sends it once. The Print methods return false
    /// instead of throwing when anything inside their try block fails, including a bad column
    /// index, a wrong column type or an exception from the send.
    /// </summary>
    public class Honeywell
    {
        #region F1
        ///Print Setting Function

        private string Header()
        {
            // Opens one page. It writes an xpml page tag with quantity 1 and an 84 mm pitch, then
            // CLL, an INPUT OFF/ON bracket around FORMAT INPUT, and LAYOUT INPUT naming
            // tmp:LABEL1. Everything appended after this, up to Footer's LAYOUT END, is sent
            // inside that layout. Each Header call must therefore be followed by exactly one
            // Footer call before the next Header.
            string TheString = "";
            TheString += "<xpml><page quantity='1' pitch='84 mm'></xpml>" + Environment.NewLine;
            TheString += "CLL" + Environment.NewLine;
            TheString += "INPUT OFF" + Environment.NewLine;
            TheString += "FORMAT INPUT \"#\",\"@\",\"&\"" + Environment.NewLine;
            TheString += "INPUT ON" + Environment.NewLine;
            TheString += "INPUT ON" + Environment.NewLine;
            TheString += "LAYOUT INPUT \"tmp:LABEL1\"" + Environment.NewLine;

            return TheString;
        }

        /// <summary>
        /// Closes the page opened by Header with LAYOUT END, LAYOUT RUN on the same tmp:LABEL1
        /// name, PF and INPUT OFF. The layout name here must match the one in Header, or the run
        /// would refer to a different layout than the one just sent.
        /// </summary>
        private string Footer()
        {
            string TheString = "";
            TheString += "LAYOUT END" + Environment.NewLine;
            TheString += "LAYOUT RUN \"tmp:LABEL1\"" + Environment.NewLine;
            TheString += "PF" + Environment.NewLine;
            TheString += "INPUT OFF" + Environment.NewLine;
            // These closing tags end both the page and the job marker. The Print methods append
            // this once per page, so a job of several pages carries one end marker per page.
            TheString += "<xpml></page></xpml><xpml><end/></xpml>" + Environment.NewLine;
            return TheString;
        }


        /// <summary>
        /// Alternative page opener used by the 25x15 and 50x30 layouts. It starts no LAYOUT INPUT,
        /// so it has to be paired with Footer_New rather than Footer.
        /// </summary>
        private string Header_New()
        {
            string TheString = "";
            TheString += "<xpml><page quantity='0' pitch='84 mm'></xpml>" + Environment.NewLine;
            TheString += "INPUT OFF" + Environment.NewLine;
            TheString += "VERBOFF" + Environment.NewLine;
            TheString += "INPUT ON" + Environment.NewLine;
            TheString += "SYSVAR(48) = 0" + Environment.NewLine;
            // Each ERROR line pairs a numeric code with the message text given in its quotes.
            TheString += "ERROR 15,\"FONT NOT FOUND\"" + Environment.NewLine;
            TheString += "ERROR 18,\"DISK FULL\"" + Environment.NewLine;
            TheString += "ERROR 26,\"PARAMETER TOO LARGE\"" + Environment.NewLine;
            TheString += "ERROR 27,\"PARAMETER TOO SMALL\"" + Environment.NewLine;
            TheString += "ERROR 37,\"CUTTER DEVICE NOT FOUND\"" + Environment.NewLine;
            TheString += "ERROR 1003,\"FIELD OUT OF LABEL\"" + Environment.NewLine;
            TheString += "SYSVAR(35)=0" + Environment.NewLine;

            // A setup file is written on the printer's tmp: device with OPEN, PRINT# and CLOSE,
            // applied by SETUP and then removed by KILL. The file must be closed before SETUP uses
            // it and deleted only afterwards, so these lines have to keep this order.
            TheString += "OPEN \"tmp:setup.sys\" FOR OUTPUT AS #1" + Environment.NewLine;
            TheString += "PRINT#1,\"Printing,Media,Print Area,Media Margin (X),0\"" + Environment.NewLine;
            TheString += "PRINT#1,\"Printing,Media,Clip Default,On\"" + Environment.NewLine;
            TheString += "CLOSE #1" + Environment.NewLine;

            TheString += "SETUP \"tmp:setup.sys\"" + Environment.NewLine;
            TheString += "KILL \"tmp:setup.sys\"" + Environment.NewLine;

            TheString += "CLIP ON" + Environment.NewLine;
            TheString += "CLIP BARCODE ON" + Environment.NewLine;
            TheString += "LBLCOND 3,2" + Environment.NewLine;

            // Ends the first xpml page, which was opened with quantity 0, and opens a second page
            // with quantity 1 in the same string. Footer_New's closing tags therefore belong to
            // this second page.
            TheString += "<xpml></page></xpml><xpml><page quantity='1' pitch='84 mm'></xpml>" +
                "CLL" + Environment.NewLine;
            TheString += "OPTIMIZE \"BATCH\" ON" + Environment.NewLine;

            return TheString;
        }

        /// <summary>
        /// Closes a page begun by Header_New with LAYOUT RUN on an empty name, PF and PRINT KEY
        /// OFF, then the xpml page and end tags. It has no LAYOUT END, to match Header_New's lack
        /// of LAYOUT INPUT.
        /// </summary>
        private string Footer_New()
        {
            string TheString = "";
            TheString += "LAYOUT RUN \"\"" + Environment.NewLine;
            TheString += "PF" + Environment.NewLine;
            TheString += "PRINT KEY OFF" + Environment.NewLine;
            TheString += "<xpml></page></xpml><xpml><end/></xpml>" + Environment.NewLine;
            return TheString;
        }


        /// <summary>
        /// Prints two-across 40x25 labels showing price, item name and barcode. Every Index
        /// argument is a column position in DT. NumberOfCopy is also a column index: it names the
        /// column holding each row's copy count, and is not a count itself. Labels fill the left
        /// column and then the right column of each page in row order. Returns true once the send
        /// call returns, and false if any step throws.
        /// </summary>
        public bool Print40x25(string PrinterName, DataTable DT, int BarcodeIndex, int ItemNameIndex, int PriceIndex,
            int NumberOfCopy)
        {
            try
            {
                // The job text builds up here. With an empty table, or zero copies on every row,
                // it stays empty, an empty string is still sent, and the method returns true.
                string PS = "";
                // LabelNumber counts labels across all rows, not within one row. A row's copies
                // can therefore be split across pages, continuing in the right column when the
                // previous row ended on the left.
                int LabelNumber = 1;
                // True while a page opened by Header has not yet been closed by Footer. The check
                // after the loop relies on it.
                bool Footerable = false;
                foreach (DataRow Row in DT.Rows)
                {
                    // This cast is an unboxing conversion, so the copy column must hold Int32
                    // values. A long, decimal, string or DBNull cell throws InvalidCastException,
                    // and the method returns false with nothing sent.
                    int nCopy = (int)Row[NumberOfCopy];
                    
                    // A copy count of zero or less runs this loop zero times, so the row prints
                    // nothing and LabelNumber does not advance.
                    for (int i = 1; i <= nCopy; i++)
                    {
                        // Odd label numbers open a new page in the left column; even ones fill the
                        // right column and close the page. For two rows with 2 and 1 copies,
                        // labels 1 and 2 share page one and label 3 opens page two alone.
                        if (LabelNumber % 2 == 1)
                        {
                            PS += Header();
                            // Price is unboxed as a double, so the price column must be of type
                            // Double. A decimal or string column throws and the whole job is
                            // abandoned.
                            PS += SubPrint40x25_1(Row[BarcodeIndex].ToString(), Row[ItemNameIndex].ToString(), (double)Row[PriceIndex]);
                            Footerable = true;
                        }
                        else
                        {
                            PS += SubPrint40x25_2(Row[BarcodeIndex].ToString(), Row[ItemNameIndex].ToString(), (double)Row[PriceIndex]);
                            PS += Footer();
                            Footerable = false;
                        }
                        LabelNumber++;
                    }
                }

                // When the last label used an odd number, its page is still open. In the 2-plus-1
                // example label 3 leaves Footerable true, and this writes the footer that the loop
                // never wrote.
                if (Footerable == true)
                {
                    PS += Footer();
                }

                // Nothing reaches the printer until the full string is built. A bad index or cast
                // on any row means no labels print at all, rather than a partial job.
                RawPrinterHelper.SendStringToPrinter(PrinterName, PS);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Emits the left-column fields of one label at x 175: the price, item name and barcode
        /// text as three PRBOX fields at y 5, 30 and 65, then a Code 128 symbol at y 165. Each text
        /// field repeats one pattern: position, font, size, slant, direction and alignment, then
        /// the text is assigned to the printer variable T$ and PRBOX prints it.
        /// </summary>
        private string SubPrint40x25_1(string Barcode, string ItemName, double Price)
        {
            try
            {
                string PS = "";
                PS += "PP 175,5" + Environment.NewLine;
                PS += "FT \"Segoe UI Bold\"" + Environment.NewLine;
                PS += "FONTSIZE 12" + Environment.NewLine;
                PS += "FONTSLANT 0" + Environment.NewLine;
                PS += "DIR 1" + Environment.NewLine;
                PS += "ALIGN 8" + Environment.NewLine;
                // Formatting uses the current culture's group and decimal separators after a
                // literal dollar sign. For example, 1234.5 becomes "$ 1,234.50". Because the
                // pattern starts with # signs, 0.5 becomes "$ .50", with no zero before the point.
                PS += "T$=\"" + Price.ToString("$ #,###.00") + "\"" + Environment.NewLine;
                // The C# escape "\\n" sends two characters, a backslash and the letter n, not a
                // newline. The same PRBOX argument tail appears on every text field in this class.
                PS += "PRBOX 40,320,0,T$,0,0,\"\\n\", \"\"" + Environment.NewLine;

                PS += "PP 175,30" + Environment.NewLine;
                PS += "FT \"Segoe UI\"" + Environment.NewLine;
                PS += "FONTSIZE 8" + Environment.NewLine;
                PS += "FONTSLANT 0" + Environment.NewLine;
                PS += "DIR 1" + Environment.NewLine;
                PS += "ALIGN 8" + Environment.NewLine;
                PS += "T$=\"" + ItemName + "\"" + Environment.NewLine;
                PS += "PRBOX 35,320,0,T$,0,0,\"\\n\", \"\"" + Environment.NewLine;

                PS += "PP 175,65" + Environment.NewLine;
                PS += "FT \"Segoe UI Bold\"" + Environment.NewLine;
                PS += "FONTSIZE 6" + Environment.NewLine;
                PS += "FONTSLANT 0" + Environment.NewLine;
                PS += "DIR 1" + Environment.NewLine;
                PS += "ALIGN 8" + Environment.NewLine;
                PS += "T$=\"" + Barcode + "\"" + Environment.NewLine;
                PS += "PRBOX 20,320,0,T$,0,0,\"\\n\", \"\"" + Environment.NewLine;

                // Position, direction, alignment, the BARSET settings and the PB print command are
                // joined with colons on one line. The same Barcode string feeds both the text
                // field at y 65 and the symbol.
                PS += "PP 175,165:DIR 1:ALIGN 8:BARSET \"CODE128\",1,1,1,85:PB \"" + Barcode + "\"" + Environment.NewLine;

                return PS;
            }
            catch
            {
                // If an exception occurs here, the label contributes no fields, but the caller
                // still writes the Header or Footer around it, so the page goes out without that
                // label's content.
                return "";
            }

        }

        /// <summary>
        /// Right-column counterpart of SubPrint40x25_1. The commands are identical except that
        /// every x coordinate moves from 175 to 505, a shift of 330. Any change to fonts or y
        /// positions has to be made in both methods.
        /// </summary>
        private string SubPrint40x25_2(string Barcode, string ItemName, double Price)
        {
            try
            {
                string PS = "";
                PS += "PP 505,5" + Environment.NewLine;
                PS += "FT \"Segoe UI Bold\"" + Environment.NewLine;
                PS += "FONTSIZE 12" + Environment.NewLine;
                PS += "FONTSLANT 0" + Environment.NewLine;
                PS += "DIR 1" + Environment.NewLine;
                PS += "ALIGN 8" + Environment.NewLine;
                PS += "T$=\"" + Price.ToString("$ #,###.00") + "\"" + Environment.NewLine;
                PS += "PRBOX 40,320,0,T$,0,0,\"\\n\", \"\"" + Environment.NewLine;

                PS += "PP 505,30" + Environment.NewLine;
                PS += "FT \"Segoe UI\"" + Environment.NewLine;
                PS += "FONTSIZE 8" + Environment.NewLine;
                PS += "FONTSLANT 0" + Environment.NewLine;
                PS += "DIR 1" + Environment.NewLine;
                PS += "ALIGN 8" + Environment.NewLine;
                PS += "T$=\"" + ItemName + "\"" + Environment.NewLine;
                PS += "PRBOX 35,320,0,T$,0,0,\"\\n\", \"\"" + Environment.NewLine;

                PS += "PP 505,65" + Environment.NewLine;
                PS += "FT \"Segoe UI Bold\"" + Environment.NewLine;
                PS += "FONTSIZE 6" + Environment.NewLine;
                PS += "FONTSLANT 0" + Environment.NewLine;
                PS += "DIR 1" + Environment.NewLine;
                PS += "ALIGN 8" + Environment.NewLine;
                PS += "T$=\"" + Barcode + "\"" + Environment.NewLine;
                PS += "PRBOX 20,320,0,T$,0,0,\"\\n\", \"\"" + Environment.NewLine;

                PS += "PP 505,165:DIR 1:ALIGN 8:BARSET \"CODE128\",1,1,1,85:PB \"" + Barcode + "\"" + Environment.NewLine;

                return PS;
            }
            catch
            {
                return "";
            }

        }

        /// <summary>
        /// Uses the same two-across pairing as Print40x25. The third value comes from TelIndex and
        /// is read with ToString, so that column may be of any type, and a DBNull cell prints as an
        /// empty string.
        /// </summary>
        public bool Print40x25_F1(string PrinterName, DataTable DT, int BarcodeIndex, int ItemNameIndex, int TelIndex,
            int NumberOfCopy)
        {
            try
            {
                string PS = "";
                int LabelNumber = 1;
                bool Footerable = false;
                foreach (DataRow Row in DT.Rows)
                {
                    int nCopy = (int)Row[NumberOfCopy];
                    
                    for (int i = 1; i <= nCopy; i++)
                    {
                        if (LabelNumber % 2 == 1)
                        {
                            PS += Header();
                            PS += SubPrint40x25_1_F1(Row[BarcodeIndex].ToString(), Row[ItemNameIndex].ToString(), Row[TelIndex].ToString());
                            Footerable = true;
                        }
                        else
                        {
                            // Even label number: fills the right column and closes the page,
                            // exactly as in Print40x25.
                            PS += SubPrint40x25_2_F1(Row[BarcodeIndex].ToString(), Row[ItemNameIndex].ToString(), Row[TelIndex].ToString());
                            PS += Footer();
                            Footerable = false;
                        }
                        LabelNumber++;
                    }
                }

                if (Footerable == true)
                {
                    PS += Footer();
                }

                RawPrinterHelper.SendStringToPrinter(PrinterName, PS);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Left-column label with the Tel text at the top (y 0, ALIGN 5, where the other fields use
        /// ALIGN 8), followed by the item name, the barcode text and the barcode symbol at the same
        /// positions as SubPrint40x25_1.
        /// </summary>
        private string SubPrint40x25_1_F1(string Barcode, string ItemName, string Tel)
        {
            try
            {
                string PS = "";
                PS += "PP 175,0" + Environment.NewLine;
                PS += "FT \"Segoe UI\"" + Environment.NewLine;
                PS += "FONTSIZE 8" + Environment.NewLine;
                PS += "FONTSLANT 0" + Environment.NewLine;
                PS += "DIR 1" + Environment.NewLine;
                PS += "ALIGN 5" + Environment.NewLine;
                PS += "T$=\"" + Tel + "\"" + Environment.NewLine;
                PS += "PRBOX 40,320,0,T$,0,0,\"\\n\", \"\"" + Environment.NewLine;

                PS += "PP 175,30" + Environment.NewLine;
                PS += "FT \"Segoe UI\"" + Environment.NewLine;
                PS += "FONTSIZE 8" + Environment.NewLine;
                PS += "FONTSLANT 0" + Environment.NewLine;
                PS += "DIR 1" + Environment.NewLine;
                PS += "ALIGN 8" + Environment.NewLine;
                PS += "T$=\"" + ItemName + "\"" + Environment.NewLine;
                PS += "PRBOX 35,320,0,T$,0,0,\"\\n\", \"\"" + Environment.NewLine;

                PS += "PP 175,65" + Environment.NewLine;
                PS += "FT \"Segoe UI Bold\"" + Environment.NewLine;
                PS += "FONTSIZE 6" + Environment.NewLine;
                PS += "FONTSLANT 0" + Environment.NewLine;
                PS += "DIR 1" + Environment.NewLine;
                PS += "ALIGN 8" + Environment.NewLine;
                PS += "T$=\"" + Barcode + "\"" + Environment.NewLine;
                PS += "PRBOX 20,320,0,T$,0,0,\"\\n\", \"\"" + Environment.NewLine;

                PS += "PP 175,165:DIR 1:ALIGN 8:BARSET \"CODE128\",1,1,1,85:PB \"" + Barcode + "\"" + Environment.NewLine;

                return PS;
            }
            catch
            {
                return "";
            }

        }

        /// <summary>
        /// Right-column version of SubPrint40x25_1_F1, with x 505 in place of 175 on every field.
        /// </summary>
        private string SubPrint40x25_2_F1(string Barcode, string ItemName, string Tel)
        {
            try
            {
                string PS = "";
                PS += "PP 505,0" + Environment.NewLine;
                PS += "FT \"Segoe UI\"" + Environment.NewLine;
                PS += "FONTSIZE 8" + Environment.NewLine;
                PS += "FONTSLANT 0" + Environment.NewLine;
                PS += "DIR 1" + Environment.NewLine;
                PS += "ALIGN 5" + Environment.NewLine;
                PS += "T$=\"" + Tel + "\"" + Environment.NewLine;
                PS += "PRBOX 40,320,0,T$,0,0,\"\\n\", \"\"" + Environment.NewLine;

                PS += "PP 505,30" + Environment.NewLine;
                PS += "FT \"Segoe UI\"" + Environment.NewLine;
                PS += "FONTSIZE 8" + Environment.NewLine;
                PS += "FONTSLANT 0" + Environment.NewLine;
                PS += "DIR 1" + Environment.NewLine;
                PS += "ALIGN 8" + Environment.NewLine;
                PS += "T$=\"" + ItemName + "\"" + Environment.NewLine;
                PS += "PRBOX 35,320,0,T$,0,0,\"\\n\", \"\"" + Environment.NewLine;

                PS += "PP 505,65" + Environment.NewLine;
                PS += "FT \"Segoe UI Bold\"" + Environment.NewLine;
                PS += "FONTSIZE 6" + Environment.NewLine;
                PS += "FONTSLANT 0" + Environment.NewLine;
                PS += "DIR 1" + Environment.NewLine;
                PS += "ALIGN 8" + Environment.NewLine;
                PS += "T$=\"" + Barcode + "\"" + Environment.NewLine;
                PS += "PRBOX 20,320,0,T$,0,0,\"\\n\", \"\"" + Environment.NewLine;

                PS += "PP 505,165:DIR 1:ALIGN 8:BARSET \"CODE128\",1,1,1,85:PB \"" + Barcode + "\"" + Environment.NewLine;

                return PS;
            }
            catch
            {
                return "";
            }

        }

        /// <summary>
        /// Prints two-across 40x20 labels. CompanyName is the same text on every label. The price
        /// is read with ToString, so it prints exactly as the column value formats under the
        /// current culture, with none of the currency pattern Print40x25 applies.
        /// </summary>
        public bool Print40x20_F1(string PrinterName, string CompanyName, DataTable DT, int BarcodeIndex, int ItemNameIndex, int PriceIndex,
            int NumberOfCopy)
        {
            try
            {
                string PS = "";
                int LabelNumber = 1;
                bool Footerable = false;
                foreach (DataRow Row in DT.Rows)
                {
                    // As in the other Print methods, the copy column must unbox to Int32 or the
                    // whole job returns false.
                    int nCopy = (int)Row[NumberOfCopy];
                    for (int i = 1; i <= nCopy; i++)
                    {
                        if (LabelNumber % 2 == 1)
                        {
                            PS += Header();
                            PS += SubPrint40x20_1_F1(CompanyName, Row[BarcodeIndex].ToString(), 
                                Row[ItemNameIndex].ToString(), Row[PriceIndex].ToString());
                            Footerable = true;
                        }
                        else
                        {
                            PS += SubPrint40x20_2_F1(CompanyName, Row[BarcodeIndex].ToString(), 
                                Row[ItemNameIndex].ToString(), Row[PriceIndex].ToString());
                            PS += Footer();
                            Footerable = false;
                        }
                        LabelNumber++;
                    }
                }

                if (Footerable == true)
                {
                    PS += Footer();
                }

                RawPrinterHelper.SendStringToPrinter(PrinterName, PS);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Left label at x 175. From the top down it holds the price at y 0, the barcode text at y
        /// 28, the item name at y 73, the barcode symbol at y 83 and the company name at y 100.
        /// BARSET here ends in 35, where the 40x25 layouts use 85.
        /// </summary>
        private string SubPrint40x20_1_F1(string CompanyName, string Barcode, string ItemName, string Price)
        {
            try
            {
                string PS = "";
                PS += "PP 175,0" + Environment.NewLine;
                PS += "FT \"Segoe UI Bold\"" + Environment.NewLine;
                PS += "FONTSIZE 8" + Environment.NewLine;
                PS += "FONTSLANT 0" + Environment.NewLine;
                PS += "DIR 1" + Environment.NewLine;
                PS += "ALIGN 5" + Environment.NewLine;
                PS += "T$=\"" + Price + "\"" + Environment.NewLine;
                PS += "PRBOX 35,320,0,T$,0,0,\"\\n\", \"\"" + Environment.NewLine;

                PS += "PP 175,28" + Environment.NewLine;
                PS += "FT \"Segoe UI Bold\"" + Environment.NewLine;
                PS += "FONTSIZE 6" + Environment.NewLine;
                PS += "FONTSLANT 0" + Environment.NewLine;
                PS += "DIR 1" + Environment.NewLine;
                PS += "ALIGN 8" + Environment.NewLine;
                PS += "T$=\"" + Barcode + "\"" + Environment.NewLine;
                PS += "PRBOX 23,320,0,T$,2,0,\"\\n\", \"\"" + Environment.NewLine;

                // The symbol is emitted before the item name even though its y of 83 is below the
                // name's 73. The command order in this string therefore does not follow the
                // vertical order on the label.
                PS += "PP 175,83:DIR 1:ALIGN 8:BARSET \"CODE128\",1,1,1,35:PB \"" + Barcode + "\"" + Environment.NewLine;
                PS += "PP 175,73" + Environment.NewLine;
                PS += "FT \"Segoe UI Bold\"" + Environment.NewLine;
                PS += "FONTSIZE 5" + Environment.NewLine;
                PS += "FONTSLANT 0" + Environment.NewLine;
                PS += "DIR 1" + Environment.NewLine;
                PS += "ALIGN 8" + Environment.NewLine;
                PS += "T$=\"" + ItemName + "\"" + Environment.NewLine;
                PS += "PRBOX 35,320,0,T$,0,0,\"\\n\", \"\"" + Environment.NewLine;

                PS += "PP 175,100" + Environment.NewLine;
                PS += "FT \"Segoe UI Bold\"" + Environment.NewLine;
                PS += "FONTSIZE 8" + Environment.NewLine;
                PS += "FONTSLANT 0" + Environment.NewLine;
                PS += "DIR 1" + Environment.NewLine;
                PS += "ALIGN 8" + Environment.NewLine;
                PS += "T$=\"" + CompanyName + "\"" + Environment.NewLine;
                PS += "PRBOX 35,320,0,T$,0,0,\"\\n\", \"\"" + Environment.NewLine;

                return PS;
            }
            catch
            {
                return "";
            }

        }

        /// <summary>
        /// Right-column copy of SubPrint40x20_1_F1, with every x moved from 175 to 505.
        /// </summary>
        private string SubPrint40x20_2_F1(string CompanyName, string Barcode, string ItemName, string Price)
        {
            try
            {
                string PS = "";
                PS += "PP 505,0" + Environment.NewLine;
                PS += "FT \"Segoe UI Bold\"" + Environment.NewLine;
                PS += "FONTSIZE 8" + Environment.NewLine;
                PS += "FONTSLANT 0" + Environment.NewLine;
                PS += "DIR 1" + Environment.NewLine;
                PS += "ALIGN 5" + Environment.NewLine;
                PS += "T$=\"" + Price + "\"" + Environment.NewLine;
                PS += "PRBOX 35,320,0,T$,0,0,\"\\n\", \"\"" + Environment.NewLine;

                PS += "PP 505,28" + Environment.NewLine;
                PS += "FT \"Segoe UI Bold\"" + Environment.NewLine;
                PS += "FONTSIZE 6" + Environment.NewLine;
                PS += "FONTSLANT 0" + Environment.NewLine;
                PS += "DIR 1" + Environment.NewLine;
                PS += "ALIGN 8" + Environment.NewLine;
                PS += "T$=\"" + Barcode + "\"" + Environment.NewLine;
                PS += "PRBOX 23,320,0,T$,0,0,\"\\n\", \"\"" + Environment.NewLine;

                PS += "PP 505,83:DIR 1:ALIGN 8:BARSET \"CODE128\",1,1,1,35:PB \"" + Barcode + "\"" + Environment.NewLine;
                PS += "PP 505,73" + Environment.NewLine;
                PS += "FT \"Segoe UI Bold\"" + Environment.NewLine;
                PS += "FONTSIZE 5" + Environment.NewLine;
                PS += "FONTSLANT 0" + Environment.NewLine;
                PS += "DIR 1" + Environment.NewLine;
                PS += "ALIGN 8" + Environment.NewLine;
                PS += "T$=\"" + ItemName + "\"" + Environment.NewLine;
                PS += "PRBOX 35,320,0,T$,0,0,\"\\n\", \"\"" + Environment.NewLine;

                PS += "PP 505,100" + Environment.NewLine;
                PS += "FT \"Segoe UI Bold\"" + Environment.NewLine;
                PS += "FONTSIZE 8" + Environment.NewLine;
                PS += "FONTSLANT 0" + Environment.NewLine;
                PS += "DIR 1" + Environment.NewLine;
                PS += "ALIGN 8" + Environment.NewLine;
                PS += "T$=\"" + CompanyName + "\"" + Environment.NewLine;
                PS += "PRBOX 35,320,0,T$,0,0,\"\\n\", \"\"" + Environment.NewLine;

                return PS;
            }
            catch
            {
                return "";
            }

        }

        /// <summary>
        /// Sends one fixed two-label page built from the SubPrint40x20 left and right builders with
        /// sample literals, bracketed by Header and Footer. It has no try/catch, so unlike the
        /// Print methods it lets any exception from the send reach the caller.
        /// </summary>
        public void Test(string PrinterName)
        {
            string PS = "";
            PS += Header();
            PS += SubPrint40x20_1_F1("Sample Beauty Shop", "5000019", "Sample Product 3ml", "USD50.05");
            PS += SubPrint40x20_2_F1("Sample Beauty Shop", "5000019", "Sample Product 3ml", "USD50.05");
            PS += Footer();
            RawPrinterHelper.SendStringToPrinter(PrinterName, PS);
        }
#endregion
        
        /// <summary>
        /// Renders text into a bitmap sized to fit it. A throwaway 1x1 bitmap supplies a Graphics
        /// for MeasureString; a second bitmap of the measured size is then filled with backColor
        /// and the text is drawn at its top-left corner. The caller owns the returned bitmap and
        /// must dispose it; the font is only read and is not disposed.
        /// </summary>
        private Bitmap DrawText(String text, Font font, Color textColor, Color backColor)
        {
            //first, create a dummy bitmap just to get a graphics object
            Bitmap img = new Bitmap(1, 1);
            // A Graphics object needs an image to come from, which is why a 1x1 bitmap is created
            // only so the text can be measured.
            Graphics drawing = Graphics.FromImage(img);

            //measure the string to see how big the image needs to be
            SizeF textSize = drawing.MeasureString(text, font);

            //free up the dummy image and old graphics object
            img.Dispose();
            drawing.Dispose();

            //create a new image of the right size
            img = new Bitmap((int)textSize.Width, (int)textSize.Height);

            // MeasureString returns floats, and the casts above truncate them, so a measured width
            // of 99.8 becomes 99 pixels. A size that truncates to 0 makes the Bitmap constructor
            // throw ArgumentException.
            drawing = Graphics.FromImage(img);

            //paint the background
            drawing.Clear(backColor);

            //create a brush for the text
            Brush textBrush = new SolidBrush(textColor);

            drawing.DrawString(text, font, textBrush, 0, 0);

            drawing.Save();

            // The brush and the Graphics are released here. The bitmap is not, because it is the
            // return value.
            textBrush.Dispose();
            drawing.Dispose();

            return img;

        }



        /// <summary>
        /// Encodes the bitmap in memory as a complete BMP file, headers included, and returns those
        /// bytes.
        /// </summary>
        public static byte[] ImageToByte(Bitmap img)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                img.Save(stream, System.Drawing.Imaging.ImageFormat.Bmp);
                // MemoryStream.ToArray still returns the data after Close, so closing first loses
                // nothing. The second dispose from the using block does nothing further.
                stream.Close();

                return stream.ToArray();
            }
        }

        /// <summary>
        /// Reads from the stream's current position to its end, using StreamReader's default UTF-8
        /// decoding with byte-order-mark detection. A stream already at its end yields an empty
        /// string.
        /// </summary>
        public static string GetString(MemoryStream inStream)
        {
            // Disposing the reader also closes inStream, so the caller cannot use that stream
            // after this returns.
            using (StreamReader reader = new StreamReader(inStream))
            {
                return reader.ReadToEnd();
            }
        }


        #region F2
        /// <summary>
        /// Prints two-across 40x25 labels. Title is shared by every label; each row supplies
        /// barcode, item ID, item name and price, all read with ToString. Copy counting, pairing
        /// and the trailing footer work as in Print40x25: odd label numbers open a page with Header
        /// and even ones close it with Footer.
        /// </summary>
        public bool Print40x25_F2(string PrinterName, DataTable DT, string Title, int BarcodeIndex, 
            int ItemIDIndex, int ItemNameIndex, int PriceIndex, int NumberOfCopy)
        {
            try
            {
                string PS = "";
                int LabelNumber = 1;
                bool Footerable = false;
                foreach (DataRow Row in DT.Rows)
                {

                    int nCopy = (int)Row[NumberOfCopy];
                    for (int i = 1; i <= nCopy; i++)
                    {
                        if (LabelNumber % 2 == 1)
                        {

                            PS += Header();
                            PS += SubPrint40x25_1_F2(Title, Row[BarcodeIndex].ToString(), Row[ItemIDIndex].ToString(), Row[ItemNameIndex].ToString(), Row[PriceIndex].ToString());
                            Footerable = true;
                        }
                        else
                        {
                            PS += SubPrint40x25_2_F2(Title, Row[BarcodeIndex].ToString(), Row[ItemIDIndex].ToString(), Row[ItemNameIndex].ToString(), Row[PriceIndex].ToString());
                            PS += Footer();
                            Footerable = false;
                        }
                        LabelNumber++;
                    }
                }

                if (Footerable == true)
                {
                    PS += Footer();
                }

                RawPrinterHelper.SendStringToPrinter(PrinterName, PS);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Left-column label with the item name, price, item ID, barcode symbol and Title. Names
        /// longer than 30 characters are cut to 27 characters plus "...". A 35-character name
        /// therefore prints as exactly 30 characters, while a name of exactly 30 is left untouched.
        /// </summary>
        private string SubPrint40x25_1_F2(string Title, string Barcode, string ID, string Name, string Price)
        {
            try
            {
                if (Name.Length > 30)
                {
                    Name = Name.Substring(0, 27) + "...";
                }
                string PS = "";
                PS += "PP 10,0" + Environment.NewLine;
                PS += "FT \"Segoe UI Bold\"" + Environment.NewLine;
                PS += "FONTSIZE 6" + Environment.NewLine;
                PS += "FONTSLANT 0" + Environment.NewLine;
                PS += "DIR 1" + Environment.NewLine;
                PS += "ALIGN 4" + Environment.NewLine;
                // The two spaces before the name sit inside the quoted T$ value, so they become
                // part of the printed text.
                PS += "T$=\"  " + Name + "\"" + Environment.NewLine;
                PS += "PRBOX 30,320,0,T$,0,0,\"\\n\", \"\"" + Environment.NewLine;

                PS += "PP 330,25" + Environment.NewLine;
                PS += "FT \"Segoe UI Bold\"" + Environment.NewLine;
                PS += "FONTSIZE 12" + Environment.NewLine;
                PS += "FONTSLANT 0" + Environment.NewLine;
                PS += "DIR 1" + Environment.NewLine;
                PS += "ALIGN 9" + Environment.NewLine;
                // The space after the price also sits inside the quotes and is printed.
                PS += "T$=\"" + Price + " \"" + Environment.NewLine;
                PS += "PRBOX 50,320,0,T$,0,0,\"\\n\", \"\"" + Environment.NewLine;

                PS += "PP 175,52" + Environment.NewLine;
                PS += "FT \"Segoe UI Bold\"" + Environment.NewLine;
                PS += "FONTSIZE 6" + Environment.NewLine;
                PS += "FONTSLANT 0" + Environment.NewLine;
                PS += "DIR 1" + Environment.NewLine;
                PS += "ALIGN 8" + Environment.NewLine;
                PS += "T$=\"" + ID + "\"" + Environment.NewLine;
                PS += "PRBOX 35,320,0,T$,0,0,\"\\n\", \"\"" + Environment.NewLine;

                // The barcode at y 145 is emitted before the Title at y 138, so here too the
                // string order is not the vertical order. BARSET uses 3 and 63 here, where the
                // 40x25 price labels use 1 and 85.
                PS += "PP 175,145:DIR 1:ALIGN 8:BARSET \"CODE128\",3,1,1,63:PB \"" + Barcode + "\"" + Environment.NewLine;

                PS += "PP 175,138" + Environment.NewLine;
                PS += "FT \"Segoe UI Bold\"" + Environment.NewLine;
                PS += "FONTSIZE 10" + Environment.NewLine;
                PS += "FONTSLANT 0" + Environment.NewLine;
                PS += "DIR 1" + Environment.NewLine;
                PS += "ALIGN 8" + Environment.NewLine;
                PS += "T$=\"" + Title + "\"" + Environment.NewLine;
                PS += "PRBOX 50,320,0,T$,0,0,\"\\n\", \"\"" + Environment.NewLine;

                return PS;
            }
            catch
            {
                return "";
            }

        }

        /// <summary>
        /// Right-column copy of SubPrint40x25_1_F2. The name and price fields move right by 335 (10
        /// to 345 and 330 to 665), while the ID, barcode and Title move by 330 (175 to 505). The
        /// two columns are not one uniform offset apart.
        /// </summary>
        private string SubPrint40x25_2_F2(string Title, string Barcode, string ID, string Name, string Price)
        {
            try
            {
                if (Name.Length > 30)
                {
                    Name = Name.Substring(0, 27) + "...";
                }
                string PS = "";
                PS += "PP 345,0" + Environment.NewLine;
                PS += "FT \"Segoe UI Bold\"" + Environment.NewLine;
                PS += "FONTSIZE 6" + Environment.NewLine;
                PS += "FONTSLANT 0" + Environment.NewLine;
                PS += "DIR 1" + Environment.NewLine;
                PS += "ALIGN 4" + Environment.NewLine;
                PS += "T$=\"  " + Name + "\"" + Environment.NewLine;
                PS += "PRBOX 30,320,0,T$,0,0,\"\\n\", \"\"" + Environment.NewLine;

                PS += "PP 665,25" + Environment.NewLine;
                PS += "FT \"Segoe UI Bold\"" + Environment.NewLine;
                PS += "FONTSIZE 12" + Environment.NewLine;
                PS += "FONTSLANT 0" + Environment.NewLine;
                PS += "DIR 1" + Environment.NewLine;
                PS += "ALIGN 9" + Environment.NewLine;
                PS += "T$=\"" + Price + " \"" + Environment.NewLine;
                PS += "PRBOX 50,320,0,T$,0,0,\"\\n\", \"\"" + Environment.NewLine;

                PS += "PP 505,52" + Environment.NewLine;
                PS += "FT \"Segoe UI Bold\"" + Environment.NewLine;
                PS += "FONTSIZE 6" + Environment.NewLine;
                PS += "FONTSLANT 0" + Environment.NewLine;
                PS += "DIR 1" + Environment.NewLine;
                PS += "ALIGN 8" + Environment.NewLine;
                PS += "T$=\"" + ID + "\"" + Environment.NewLine;
                PS += "PRBOX 35,320,0,T$,0,0,\"\\n\", \"\"" + Environment.NewLine;

                PS += "PP 505,145:DIR 1:ALIGN 8:BARSET \"CODE128\",3,1,1,63:PB \"" + Barcode + "\"" + Environment.NewLine;

                PS += "PP 505,138" + Environment.NewLine;
                PS += "FT \"Segoe UI Bold\"" + Environment.NewLine;
                PS += "FONTSIZE 10" + Environment.NewLine;
                PS += "FONTSLANT 0" + Environment.NewLine;
                PS += "DIR 1" + Environment.NewLine;
                PS += "ALIGN 8" + Environment.NewLine;
                PS += "T$=\"" + Title + "\"" + Environment.NewLine;
                PS += "PRBOX 50,320,0,T$,0,0,\"\\n\", \"\"" + Environment.NewLine;

                return PS;
            }
            catch
            {
                return "";
            }

        }

        /// <summary>
        /// Page opener like Header, but with a 100 mm pitch and a KILL of tmp:LABEL1 before LAYOUT
        /// INPUT, so whatever is stored under that name is removed before the new layout is sent.
        /// Used by the three-across 30x20 layout and closed by Footer100mm.
        /// </summary>
        private string Header100mm()
        {
            string TheString = "";
            TheString += "<xpml><page quantity='1' pitch='100 mm'></xpml>" + Environment.NewLine;
            TheString += "CLL" + Environment.NewLine;
            TheString += "INPUT OFF" + Environment.NewLine;
            TheString += "FORMAT INPUT \"#\",\"@\",\"&\"" + Environment.NewLine;
            TheString += "INPUT ON" + Environment.NewLine;
            TheString += "KILL \"tmp:LABEL1\"" + Environment.NewLine;
            TheString += "LAYOUT INPUT \"tmp:LABEL1\"" + Environment.NewLine;

            return TheString;
        }

        /// <summary>
        /// Produces the same text as Footer and closes the layout and page opened by Header100mm.
        /// </summary>
        private string Footer100mm()
        {
            string TheString = "";
            TheString += "LAYOUT END" + Environment.NewLine;
            TheString += "LAYOUT RUN \"tmp:LABEL1\"" + Environment.NewLine;
            TheString += "PF" + Environment.NewLine;
            TheString += "INPUT OFF" + Environment.NewLine;
            TheString += "<xpml></page></xpml><xpml><end/></xpml>" + Environment.NewLine;
            return TheString;
        }




        /// <summary>
        /// Same as Header100mm except for the 105 mm pitch in the xpml tag.
        /// </summary>
        private string Header105mm()
        {
            string TheString = "";
            TheString += "<xpml><page quantity='1' pitch='105 mm'></xpml>" + Environment.NewLine;
            TheString += "CLL" + Environment.NewLine;
            TheString += "INPUT OFF" + Environment.NewLine;
            TheString += "FORMAT INPUT \"#\",\"@\",\"&\"" + Environment.NewLine;
            TheString += "INPUT ON" + Environment.NewLine;
            TheString += "KILL \"tmp:LABEL1\"" + Environment.NewLine;
            TheString += "LAYOUT INPUT \"tmp:LABEL1\"" + Environment.NewLine;

            return TheString;
        }

        /// <summary>
        /// Produces the same text as Footer and Footer100mm.
        /// </summary>
        private string Footer105mm()
        {
            string TheString = "";
            TheString += "LAYOUT END" + Environment.NewLine;
            TheString += "LAYOUT RUN \"tmp:LABEL1\"" + Environment.NewLine;
            TheString += "PF" + Environment.NewLine;
            TheString += "INPUT OFF" + Environment.NewLine;
            TheString += "<xpml></page></xpml><xpml><end/></xpml>" + Environment.NewLine;
            return TheString;
        }

        /// <summary>
        /// Produces text identical to Header105mm, including the 105 mm pitch in the xpml tag.
        /// </summary>
        private string Header54mm()
        {
            string TheString = "";
            TheString += "<xpml><page quantity='1' pitch='105 mm'></xpml>" + Environment.NewLine;
            TheString += "CLL" + Environment.NewLine;
            TheString += "INPUT OFF" + Environment.NewLine;
            TheString += "FORMAT INPUT \"#\",\"@\",\"&\"" + Environment.NewLine;
            TheString += "INPUT ON" + Environment.NewLine;
            TheString += "KILL \"tmp:LABEL1\"" + Environment.NewLine;
            TheString += "LAYOUT INPUT \"tmp:LABEL1\"" + Environment.NewLine;

            return TheString;
        }

        /// <summary>
        /// Produces the same text as the other layout footers: LAYOUT END, LAYOUT RUN tmp:LABEL1,
        /// PF, INPUT OFF and the closing xpml tags.
        /// </summary>
        private string Footer54mm()
        {
            string TheString = "";
            TheString += "LAYOUT END" + Environment.NewLine;
            TheString += "LAYOUT RUN \"tmp:LABEL1\"" + Environment.NewLine;
            TheString += "PF" + Environment.NewLine;
            TheString += "INPUT OFF" + Environment.NewLine;
            TheString += "<xpml></page></xpml><xpml><end/></xpml>" + Environment.NewLine;
            return TheString;
        }
        #endregion

        #region F3
        /// <summary>
        /// Prints four-across 25x15 labels. Pages are opened with Header_New and closed with
        /// Footer_New. Before sending, the complete job is also written to TestTest.prn in the
        /// user's temp folder, replacing any earlier copy.
        /// </summary>
        public bool Print25x15_F1(string PrinterName, DataTable DT, string Title, int BarcodeIndex,
            int ItemIDIndex, int ItemNameIndex, int PriceIndex, int NumberOfCopy)
        {
            try
            {
                string PS = "";
                int LabelNumber = 1;
                bool Footerable = false;
                foreach (DataRow Row in DT.Rows)
                {
                    int nCopy = (int)Row[NumberOfCopy];
                    for (int i = 1; i <= nCopy; i++)
                    {
                        // LabelNumber % 4 picks the column. A remainder of 1 opens a page and
                        // fills column one, 2 and 3 fill the middle columns, and 0 (labels 4, 8
                        // and so on) fills column four and closes the page. Six labels give one
                        // full page plus a second page holding labels 5 and 6, which the check
                        // after the loop closes.
                        if (LabelNumber % 4 == 1)
                        {
                            PS += Header_New();
                            PS += SubPrint25x15_1_F1(Title, Row[BarcodeIndex].ToString(), Row[ItemIDIndex].ToString(), Row[ItemNameIndex].ToString(), Row[PriceIndex].ToString());
                            Footerable = true;
                        }
                        else
                        {
                            if (LabelNumber % 4 == 2)
                            {
                                PS += SubPrint25x15_2_F1(Title, Row[BarcodeIndex].ToString(), Row[ItemIDIndex].ToString(), Row[ItemNameIndex].ToString(), Row[PriceIndex].ToString());
                                // Footerable stays true for the middle columns because the page
                                // opened at column one is still open.
                                Footerable = true;
                            }
                            else
                            {
                                if (LabelNumber % 4 == 3)
                                {
                                    PS += SubPrint25x15_3_F1(Title, Row[BarcodeIndex].ToString(), Row[ItemIDIndex].ToString(), Row[ItemNameIndex].ToString(), Row[PriceIndex].ToString());
                                    Footerable = true;
                                }
                                else
                                {
                                    PS += SubPrint25x15_4_F1(Title, Row[BarcodeIndex].ToString(), Row[ItemIDIndex].ToString(), Row[ItemNameIndex].ToString(), Row[PriceIndex].ToString());
                                    // Only column four ends a page with Footer_New, which must
                                    // match the Header_New that opened it.
                                    PS += Footer_New();
                                    Footerable = false;
                                }
                            }
                        }

                        LabelNumber++;
                    }
                }

                if (Footerable == true)
                {
                    PS += Footer_New();
                }

                // Because the file is written before sending, an I/O error here makes the method
                // return false without printing anything. WriteLine adds one line ending to the
                // file copy that the printer string does not have.
                using (System.IO.StreamWriter file = new System.IO.StreamWriter(Path.Combine(Path.GetTempPath(), "TestTest.prn")))
                {
                    file.WriteLine(PS);
                }

                // The same PS string that was written to the file is sent unchanged.
                RawPrinterHelper.SendStringToPrinter(PrinterName, PS);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Column one at x 140: barcode text at y 0, a Code 128 symbol at y 75 and the item ID at y
        /// 78, each PRBOX having 200 as its second argument. The four columns sit at x 140, 340,
        /// 540 and 740, 200 apart.
        /// </summary>
        private string SubPrint25x15_1_F1(string Title, string Barcode, string ID, string Name, string Price)
        {
            try
            {
                if (Name.Length > 15)
                {
                    Name = Name.Substring(0, 15) + "...";
                }
                string PS = "";
                PS += "PP 140,0" + Environment.NewLine;
                PS += "FT \"Segoe UI Bold\"" + Environment.NewLine;
                PS += "FONTSIZE 5" + Environment.NewLine;
                PS += "FONTSLANT 0" + Environment.NewLine;
                PS += "DIR 1" + Environment.NewLine;
                PS += "ALIGN 2" + Environment.NewLine;
                PS += "T$=\"" + Barcode + "\"" + Environment.NewLine;
                PS += "PRBOX 25,200,0,T$,0,0,\"\\n\", \"\"" + Environment.NewLine;

                PS += "PP 140,75:DIR 1:ALIGN 8:BARSET \"CODE128\",3,1,1,60:PB \"" + Barcode + "\"" + Environment.NewLine;

                PS += "PP 140,78" + Environment.NewLine;
                PS += "FT \"Segoe UI Bold\"" + Environment.NewLine;
                PS += "FONTSIZE 7" + Environment.NewLine;
                PS += "FONTSLANT 0" + Environment.NewLine;
                PS += "DIR 1" + Environment.NewLine;
                PS += "ALIGN 2" + Environment.NewLine;
                PS += "T$=\"" + ID + "\"" + Environment.NewLine;
                PS += "PRBOX 35,200,0,T$,0,0,\"\\n\", \"\"" + Environment.NewLine;
                
                return PS;
            }
            catch
            {
                return "";
            }

        }

        /// <summary>
        /// Column two: the same fields as SubPrint25x15_1_F1 at x 340.
        /// </summary>
        private string SubPrint25x15_2_F1(string Title, string Barcode, string ID, string Name, string Price)
        {
            try
            {
                if (Name.Length > 15)
                {
                    Name = Name.Substring(0, 15) + "...";
                }
                string PS = "";
                PS += "PP 340,0" + Environment.NewLine;
                PS += "FT \"Segoe UI Bold\"" + Environment.NewLine;
                PS += "FONTSIZE 5" + Environment.NewLine;
                PS += "FONTSLANT 0" + Environment.NewLine;
                PS += "DIR 1" + Environment.NewLine;
                PS += "ALIGN 2" + Environment.NewLine;
                PS += "T$=\"" + Barcode + "\"" + Environment.NewLine;
                PS += "PRBOX 25,200,0,T$,0,0,\"\\n\", \"\"" + Environment.NewLine;

                PS += "PP 340,75:DIR 1:ALIGN 8:BARSET \"CODE128\",3,1,1,60:PB \"" + Barcode + "\"" + Environment.NewLine;

                PS += "PP 340,78" + Environment.NewLine;
                PS += "FT \"Segoe UI Bold\"" + Environment.NewLine;
                PS += "FONTSIZE 7" + Environment.NewLine;
                PS += "FONTSLANT 0" + Environment.NewLine;
                PS += "DIR 1" + Environment.NewLine;
                PS += "ALIGN 2" + Environment.NewLine;
                PS += "T$=\"" + ID + "\"" + Environment.NewLine;
                PS += "PRBOX 35,200,0,T$,0,0,\"\\n\", \"\"" + Environment.NewLine;
                
                return PS;
            }
            catch
            {
                return "";
            }

        }

        /// <summary>
        /// Column three: the same fields as SubPrint25x15_1_F1 at x 540.
        /// </summary>
        private string SubPrint25x15_3_F1(string Title, string Barcode, string ID, string Name, string Price)
        {
            try
            {
                if (Name.Length > 15)
                {
                    Name = Name.Substring(0, 15) + "...";
                }
                string PS = "";
                PS += "PP 540,0" + Environment.NewLine;
                PS += "FT \"Segoe UI Bold\"" + Environment.NewLine;
                PS += "FONTSIZE 5" + Environment.NewLine;
                PS += "FONTSLANT 0" + Environment.NewLine;
                PS += "DIR 1" + Environment.NewLine;
                PS += "ALIGN 2" + Environment.NewLine;
                PS += "T$=\"" + Barcode + "\"" + Environment.NewLine;
                PS += "PRBOX 25,200,0,T$,0,0,\"\\n\", \"\"" + Environment.NewLine;

                PS += "PP 540,75:DIR 1:ALIGN 8:BARSET \"CODE128\",3,1,1,60:PB \"" + Barcode + "\"" + Environment.NewLine;
                PS += "PP 540,78" + Environment.NewLine;
                PS += "FT \"Segoe UI Bold\"" + Environment.NewLine;
                PS += "FONTSIZE 7" + Environment.NewLine;
                PS += "FONTSLANT 0" + Environment.NewLine;
                PS += "DIR 1" + Environment.NewLine;
                PS += "ALIGN 2" + Environment.NewLine;
                PS += "T$=\"" + ID + "\"" + Environment.NewLine;
                PS += "PRBOX 35,200,0,T$,0,0,\"\\n\", \"\"" + Environment.NewLine;

                return PS;
            }
            catch
            {
                return "";
            }

        }

        /// <summary>
        /// Column four: the same fields as SubPrint25x15_1_F1 at x 740. The caller appends
        /// Footer_New right after it.
        /// </summary>
        private string SubPrint25x15_4_F1(string Title, string Barcode, string ID, string Name, string Price)
        {
            try
            {
                if (Name.Length > 15)
                {
                    Name = Name.Substring(0, 15) + "...";
                }
                string PS = "";
                PS += "PP 740,0" + Environment.NewLine;
                PS += "FT \"Segoe UI Bold\"" + Environment.NewLine;
                PS += "FONTSIZE 5" + Environment.NewLine;
                PS += "FONTSLANT 0" + Environment.NewLine;
                PS += "DIR 1" + Environment.NewLine;
                PS += "ALIGN 2" + Environment.NewLine;
                PS += "T$=\"" + Barcode + "\"" + Environment.NewLine;
                PS += "PRBOX 25,200,0,T$,0,0,\"\\n\", \"\"" + Environment.NewLine;

                PS += "PP 740,75:DIR 1:ALIGN 8:BARSET \"CODE128\",3,1,1,60:PB \"" + Barcode + "\"" + Environment.NewLine;

                PS += "PP 740,78" + Environment.NewLine;
                PS += "FT \"Segoe UI Bold\"" + Environment.NewLine;
                PS += "FONTSIZE 7" + Environment.NewLine;
                PS += "FONTSLANT 0" + Environment.NewLine;
                PS += "DIR 1" + Environment.NewLine;
                PS += "ALIGN 2" + Environment.NewLine;
                PS += "T$=\"" + ID + "\"" + Environment.NewLine;
                PS += "PRBOX 35,200,0,T$,0,0,\"\\n\", \"\"" + Environment.NewLine;

                return PS;
            }
            catch
            {
                return "";
            }

        }
        #endregion

        #region F4
        /// <summary>
        /// Prints three-across 30x20 labels, with Header100mm and Footer100mm around each page of
        /// three.
        /// </summary>
        public bool Print30x20_F1(string PrinterName, DataTable DT, string Title, int BarcodeIndex,
            int ItemIDIndex, int ItemNameIndex, int PriceIndex, int NumberOfCopy)
        {
            try
            {
                string PS = "";
                int LabelNumber = 1;
                bool Footerable = false;
                foreach (DataRow Row in DT.Rows)
                {

                    int nCopy = (int)Row[NumberOfCopy];
                    for (int i = 1; i <= nCopy; i++)
                    {
                        // LabelNumber % 3 is 1 for the first column and a new page, 2 for the
                        // middle column and 0 for the last column, which closes the page. Seven
                        // labels make two full pages plus a third holding only label 7, which is
                        // closed after the loop.
                        if (LabelNumber % 3 == 1)
                        {
                            PS += Header100mm();
                            PS += SubPrint30x20_1_F1(Title, Row[BarcodeIndex].ToString(), Row[ItemIDIndex].ToString(), Row[ItemNameIndex].ToString(), Row[PriceIndex].ToString());
                            Footerable = true;
                        }
                        else
                        {
                            if (LabelNumber % 3 == 2)
                            {
                                PS += SubPrint30x20_2_F1(Title, Row[BarcodeIndex].ToString(), Row[ItemIDIndex].ToString(), Row[ItemNameIndex].ToString(), Row[PriceIndex].ToString());
                                Footerable = true;
                            }
                            else
                            {
                                PS += SubPrint30x20_3_F1(Title, Row[BarcodeIndex].ToString(), Row[ItemIDIndex].ToString(), Row[ItemNameIndex].ToString(), Row[PriceIndex].ToString());
                                // The third column closes the page with Footer100mm. The pairing
                                // matters because both it and Header100mm name tmp:LABEL1.
                                PS += Footer100mm();
                                Footerable = false;
                            }                            
                        }

                        LabelNumber++;
                    }
                }

                if (Footerable == true)
                {
                    PS += Footer100mm();
                }

                RawPrinterHelper.SendStringToPrinter(PrinterName, PS);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// First column at x 155: barcode text at y 0, a Code 128 symbol at y 110 and the item ID
        /// at y 120 in a larger font. The columns sit at x 155, 410 and 665, 255 apart.
        /// </summary>
        private string SubPrint30x20_1_F1(string Title, string Barcode, string ID, string Name, string Price)
        {
            try
            {
                if (Name.Length > 15)
                {
                    Name = Name.Substring(0, 15) + "...";
                }
                string PS = "";
                PS += "PP 155,0" + Environment.NewLine;
                PS += "FT \"Segoe UI Bold\"" + Environment.NewLine;
                PS += "FONTSIZE 7" + Environment.NewLine;
                PS += "FONTSLANT 0" + Environment.NewLine;
                PS += "DIR 1" + Environment.NewLine;
                PS += "ALIGN 8" + Environment.NewLine;
                PS += "T$=\"" + Barcode + "\"" + Environment.NewLine;
                PS += "PRBOX 30,240,0,T$,0,0,\"\\n\", \"\"" + Environment.NewLine;

                PS += "PP 155,110:DIR 1:ALIGN 8:BARSET \"CODE128\",3,1,1,85:PB \"" + Barcode + "\"" + Environment.NewLine;

                PS += "PP 155,120" + Environment.NewLine;
                PS += "FT \"Segoe UI Bold\"" + Environment.NewLine;
                PS += "FONTSIZE 10" + Environment.NewLine;
                PS += "FONTSLANT 0" + Environment.NewLine;
                PS += "DIR 1" + Environment.NewLine;
                PS += "ALIGN 8" + Environment.NewLine;
                PS += "T$=\"" + ID + "\"" + Environment.NewLine;
                PS += "PRBOX 30,240,0,T$,0,0,\"\\n\", \"\"" + Environment.NewLine;
                return PS;
            }
            catch
            {
                return "";
            }

        }

        /// <summary>
        /// Middle column: the same fields as SubPrint30x20_1_F1 at x 410.
        /// </summary>
        private string SubPrint30x20_2_F1(string Title, string Barcode, string ID, string Name, string Price)
        {
            try
            {
                if (Name.Length > 15)
                {
                    Name = Name.Substring(0, 15) + "...";
                }
                string PS = "";
                PS += "PP 410,0" + Environment.NewLine;
                PS += "FT \"Segoe UI Bold\"" + Environment.NewLine;
                PS += "FONTSIZE 7" + Environment.NewLine;
                PS += "FONTSLANT 0" + Environment.NewLine;
                PS += "DIR 1" + Environment.NewLine;
                PS += "ALIGN 8" + Environment.NewLine;
                PS += "T$=\"" + Barcode + "\"" + Environment.NewLine;
                PS += "PRBOX 30,240,0,T$,0,0,\"\\n\", \"\"" + Environment.NewLine;

                PS += "PP 410,110:DIR 1:ALIGN 8:BARSET \"CODE128\",3,1,1,85:PB \"" + Barcode + "\"" + Environment.NewLine;

                PS += "PP 410,120" + Environment.NewLine;
                PS += "FT \"Segoe UI Bold\"" + Environment.NewLine;
                PS += "FONTSIZE 10" + Environment.NewLine;
                PS += "FONTSLANT 0" + Environment.NewLine;
                PS += "DIR 1" + Environment.NewLine;
                PS += "ALIGN 8" + Environment.NewLine;
                PS += "T$=\"" + ID + "\"" + Environment.NewLine;
                PS += "PRBOX 30,240,0,T$,0,0,\"\\n\", \"\"" + Environment.NewLine;

                return PS;
            }
            catch
            {
                return "";
            }

        }

        /// <summary>
        /// Last column: the same fields as SubPrint30x20_1_F1 at x 665.
        /// </summary>
        private string SubPrint30x20_3_F1(string Title, string Barcode, string ID, string Name, string Price)
        {
            try
            {
                if (Name.Length > 15)
                {
                    Name = Name.Substring(0, 15) + "...";
                }
                string PS = "";
                PS += "PP 665,0" + Environment.NewLine;
                PS += "FT \"Segoe UI Bold\"" + Environment.NewLine;
                PS += "FONTSIZE 7" + Environment.NewLine;
                PS += "FONTSLANT 0" + Environment.NewLine;
                PS += "DIR 1" + Environment.NewLine;
                PS += "ALIGN 8" + Environment.NewLine;
                PS += "T$=\"" + Barcode + "\"" + Environment.NewLine;
                PS += "PRBOX 30,240,0,T$,0,0,\"\\n\", \"\"" + Environment.NewLine;

                PS += "PP 665,110:DIR 1:ALIGN 8:BARSET \"CODE128\",3,1,1,85:PB \"" + Barcode + "\"" + Environment.NewLine;

                PS += "PP 665,120" + Environment.NewLine;
                PS += "FT \"Segoe UI Bold\"" + Environment.NewLine;
                PS += "FONTSIZE 10" + Environment.NewLine;
                PS += "FONTSLANT 0" + Environment.NewLine;
                PS += "DIR 1" + Environment.NewLine;
                PS += "ALIGN 8" + Environment.NewLine;
                PS += "T$=\"" + ID + "\"" + Environment.NewLine;
                PS += "PRBOX 30,240,0,T$,0,0,\"\\n\", \"\"" + Environment.NewLine;

                return PS;
            }
            catch
            {
                return "";
            }

        }
        #endregion

        #region F5
        /// <summary>
        /// Prints single-column 50x30 labels. Each copy gets its own Header_New and Footer_New
        /// page, so there is no pairing counter and no trailing footer. Each label carries barcode
        /// text, a barcode symbol, the item name, two prices with fixed KHR and USD captions, and a
        /// PL command.
        /// </summary>
        public bool Print50x30_F1(string PrinterName, DataTable DT, string Title, int BarcodeIndex,
            int ItemIDIndex, int ItemNameIndex, int PriceIndex, int Price2Index, int NumberOfCopy)
        {
            try
            {
                string PS = "";
                foreach (DataRow Row in DT.Rows)
                {

                    // The copy column must unbox to Int32; any other type throws and the method
                    // returns false.
                    int nCopy = (int)Row[NumberOfCopy];
                    for (int i = 1; i <= nCopy; i++)
                    {
                        PS += Header_New();
                        PS += "PP 215,0" + Environment.NewLine;
                        PS += "FT \"Segoe UI Bold\"" + Environment.NewLine;
                        PS += "FONTSIZE 5" + Environment.NewLine;
                        PS += "FONTSLANT 0" + Environment.NewLine;
                        PS += "DIR 1" + Environment.NewLine;
                        PS += "ALIGN 2" + Environment.NewLine;
                        PS += "T$=\"" + Row[BarcodeIndex].ToString() + "\"" + Environment.NewLine;
                        PS += "PRBOX 30,400,0,T$,0,0,\"\\n\", \"\"" + Environment.NewLine;

                        // The symbol and the item-name field that follows both start from position
                        // 215,110.
                        PS += "PP 215,110:DIR 1:ALIGN 8:BARSET \"CODE128\",4,1,2,90:PB \"" + Row[BarcodeIndex].ToString() + "\"" + Environment.NewLine;
                        PS += "PP 215,110" + Environment.NewLine;
                        PS += "FT \"Segoe UI Bold\"" + Environment.NewLine;
                        PS += "FONTSIZE 6" + Environment.NewLine;
                        PS += "FONTSLANT 0" + Environment.NewLine;
                        PS += "DIR 1" + Environment.NewLine;
                        PS += "ALIGN 2" + Environment.NewLine;
                        PS += "T$=\"" + Row[ItemNameIndex].ToString() + "\"" + Environment.NewLine;
                        PS += "PRBOX 55,400,0,T$,0,0,\"\\n\", \"\"" + Environment.NewLine;

                        PS += "PP 115,160" + Environment.NewLine;
                        PS += "FT \"Segoe UI Bold\"" + Environment.NewLine;
                        PS += "FONTSIZE 10" + Environment.NewLine;
                        PS += "FONTSLANT 0" + Environment.NewLine;
                        PS += "DIR 1" + Environment.NewLine;
                        PS += "ALIGN 2" + Environment.NewLine;
                        // Removes every occurrence of the exact text "USD " (trailing space
                        // included) from the cell's text, so "USD 12.50" prints as "12.50".
                        // "USD12.50" and "usd 12.50" are left unchanged, because Replace is
                        // case-sensitive and needs the space. Price2 is printed at x 115 and Price
                        // at x 315, both at y 160.
                        PS += "T$=\"" + Row[Price2Index].ToString().Replace("USD ", "") + "\"" + Environment.NewLine;
                        PS += "PRBOX 40,200,0,T$,0,0,\"\\n\", \"\"" + Environment.NewLine;

                        PS += "PP 315,160" + Environment.NewLine;
                        PS += "FT \"Segoe UI Bold\"" + Environment.NewLine;
                        PS += "FONTSIZE 10" + Environment.NewLine;
                        PS += "FONTSLANT 0" + Environment.NewLine;
                        PS += "DIR 1" + Environment.NewLine;
                        PS += "ALIGN 2" + Environment.NewLine;
                        PS += "T$=\"" + Row[PriceIndex].ToString().Replace("USD ", "") + "\"" + Environment.NewLine;
                        PS += "PRBOX 40,200,0,T$,0,0,\"\\n\", \"\"" + Environment.NewLine;

                        PS += "PP 115,185" + Environment.NewLine;
                        PS += "FT \"Segoe UI Bold\"" + Environment.NewLine;
                        PS += "FONTSIZE 10" + Environment.NewLine;
                        PS += "FONTSLANT 0" + Environment.NewLine;
                        PS += "DIR 1" + Environment.NewLine;
                        PS += "ALIGN 2" + Environment.NewLine;
                        // These captions are fixed strings, not table values. Each sits at the x
                        // of its price field, at y 185 instead of 160.
                        PS += "T$=\"KHR\"" + Environment.NewLine;
                        PS += "PRBOX 40,200,0,T$,0,0,\"\\n\", \"\"" + Environment.NewLine;

                        PS += "PP 315,185" + Environment.NewLine;
                        PS += "FT \"Segoe UI Bold\"" + Environment.NewLine;
                        PS += "FONTSIZE 10" + Environment.NewLine;
                        PS += "FONTSLANT 0" + Environment.NewLine;
                        PS += "DIR 1" + Environment.NewLine;
                        PS += "ALIGN 2" + Environment.NewLine;
                        PS += "T$=\"USD\"" + Environment.NewLine;
                        PS += "PRBOX 40,200,0,T$,0,0,\"\\n\", \"\"" + Environment.NewLine;

                        PS += "PP 15,160" + Environment.NewLine;
                        PS += "DIR 1" + Environment.NewLine;
                        PS += "ALIGN 1" + Environment.NewLine;
                        // PL is issued at 15,160 after ALIGN 1, on the same y as the two price
                        // fields.
                        PS += "PL 400,3" + Environment.NewLine;

                       

                        // Footer_New closes each label's page inside the copy loop, so every copy
                        // is a separate page.
                        PS += Footer_New();
                    }

                    
                }


                // As in the other Print methods, nothing is sent until every row is built, and any
                // exception returns false.
                RawPrinterHelper.SendStringToPrinter(PrinterName, PS);
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region nonShop
        /// <summary>
        /// Writes the bytes to fileName, creating the file or truncating an existing one, and
        /// returns true. Any exception, such as a null array, a bad path or an access error, is
        /// written to the console and reported as false.
        /// </summary>
        public bool ByteArrayToFile(string fileName, byte[] byteArray)
        {
            try
            {
                using (var fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                {
                    fs.Write(byteArray, 0, byteArray.Length);
                    // Returning from inside the using block still disposes the FileStream, so the
                    // bytes are flushed before the method exits.
                    return true;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception caught in process: {0}", ex);
                return false;
            }
        }

        /// <summary>
        /// Converts an image to one bit per pixel by a brightness threshold. The source is first
        /// brought to 32bpp premultiplied ARGB if needed. Both bitmaps are then locked, and each
        /// pixel's brightness decides whether its bit is set, which the code treats as white; unset
        /// bits stay 0. The caller's bitmap is never disposed, and the caller owns both it and the
        /// returned bitmap.
        /// </summary>
        private static Bitmap CopyTo1bpp(Bitmap b)
        {
            int w = b.Width, h = b.Height;
            var r = new Rectangle(0, 0, w, h);
            Bitmap original = b;

            // Make sure source is 32bpp premultiplied ARGB
            //
            if (b.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppPArgb)
            {
                // Not correct type; create new and draw original over
                //
                var bNew = new Bitmap(w, h, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
                // Drawing the original onto a new premultiplied bitmap gives every pixel the
                // four-byte layout the read loop assumes. Fully transparent areas come out as zero
                // in every channel, so they read as black and stay unset.
                using (Graphics g = Graphics.FromImage(bNew))
                    g.DrawImage(b, r, 0, 0, w, h, GraphicsUnit.Pixel);
                // b now points at the converted copy, while original keeps the caller's bitmap so
                // the copy can be recognised and disposed at the end.
                b = bNew;
            }

            // Lock source bits for read
            // 
            System.Drawing.Imaging.BitmapData sData = b.LockBits(
                r, System.Drawing.Imaging.ImageLockMode.ReadOnly, b.PixelFormat);

            // Create destination 1bpp bitmap
            //
            var bNew1 = new Bitmap(w, h, System.Drawing.Imaging.PixelFormat.Format1bppIndexed);

            // Lock destination bits for write
            //
            System.Drawing.Imaging.BitmapData dData = bNew1.LockBits(r, System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format1bppIndexed);

            // Iterate rows
            //
            for (int y = 0; y < h; ++y)
            {
                // Iterate pixels within row
                //
                for (int x = 0; x < w; ++x)
                {
                    // Get source RGB
                    //
                    var cs = Color.FromArgb(
                        System.Runtime.InteropServices.Marshal.ReadByte(sData.Scan0 + (y * sData.Stride) + (x * 4) + 2),
                        System.Runtime.InteropServices.Marshal.ReadByte(sData.Scan0 + (y * sData.Stride) + (x * 4) + 1),
                        System.Runtime.InteropServices.Marshal.ReadByte(sData.Scan0 + (y * sData.Stride) + (x * 4))
                    );

                    // Offsets 2, 1 and 0 of each four-byte pixel hold red, green and blue, because
                    // 32bpp GDI+ pixels are stored blue first in memory. GetBrightness is the HSL
                    // lightness, (max + min) / 2 on a 0 to 1 scale, and only values strictly above
                    // 0.5 turn white. Grey (200,200,200) gives about 0.78 and turns white; pure
                    // red (255,0,0) gives exactly 0.5 and stays black.
                    if (cs.GetBrightness() > 0.5)
                    {
                        //set to white
                        int i = System.Runtime.InteropServices.Marshal.ReadByte(dData.Scan0 + (y * dData.Stride) + (x >> 3));
                        // Each destination byte holds eight pixels, most significant bit first. x
                        // >> 3 picks the byte and 128 >> (x & 7) picks the bit, so x = 10 is byte
                        // 1 with mask 32. The byte is read and ORed so that pixels already set in
                        // it are kept. Rows are stepped by Stride rather than by w / 8 because
                        // rows are padded.
                        byte p = (byte)(128 >> (x & 0x7));
                        System.Runtime.InteropServices.Marshal.WriteByte(dData.Scan0 + (y * dData.Stride) + (x >> 3), (byte)(i | p));
                    }
                }
            }

            // Both bitmaps are unlocked before anything is disposed or returned, because a locked
            // bitmap cannot be used normally.
            bNew1.UnlockBits(dData);
            b.UnlockBits(sData);
            // Only the temporary 32bpp copy is disposed. When the input was already premultiplied
            // ARGB, b is the caller's own bitmap and is left alone.
            if (b != original)
            {
                b.Dispose();
            }

            return bNew1;
        }

        #endregion
    }
}
