/*
 * Command-line tool that opens the INI file named by the first argument through RWIniFile and
 * picks an action from how many arguments follow: list everything, print one section, clear a
 * section, print one value or write one value.
 */
using System;
using Ini;

namespace IniExample
{
    /// <summary>
    /// Drives Ini.RWIniFile on the INI file named first on the command line.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // One to four arguments are accepted; anything else prints the usage text and exits
            // with 1.
            if (args.Length < 1 || args.Length > 4)
            {
                Console.Error.WriteLine("usage: IniExample <file> [<section> [<key> [<value>]]]");
                Console.Error.WriteLine("       IniExample <file> --clear <section>");
                return 1;
            }
            RWIniFile ini = new RWIniFile(args[0]);
            if (args.Length == 1)
            {
                // Every section with its keys and values.
                foreach (string section in ini.GetSectionNames())
                {
                    Console.WriteLine("[" + section + "]");
                    string[] keys = ini.GetKeyNames(section);
                    // Values are fetched through the path stored in the object and paired with the
                    // keys by index.
                    string[] values = ini.GetKeyValueByNames(section, ini.path);
                    for (int i = 0; i < keys.Length; i++)
                    {
                        Console.WriteLine(keys[i] + "=" + values[i]);
                    }
                }
            }
            else if (args.Length == 2)
            {
                foreach (string entry in ini.ReadSection(args[1]))
                {
                    Console.WriteLine(entry);
                }
            }
            else if (args[1] == "--clear")
            {
                // This test runs before the three- and four-argument cases, so with three or four
                // arguments a second argument of --clear clears args[2] and ignores any fourth.
                ini.ClearSection(args[2]);
            }
            else if (args.Length == 3)
            {
                Console.WriteLine(ini.IniReadValue(args[1], args[2]));
            }
            else
            {
                ini.IniWriteValue(args[1], args[2], args[3]);
            }
            return 0;
        }
    }
}
