/*
 * Checks the command line end to end, running the program as a child process in a fresh temporary
 * folder for each test. The constructor creates one cabinet, "1 - Client Data", under organization
 * "Example", and two small files. Run starts the program with that folder as its working directory
 * and platform root, and returns the exit code and standard output. Stored reads a file back from
 * a numbered document folder. The assembly attribute turns off parallel tests, because
 * InProcessTests changes a process-wide environment variable and Console.Out.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DWStorer.Tests
{
  // The command line, run as a user runs it: `dotnet DWStorer.dll ...` in a temporary working folder,
  // against a temporary platform folder (Main ends in Environment.Exit).
  public class ProgramTests : IDisposable
  {
    private readonly string work = Directory.CreateTempSubdirectory("dwstorer").FullName;
    private readonly string cabinet;

    public ProgramTests()
    {
      // Runs that name no cabinet are expected to store their documents here.
      cabinet = Directory.CreateDirectory(Path.Combine(work, "platform", "Example", "1 - Client Data")).FullName;
      File.WriteAllText(Path.Combine(work, "a.txt"), "first");
      File.WriteAllText(Path.Combine(work, "b.txt"), "second");
    }

    public void Dispose()
    {
      Directory.Delete(work, true);
    }

    private (int code, string output) Run(params string[] args)
    {
      ProcessStartInfo start = new ProcessStartInfo("dotnet");
      // The assembly that holds ioLib.Logger is the program itself, so dotnet runs it as the
      // application.
      start.ArgumentList.Add(typeof(ioLib.Logger).Assembly.Location);
      foreach (string arg in args)
        start.ArgumentList.Add(arg);
      start.WorkingDirectory = work;
      // The variable is set only in the child's environment, so the test process keeps its own.
      start.Environment["DOCUWARE_PLATFORM_ROOT"] = Path.Combine(work, "platform");
      start.RedirectStandardOutput = true;
      using (Process process = Process.Start(start))
      {
        // Output is read to the end before waiting, because a child that fills the pipe would
        // otherwise block while the test waits for it to exit.
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return (process.ExitCode, output);
      }
    }

    private string Stored(int document, string file)
    {
      return File.ReadAllText(Path.Combine(cabinet, document.ToString(), file));
    }

    [Fact]
    public void NoArgumentsPrintsUsage()
    {
      var (code, output) = Run();
      Assert.Contains("Usage:", output);
      Assert.Contains(" -c indicates", output);
      Assert.Equal(0, code);
    }

    [Fact]
    public void ClipStoresAllFilesInOneDocumentAndLogsTheCommandLine()
    {
      // The quotes around Smith are expected to be stripped, giving LAST_NAME=Smith in the index.
      var (code, output) = Run("-c", "-iCASE_ID:243441", "-iLAST_NAME:\"Smith\"", "-fa.txt", "-fb.txt");
      Assert.Equal(0, code);
      Assert.Contains("success", output);
      Assert.Single(Directory.GetDirectories(cabinet));
      Assert.Equal("first", Stored(1, "a.txt"));
      Assert.Equal("second", Stored(1, "b.txt"));
      string[] index = Stored(1, "index.txt").Split('\n', StringSplitOptions.RemoveEmptyEntries);
      Assert.Equal(new[] { "CASE_ID=243441", "LAST_NAME=Smith" }, index[..2]);
      // DOCUMENTDATE follows the given fields and uses the form yyyy-MM-dd HH:mm:ss.
      Assert.Matches(@"^DOCUMENTDATE=\d{4}-\d\d-\d\d \d\d:\d\d:\d\d$", index[2]);
      // The full command line is logged at INFO level to application.log in the working folder.
      Assert.Contains("[INFO]:     -c -iCASE_ID:243441 -iLAST_NAME:\"Smith\" -fa.txt -fb.txt", File.ReadAllText(Path.Combine(work, "application.log")));
    }

    [Fact]
    public void WithoutClipEachFileIsItsOwnDocumentWithTheSameIndexes()
    {
      var (code, output) = Run("-iCASE_ID:7", "-fa.txt", "-fb.txt");
      Assert.Equal(0, code);
      Assert.Equal(2, Directory.GetDirectories(cabinet).Length);
      Assert.Equal("first", Stored(1, "a.txt"));
      Assert.Equal("second", Stored(2, "b.txt"));
      // Without -c, b.txt must appear only in document 2 and not also in document 1.
      Assert.False(File.Exists(Path.Combine(cabinet, "1", "b.txt")));
      Assert.StartsWith("CASE_ID=7", Stored(1, "index.txt"));
      Assert.StartsWith("CASE_ID=7", Stored(2, "index.txt"));
    }

    [Fact]
    public void CommandLineErrors()
    {
      // An index option with no colon, and so no value, must end in exit code 1.
      var (code, output) = Run("-iCASE_ID", "-fa.txt");
      Assert.Equal(1, code);
      Assert.Contains("error", output);

      (code, output) = Run("-iCASE_ID:1", "-fmissing.txt");
      Assert.Equal(1, code);
      Assert.Contains("error", output);
      // The file is read before any document folder is made, so a missing file fails the run and
      // the output names the exception type.
      Assert.Contains("FileNotFoundException", output);

      (code, output) = Run("-x", "-iCASE_ID:1", "-fa.txt");
      // An unknown option is reported but does not stop the run; the upload still succeeds.
      Assert.Contains("Unknown option -x", output);
      Assert.Contains("success", output);
      Assert.Equal("first", Stored(1, "a.txt"));
    }

    [Fact]
    public void MissingCabinetIsReportedAndLoggedAsError()
    {
      // A non-recursive delete is enough because the cabinet is still empty here.
      Directory.Delete(cabinet);
      Directory.CreateDirectory(Path.Combine(work, "platform", "Example", "2 - Cases"));
      var (code, output) = Run("-iCASE_ID:1", "-fa.txt");
      Assert.Equal(1, code);
      Assert.DoesNotContain("success", output);
      Assert.Contains("Could not connect to Docuware API", output);
      Assert.Contains("[ERROR]:    Could not connect to Docuware API", File.ReadAllText(Path.Combine(work, "application.log")));
    }
  }
}
