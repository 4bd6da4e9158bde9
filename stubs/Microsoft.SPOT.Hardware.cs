// Stand-in for the board's Microsoft.SPOT.Hardware library. Input levels come from standard
// input, one line each, "<name> <value>" (for example "ANALOG_3 0.5", "GPIO_PIN_A2 1", or
// "GPIO_PIN_A0 100" for an encoder square wave in Hz); outputs are printed to standard output.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Threading;

namespace Microsoft.SPOT.Hardware
{
    public static class Cpu
    {
        public enum Pin { GPIO_PIN_A0, GPIO_PIN_A1, GPIO_PIN_A2, GPIO_PIN_D12, GPIO_PIN_D13 }
        public enum AnalogChannel { ANALOG_3 }
        public enum PWMChannel { PWM_PIN_D11, PWM_PIN_D3 }
    }

    public delegate void NativeEventHandler(uint data1, uint data2, DateTime time);

    // Levels read from standard input, by the name the program gives the pin or channel
    internal static class Board
    {
        private static readonly ConcurrentDictionary<string, double> levels = new ConcurrentDictionary<string, double>();
        // the board raises its events one at a time
        public static readonly object EventThread = new object();

        static Board()
        {
            new Thread(ReadInput) { IsBackground = true }.Start();
        }

        public static double Level(object name)
        {
            double value;
            return levels.TryGetValue(name.ToString(), out value) ? value : 0;
        }

        private static void ReadInput()
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                double value;
                if (parts.Length == 2 && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                    levels[parts[0]] = value;
            }
        }
    }

    public class AnalogInput
    {
        private readonly Cpu.AnalogChannel channel;
        public double Scale = 1;

        public AnalogInput(Cpu.AnalogChannel channel)
        {
            this.channel = channel;
        }

        public double Read()
        {
            return Board.Level(channel) * Scale;
        }
    }

    public class PWM
    {
        private readonly Cpu.PWMChannel channel;
        private double dutyCycle;

        /// <summary>
        /// The frequency and invert arguments are ignored here. The real PWM sets the output period
        /// from the frequency and flips the polarity when invert is true. Here only the duty cycle
        /// is kept, and it is printed on Start and on each change.
        /// </summary>
        public PWM(Cpu.PWMChannel channel, double frequency, double dutyCycle, bool invert)
        {
            this.channel = channel;
            this.dutyCycle = dutyCycle;
        }

        public void Start()
        {
            Show();
        }

        public double DutyCycle
        {
            get { return dutyCycle; }
            set
            {
                if (value == dutyCycle) return;
                dutyCycle = value;
                Show();
            }
        }

        private void Show()
        {
            Console.WriteLine("PWM " + channel + ": " + dutyCycle.ToString(CultureInfo.InvariantCulture));
        }
    }

    public class Port
    {
        public enum ResistorMode { Disabled }
        public enum InterruptMode { InterruptEdgeBoth }

        protected readonly Cpu.Pin pin;

        protected Port(Cpu.Pin pin)
        {
            this.pin = pin;
        }
    }

    public class OutputPort : Port
    {
        public OutputPort(Cpu.Pin pin, bool initialState) : base(pin)
        {
            Console.WriteLine("OutputPort " + pin + ": " + initialState);
        }
    }

    public class InputPort : Port
    {
        /// <summary>
        /// The glitch filter and resistor mode are ignored here, whereas the real InputPort
        /// configures the pin with them.
        /// </summary>
        public InputPort(Cpu.Pin pin, bool glitchFilter, ResistorMode resistor) : base(pin)
        {
        }

        public bool Read()
        {
            return Board.Level(pin) != 0;
        }
    }

    // The encoder: its level flips twice a period at the rate read for its pin, and each
    // edge is raised while the interrupt is enabled; edges while disabled are lost.
    public class InterruptPort : InputPort
    {
        private volatile bool enabled = true;
        public event NativeEventHandler OnInterrupt;

        public InterruptPort(Cpu.Pin pin, bool glitchFilter, ResistorMode resistor, InterruptMode interrupt)
            : base(pin, glitchFilter, resistor)
        {
            new Thread(Run) { IsBackground = true }.Start();
        }

        public void EnableInterrupt()
        {
            enabled = true;
        }

        public void DisableInterrupt()
        {
            enabled = false;
        }

        private void Run()
        {
            bool level = false;
            double edges = 0;
            Stopwatch clock = Stopwatch.StartNew();
            while (true)
            {
                Thread.Sleep(1);
                edges += 2 * Board.Level(pin) * clock.Elapsed.TotalSeconds;
                clock.Restart();
                for (; edges >= 1; edges--)
                {
                    level = !level;
                    NativeEventHandler handler = OnInterrupt;
                    if (enabled && handler != null)
                        lock (Board.EventThread) handler((uint)pin, level ? 1u : 0u, DateTime.Now);
                }
            }
        }
    }
}
