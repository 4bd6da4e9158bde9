/*
 * Starts the built program through the Board helper, writes pin and channel levels to its standard
 * input, and checks the LCD and PWM lines it prints. Each test starts and kills its own process.
 * Each WaitFor searches only from the index that Send returned, so it can match only lines printed
 * after that input was sent.
 */
using Xunit;

namespace NPM2280V1310.Tests
{
    public class JobTests
    {
        [Fact]
        public void PotentiometerSetsSpeedAndDrivesBothMotors()
        {
            using Board board = new Board();
            int from = board.Send("ANALOG_3 0.5");
            from = board.WaitFor("^LCD 0: Csg= 2988tr/mn$", from);
            board.WaitFor("^PWM PWM_PIN_D11: 0.375$", from);
            board.WaitFor("^PWM PWM_PIN_D3: 0.375$", from);
            board.WaitFor("^LCD 0: Csg= trop faible$", board.Send("ANALOG_3 0.1"));
        }

        [Fact]
        public void EncoderEdgesGiveTheMeasuredSpeed()
        {
            using Board board = new Board();
            board.WaitFor("^LCD 1: n  = 0tr/mn$");
            board.WaitFor("^LCD 1: n  = [1-9][0-9]*tr/mn$", board.Send("GPIO_PIN_A0 100"));
        }

        [Fact]
        public void StartSwitchRecordsAShotThenTransfersTheTable()
        {
            using Board board = new Board();
            board.WaitFor("^LCD 1: n  = [1-9]", board.Send("GPIO_PIN_A0 100"));
            int shot = board.WaitFor("^LCD 0: Mesure tir[.][.][.]$", board.Send("GPIO_PIN_A2 1"));
            // the switch is held through the shot, and open again before the transfer ends
            int transfer = board.WaitFor("^LCD 0: Transfert$", shot);
            int resumed = board.WaitFor("^LCD 0: Csg=", board.Send("GPIO_PIN_A2 0"));
            // The table is the lines after the Transfert line, up to but not including the next
            // Csg= line.
            List<string> table = board.Lines(transfer + 1, resumed);
            Assert.Equal(100, table.Count);
            for (int i = 0; i < table.Count; i++)
                Assert.Matches("^" + i + " : [0-9]+$", table[i]);
            Assert.Contains(table, line => !line.EndsWith(" : 0"));
        }
    }
}
