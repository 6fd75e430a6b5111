/*
 * Command-line tool that overwrites a version string inside one XML configuration file below a
 * given base directory. Main takes a mode, a base directory and the new version. It maps the mode
 * to a file path and, if that file exists, hands it to one of three writers. Each writer loads the
 * whole document, finds its target element, prints the old and new values and saves back over the
 * same file.
 */
using System;
using System.Xml.Linq;
using System.Linq;

namespace SyroTec
{
    class Program
    {
        static void Main(string[] args)
        {
            // Any other argument count does nothing and prints nothing; args[1] is the base
            // directory and args[2] is the new version text written verbatim.
            if (args != null && args.Length == 3)
            {
                Console.WriteLine();
                Console.WriteLine("Change version");

                // Server
                switch (args[0])
                {
                    case "XmlServer":
                        // For example, base directory C:\app gives
                        // C:\app\SELDAREX_Web\SELDAREX_Config\version.xml on Windows.
                        var pathToServerXML = System.IO.Path.Combine(args[1], "SELDAREX_Web", "SELDAREX_Config", "version.xml");
                        if (System.IO.File.Exists(pathToServerXML))
                        {
                            Console.WriteLine(pathToServerXML + " version :");
                            WriteServerVersion(pathToServerXML, args[2]);
                            Console.WriteLine();
                        }
                        else Console.WriteLine(pathToServerXML + " doesn't exist");
                        break;
                    case "XmlCaller":
                        var pathToCallerXML = System.IO.Path.Combine(args[1], "SELDAREX_Web", "SELDAREX_Caller", "settings.xml");
                        if (System.IO.File.Exists(pathToCallerXML))
                        {
                            Console.WriteLine(pathToCallerXML + " version :");
                            WriteCallerVersion(pathToCallerXML, args[2]);
                        }
                        else Console.WriteLine(pathToCallerXML + " doesn't exist");
                        break;
                    // Uses the same settings.xml path as XmlCaller but rewrites a different
                    // element.
                    case "XmlAddon":
                        var pathToAddonXML = System.IO.Path.Combine(args[1], "SELDAREX_Web", "SELDAREX_Caller", "settings.xml");
                        if (System.IO.File.Exists(pathToAddonXML))
                        {
                            Console.WriteLine(pathToAddonXML + " version :");
                            WriteAddonVersion(pathToAddonXML, args[2]);
                        }
                        else Console.WriteLine(pathToAddonXML + " doesn't exist");
                        break;
                    // An unknown mode changes no file and only prints the heading and blank lines.
                    default:
                        break;
                }
                Console.WriteLine();
            }
        }

        static void WriteServerVersion(string version_XML, string newVersion)
        {
            var xDoc = XDocument.Load(version_XML);
            // The root must be named version with no namespace, or First throws; a missing global
            // child makes Element return null, so the Value access below throws.
            var rootNode = xDoc.Elements("version").First();
            var version = rootNode.Element("global");

            // Prints a tab, the old value and an arrow, then the new value on the same line, e.g.
            // 1.0->1.1.
            Console.Write("\t" + version.Value + "->");
            version.Value = newVersion;
            Console.Write(version.Value);

            xDoc.Save(version_XML);
        }

        static void WriteCallerVersion(string settings_XML, string newVersion)
        {
            var xDoc = XDocument.Load(settings_XML);
            var rootNode = xDoc.Elements().First();
            // Matching by local name ignores any namespace; only direct children of the root are
            // searched, the first match wins, and First throws if there is none.
            var version = rootNode.Elements().First(u => u.Name.LocalName == "Version");

            Console.Write("\t" + version.Value + "->");
            version.Value = newVersion;
            Console.Write(version.Value);

            xDoc.Save(settings_XML);            
        }

        static void WriteAddonVersion(string settings_XML, string newVersion)
        {
            var xDoc = XDocument.Load(settings_XML);
            var rootNode = xDoc.Elements().First();
            var version = rootNode.Elements().First(u => u.Name.LocalName == "PluginVersion");

            Console.Write("\t" + version.Value + "->");
            version.Value = newVersion;
            Console.Write(version.Value);

            xDoc.Save(settings_XML);            
        }
    }
}
