// Stand-in for the serial 2x16 LCD driver: each string put on the screen is printed with its row.
using System;
using System.IO.Ports;

namespace Microtoolskit.Hardware.Displays
{
    public class ELCD162
    {
        private int row = 0;

        public ELCD162(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
        {
        }

        public void Init()
        {
        }

        public void ClearScreen()
        {
            row = 0;
        }

        public void SetCursor(int column, int row)
        {
            this.row = row;
        }

        public void PutString(string text)
        {
            Console.WriteLine("LCD " + row + ": " + text);
        }
    }
}
