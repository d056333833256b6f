using System;
using System.Data;
using Honeywell_Printer;

namespace Example
{
    class Program
    {
        // Prints a few price labels, 40x25 mm two across, to the printer named on the command line.
        static void Main(string[] args)
        {
            DataTable DT = new DataTable();
            DT.Columns.Add("Barcode", typeof(string));
            DT.Columns.Add("ItemName", typeof(string));
            DT.Columns.Add("Price", typeof(double));
            DT.Columns.Add("Copies", typeof(int));
            DT.Rows.Add("5000019", "Hand Cream 50ml", 4.5, 2);
            DT.Rows.Add("5000026", "Lip Balm", 1234.5, 1);

            bool Printed = new Honeywell().Print40x25(args[0], DT, 0, 1, 2, 3);
            Console.WriteLine(Printed ? "Printed." : "Not printed.");
        }
    }
}
