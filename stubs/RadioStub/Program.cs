// Stand-in for the H800 radio modem (the device is not rebuilt): serves one serial port as NetLinkTool expects.
// "AT+" is answered with the six KEY=VALUE lines and the banner; "KEY=VALUE" for one of the six keys is kept and answered "OK".
// Usage: RadioStub <port>   (a COM port of a virtual null-modem pair on Windows, or one end of a socat pty pair on Linux)
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Text;

namespace RadioStub
{
    class Program
    {
        static void Main(string[] args)
        {
            var values = new Dictionary<string, string>
            {
                { "COM0BAUD", "9600" }, { "COM1BAUD", "115200" }, { "CHANNEL", "1" },
                { "BANDWIDTH", "125" }, { "NETID", "00001" }, { "POWER", "30DBM" },
            };
            using (var port = new SerialPort(args[0], 9600) { Encoding = Encoding.ASCII, NewLine = "\r\n", ReadTimeout = SerialPort.InfiniteTimeout })
            {
                port.Open();
                Console.WriteLine("H800 stand-in on " + args[0]);
                while (true)
                {
                    string line = port.ReadLine().Trim();
                    Console.WriteLine("< " + line);
                    int eq = line.IndexOf('=');
                    if (line == "AT+")
                    {
                        port.Write(string.Concat(values.Select(kv => kv.Key + "=" + kv.Value + "\r\n")) + "************Northwind Radio Co.************\r\n");
                    }
                    else if (eq > 0 && values.ContainsKey(line.Substring(0, eq)))
                    {
                        values[line.Substring(0, eq)] = line.Substring(eq + 1);
                        port.Write("OK\r\n");
                    }
                }
            }
        }
    }
}
