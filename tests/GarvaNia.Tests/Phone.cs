using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Xunit;

namespace GarvaNia.Tests
{
    /// <summary>
    /// Drives the app through stubs/PhoneHost, a command a line, against the stand-in servers
    /// that the README's test command starts. Each phone has its own data folder: a new one is a
    /// new install, the same one again is the app's next start.
    /// </summary>
    public sealed class Phone : IDisposable
    {
        static readonly string Root = FindRoot();
        readonly Process process;

        public string Data { get; }
        public string Screen { get; private set; }

        public Phone(string data = null, string position = null, string package = null)
        {
            Data = data ?? Directory.CreateTempSubdirectory("phone").FullName;
            string config = AppContext.BaseDirectory.Contains("/Release/") ? "Release" : "Debug";
            var start = new ProcessStartInfo("dotnet", Path.Combine(Root, "stubs/PhoneHost/bin", config, "net10.0/PhoneHost.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8,
            };
            start.Environment["PHONE_DATA"] = Data;
            if (position != null) start.Environment["PHONE_POSITION"] = position;
            if (package != null) start.Environment["PHONE_PACKAGE"] = package;
            process = Process.Start(start);
            process.ErrorDataReceived += (s, e) => { };
            process.BeginErrorReadLine();
            Screen = Read();
        }

        /// <summary>
        /// Runs one command and returns what it printed: what happened, then the screen.
        /// </summary>
        public string Do(string command)
        {
            process.StandardInput.WriteLine(command);
            process.StandardInput.Flush();
            return Screen = Read();
        }

        string Read()
        {
            var text = new StringBuilder();
            string line;
            while ((line = process.StandardOutput.ReadLine()) != null && line != "---")
                text.AppendLine(line);
            Assert.True(line != null, "the phone host ended:\n" + text);
            return text.ToString();
        }

        /// <summary>
        /// A new install taken through the first run to MainPage: the first hotel, in English.
        /// </summary>
        public static Phone Installed(string position = null)
        {
            var phone = new Phone(position: position);
            phone.Do("select lstHoteles 0");
            phone.Do("tap ImgIngles");
            phone.Do("tap BtCheck");
            phone.Do("tap BtCheck");
            return phone;
        }

        /// <summary>The stored value of key, in the data of a phone that has quit, made text that is no JSON.</summary>
        public static void Spoil(string data, string key)
        {
            string file = Path.Combine(data, "properties.xml");
            File.WriteAllText(file, System.Text.RegularExpressions.Regex.Replace(File.ReadAllText(file), $"(<Key>{key}</Key><Value[^>]*>)[^<]*", "$1{"));
        }

        public void Dispose()
        {
            try
            {
                process.StandardInput.WriteLine("quit");
                process.StandardInput.Close();
                if (!process.WaitForExit(20000)) process.Kill(true);
            }
            catch (Exception) { }
        }

        static string FindRoot()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "GarvaNia.sln"))) dir = dir.Parent;
            return dir.FullName;
        }
    }
}
