/*
 * Tests DWStorer and the ioLib Logger inside the test process. The first test builds a platform
 * folder holding one organization with two cabinets and points DOCUWARE_PLATFORM_ROOT at it. It
 * checks that an upload lands only in the named cabinet, with its file and index lines, and that
 * an unknown cabinet name throws. The second test writes through each Logger entry point and
 * checks the line format, the level labels, raw appends, whole-file replacement and the console
 * echo. Each test gets its own temporary folder, which Dispose deletes recursively.
 */
using System;
using System.Collections;
using System.IO;
using Xunit;
using ioLib;

namespace DWStorer.Tests
{
  public class InProcessTests : IDisposable
  {
    private readonly string work = Directory.CreateTempSubdirectory("dwstorer").FullName;

    public void Dispose()
    {
      Directory.Delete(work, true);
    }

    [Fact]
    public void CaseUploadStoresIntoTheNamedCabinet()
    {
      string organization = Path.Combine(work, "platform", "Example");
      Directory.CreateDirectory(Path.Combine(organization, "1 - Client Data"));
      string cases = Directory.CreateDirectory(Path.Combine(organization, "2 - Cases")).FullName;
      string file = Path.Combine(work, "scan.pdf");
      File.WriteAllText(file, "scan");
      // This environment variable is process-wide, and the connection reads it when it is made, so
      // it must be set before DWStorer runs.
      Environment.SetEnvironmentVariable("DOCUWARE_PLATFORM_ROOT", Path.Combine(work, "platform"));

      new global::DWStorer.DWStorer("user", "password", "2 - Cases", "http://localhost/docuware/platform")
        .EasyUploadToFileCabinet("243441", "Smith", "Medical", "Report", "Clinic", file);

      Assert.Empty(Directory.GetDirectories(Path.Combine(organization, "1 - Client Data")));
      // Document folders take the first free number from 1, so the first upload into an empty
      // cabinet makes folder "1".
      Assert.Equal("scan", File.ReadAllText(Path.Combine(cases, "1", "scan.pdf")));
      string index = File.ReadAllText(Path.Combine(cases, "1", "index.txt"));
      // STATUS and STOREDBY are not passed in, so DWStorer adds them itself; DOCUMENTDATE holds
      // the current time, so only its prefix is checked.
      foreach (string line in new[] { "CASE_ID=243441", "LAST_NAME=Smith", "CATEGORY=Medical", "DOCUMENT_TYPE=Report",
        "PROVIDER=Clinic", "STATUS=NEW", "STOREDBY=DWStorer", "DOCUMENTDATE=" })
        Assert.Contains(line, index);

      // A cabinet name that matches none of the organization's cabinets must end in
      // InvalidOperationException, not an upload elsewhere.
      Assert.Throws<InvalidOperationException>(() => new global::DWStorer.DWStorer("user", "password", "3 - Missing", "http://localhost/docuware/platform")
        .EasyUploadToFileCabinet("243441", "Smith", "Medical", "Report", "Clinic", file));
    }

    [Fact]
    public void LoggerWritesLevelsRawLinesAndReplacements()
    {
      string log = Path.Combine(work, "named.log");
      Logger.writeLine("by enum", log, Logger.errorLevel.WARNING);
      Logger.writeLine("by byte", log, Logger.WARNING);
      // Byte 9 names no level, so the line gets the label WHAT.
      Logger.writeLine("unknown", log, (byte)9);
      string[] lines = File.ReadAllLines(log);
      // Each label is padded to 12 characters so messages line up: "[WARNING]:" has 10 characters
      // plus 2 spaces, "[ERROR]:" has 8 plus 4, and "[WHAT]:" has 7 plus 5.
      Assert.Matches(@"^\d\d/\d\d/\d\d \d\d:\d\d:\d\d \[WARNING\]:  by enum$", lines[0]);
      Assert.EndsWith(" [WARNING]:  by byte", lines[1]);
      Assert.EndsWith(" [WHAT]:     unknown", lines[2]);

      string raw = Path.Combine(work, "raw.txt");
      Logger.writeRaw("a", raw);
      Logger.writeLineRaw("b", raw);
      // writeRaw appends no line break, while writeLineRaw adds one, so "a" then "b" gives "ab"
      // and a single newline.
      Assert.Equal("ab" + Environment.NewLine, File.ReadAllText(raw));
      Logger.writeFileReplace(new ArrayList { "x", "y" }, raw);
      Assert.Equal(new[] { "x", "y" }, File.ReadAllLines(raw));

      // logFileName and Console.Out are shared static state, so both are saved here and restored
      // in finally, so that later code logs to the usual file and prints to the real console.
      string previous = Logger.logFileName;
      TextWriter output = Console.Out;
      string moved = Path.Combine(work, "moved.log");
      Logger.setLogFile(moved);
      try
      {
        StringWriter console = new StringWriter();
        Console.SetOut(console);
        Logger.writeAndPrintLine("shown", Logger.ERROR);
        Assert.EndsWith(" [ERROR]:    shown" + Environment.NewLine, console.ToString());
        // writeAndPrintLine sends the same text to the console and to the file set by setLogFile,
        // so the two must match exactly.
        Assert.Equal(console.ToString(), File.ReadAllText(moved));
      }
      finally
      {
        Console.SetOut(output);
        Logger.setLogFile(previous);
      }
    }
  }
}
