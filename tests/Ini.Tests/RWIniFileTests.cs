/*
 * xUnit tests that write INI text to a temporary file, build an RWIniFile on it and check what its
 * read, write, list and clear methods return. Both the constructor-path overloads and the
 * overloads taking a path on each call are exercised, and Dispose deletes the file after each
 * test.
 */
using System;
using System.IO;
using Ini;
using Xunit;

namespace Ini.Tests
{
    /// <summary>
    /// Drives RWIniFile on temporary INI files, each test on its own file.
    /// </summary>
    public class RWIniFileTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so this GUID name keeps tests from sharing a
        /// file.
        /// </summary>
        private readonly string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".ini");
        /// <summary>
        /// 1500 characters, used to check that a long value survives a write and read.
        /// </summary>
        private readonly string longValue = new string('v', 1500);

        public void Dispose()
        {
            // File.Delete does not throw when the file was never created.
            File.Delete(file);
        }

        /// <summary>
        /// Overwrites the file with exactly this text before constructing, so each test starts from
        /// known contents.
        /// </summary>
        private RWIniFile WithText(string text)
        {
            File.WriteAllText(file, text);
            return new RWIniFile(file);
        }

        [Fact]
        public void WriteThenReadThroughTheStoredPath()
        {
            // Covers updating a key, adding one to an existing section and creating a new section,
            // then checks that Other is untouched.
            RWIniFile ini = WithText("[Net]\nHost=a\n\n[Other]\nX=1\n");
            ini.IniWriteValue("Net", "Host", "b");
            ini.IniWriteValue("Net", "Port", "22");
            ini.IniWriteValue("New", "Key", "v");
            ini.IniWriteValue("New", "Long", longValue);
            Assert.Equal("b", ini.IniReadValue("Net", "Host"));
            Assert.Equal("22", ini.IniReadValue("Net", "Port"));
            Assert.Equal("v", ini.IniReadValue("New", "Key"));
            Assert.Equal(longValue, ini.IniReadValue("New", "Long"));
            Assert.Equal("1", ini.IniReadValue("Other", "X"));
        }

        [Fact]
        public void WriteThenReadThroughAPathPerCall()
        {
            // The file starts absent, so the section list afterwards holds only what was written.
            RWIniFile ini = new RWIniFile();
            ini.IniWriteValue("Net", "Host", "c", file);
            Assert.Equal("c", ini.IniReadValue("Net", "Host", file));
            ini.IniWriteValue("Net", "Long", longValue, file);
            Assert.Equal(longValue, ini.IniReadValue("Net", "Long", file));
            Assert.Equal(new[] { "Net" }, ini.GetSectionNames(file));
        }

        [Fact]
        public void ReadSectionGivesEveryEntry()
        {
            // Expects spaces around = trimmed, the ; line skipped, the non-ASCII value intact and
            // B's entry excluded.
            RWIniFile ini = WithText("[A]\nx = 1\n; note\ny=two words\nname=Grüße\n[B]\nz=3\n");
            Assert.Equal(new[] { "x=1", "y=two words", "name=Grüße" }, ini.ReadSection("A"));
        }

        [Fact]
        public void ListsSectionsKeysAndValues()
        {
            RWIniFile ini = WithText("[A]\nx=1\ny=2\n[B]\nz=3\n");
            Assert.Equal(new[] { "A", "B" }, ini.GetSectionNames());
            Assert.Equal(new[] { "x", "y" }, ini.GetKeyNames("A"));
            Assert.Equal(new[] { "z" }, ini.GetKeyNames("B", file));
            Assert.Equal(new[] { "1", "2" }, ini.GetKeyValueByNames("A", file));
        }

        [Fact]
        public void ClearSectionRemovesTheSectionAndItsKeys()
        {
            RWIniFile ini = WithText("[A]\nx=1\n[B]\nz=3\n[C]\nw=4\n");
            ini.ClearSection("A");
            ini.ClearSection("C", file);
            Assert.Equal(new[] { "B" }, ini.GetSectionNames());
            Assert.Equal("", ini.IniReadValue("A", "x"));
            Assert.Equal("3", ini.IniReadValue("B", "z"));
        }

        [Fact]
        public void MissingKeysAndSectionsReadEmpty()
        {
            RWIniFile ini = WithText("[A]\nx=1\n");
            Assert.Equal("", ini.IniReadValue("A", "nope"));
            // A missing section gives one empty string here, while GetKeyNames gives an empty
            // array.
            Assert.Equal(new[] { "" }, ini.ReadSection("Nope"));
            Assert.Empty(ini.GetKeyNames("Nope"));
            // A key before any section header yields no section names.
            Assert.Empty(WithText("x=1\n").GetSectionNames());
        }

        [Fact]
        public void NullSectionNameThrows()
        {
            RWIniFile ini = WithText("[A]\nx=1\n");
            Assert.Throws<ArgumentNullException>(() => ini.GetKeyNames(null));
            Assert.Throws<ArgumentNullException>(() => ini.GetKeyNames(null, file));
            Assert.Throws<ArgumentNullException>(() => ini.GetKeyValueByNames(null, file));
        }
    }
}
