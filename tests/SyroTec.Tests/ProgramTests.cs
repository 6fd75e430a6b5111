/*
 * Runs the SyroTec entry point in-process against XML files under a random temporary root, then
 * reloads each file to see which element changed. Run swaps Console.Out for a StringWriter and
 * restores it in finally, so a throwing entry point still leaves the console intact. xUnit builds
 * one class instance per test, so each test gets its own root.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using Xunit;

namespace SyroTec.Tests
{
    // One class: the tests swap the process-wide Console output, so they must not run in parallel.
    public class ProgramTests
    {
        /// <summary>
        /// The elements sit in the urn:seldarex namespace, so lookups by bare name would find
        /// nothing.
        /// </summary>
        const string Settings = "<settings xmlns=\"urn:seldarex\"><Version>1.0</Version><PluginVersion>2.0</PluginVersion></settings>";

        readonly string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        static string Run(params string[] args)
        {
            var output = new StringWriter();
            var previous = Console.Out;
            Console.SetOut(output);
            try
            {
                // The argument array is wrapped in an object array so it matches a single string[]
                // parameter.
                Assembly.Load("SyroTec").EntryPoint.Invoke(null, new object[] { args });
            }
            finally
            {
                Console.SetOut(previous);
            }
            return output.ToString();
        }

        string WriteFile(string folder, string name, string xml)
        {
            var path = Path.Combine(root, "SELDAREX_Web", folder, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, xml);
            return path;
        }

        static string Child(string path, string name)
        {
            // The namespace is needed here to match the Settings elements.
            return XDocument.Load(path).Root.Element(XName.Get(name, "urn:seldarex")).Value;
        }

        [Fact]
        public void XmlServerSetsGlobalVersion()
        {
            var path = WriteFile("SELDAREX_Config", "version.xml", "<version><global>1.2.3</global></version>");

            var output = Run("XmlServer", root, "4.5.6");

            Assert.Equal("4.5.6", XDocument.Load(path).Root.Element("global").Value);
            // The printed report shows old and new values as old->new.
            Assert.Contains("1.2.3->4.5.6", output);
        }

        /// <summary>
        /// XmlCaller with 3.0 changes Version 1.0 to 3.0 and leaves PluginVersion at 2.0, while
        /// XmlAddon does the reverse.
        /// </summary>
        [Theory]
        [InlineData("XmlCaller", "3.0", "2.0")]
        [InlineData("XmlAddon", "1.0", "3.0")]
        public void SettingsTargetSetsItsChildOnly(string target, string version, string pluginVersion)
        {
            var path = WriteFile("SELDAREX_Caller", "settings.xml", Settings);

            Run(target, root, "3.0");

            Assert.Equal(version, Child(path, "Version"));
            Assert.Equal(pluginVersion, Child(path, "PluginVersion"));
        }

        [Fact]
        public void MissingFileOrWrongArgumentsChangeNothing()
        {
            var missing = Path.Combine(root, "SELDAREX_Web", "SELDAREX_Caller", "settings.xml");
            Assert.Contains(missing + " doesn't exist", Run("XmlCaller", root, "3.0"));
            Assert.False(File.Exists(missing));

            var path = WriteFile("SELDAREX_Caller", "settings.xml", Settings);
            // Too few and then too many arguments must both leave the file byte-identical.
            Run("XmlCaller", root);
            Run("XmlCaller", root, "3.0", "extra");
            Assert.Equal(Settings, File.ReadAllText(path));
        }
    }
}
