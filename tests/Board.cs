using System.Diagnostics;
using System.Text.RegularExpressions;
using Xunit;

namespace NPM2280V1310.Tests
{
    // The built program, started as its users start it, fed input lines and read line by line
    sealed class Board : IDisposable
    {
        private readonly Process process;
        private readonly List<string> lines = new List<string>();

        public Board()
        {
            string program = Path.Combine(AppContext.BaseDirectory, "NPM2280V1310.dll");
            process = Process.Start(new ProcessStartInfo("dotnet", "\"" + program + "\"") { RedirectStandardInput = true, RedirectStandardOutput = true });
            process.OutputDataReceived += (sender, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
            process.BeginOutputReadLine();
        }

        // Returns the count of lines read before the input was sent
        public int Send(string input)
        {
            int count;
            lock (lines) count = lines.Count;
            process.StandardInput.WriteLine(input);
            process.StandardInput.Flush();
            return count;
        }

        // Index of the first line at or after `from` that matches, waiting some seconds for it
        public int WaitFor(string pattern, int from = 0)
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (clock.Elapsed < TimeSpan.FromSeconds(15))
            {
                lock (lines)
                    for (int i = from; i < lines.Count; i++)
                        if (Regex.IsMatch(lines[i], pattern)) return i;
                Thread.Sleep(50);
            }
            lock (lines) Assert.Fail("no line matching " + pattern + " in:\n" + string.Join("\n", lines));
            return -1;
        }

        public List<string> Lines(int from, int to)
        {
            lock (lines) return lines.GetRange(from, to - from);
        }

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
        }
    }
}
