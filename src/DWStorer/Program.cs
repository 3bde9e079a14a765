/*
 * Command-line entry point that logs its arguments, parses them into index strings, file names and
 * a clip flag, and passes them to one DWStorer upload. Credentials come from DOCUWARE_USER and
 * DOCUWARE_PASSWORD, with a default user when the first is unset; the cabinet name and server URL
 * are fixed. The outcome is printed as success or error and returned as exit code 0 or 1.
 */
using System;
using System.Collections.Generic;

namespace DWStorer
{
  class Program
  {

    public static void Main(string[] args)
    {
      string all_args = "";
      //  print command line
      foreach (var ar in args)
      {
        // Each argument is followed by a space, so the logged line ends with a trailing space.
        all_args += ar + " ";
      }
      try
      {
        ioLib.Logger.writeLine(all_args, ioLib.Logger.INFO);
      }
      catch
      {

      }

      DWStorer dw = new DWStorer(Environment.GetEnvironmentVariable("DOCUWARE_USER") ?? "exampledomain\\docuware", Environment.GetEnvironmentVariable("DOCUWARE_PASSWORD"), "1 - Client Data", "http://dms.example/docuware/platform");

      if (args.Length == 0 || args[0] == "-h" || args[0] == "-?" || args[0] == "--help")
      {
        System.Console.WriteLine("Usage: ");
        System.Console.WriteLine("DWStorer.exe [-c] [-i[index]:[value]]+, [-f[filename]]+");
        System.Console.WriteLine("");
        System.Console.WriteLine(" -c indicates whether or not to clip all specified files. If multiple files are specified without this option, files will be stored separately with same indexes.");
        System.Console.WriteLine(" -i is for store indexes. Ex. -iCASE_ID:\"243441\"");
        System.Console.WriteLine(" -f for file names. Ex. -f\"test doc.doc\"");
      }
      else
      {
        List<string> indexes = new List<string>();
        List<string> files = new List<string>();
        bool doClip = false;
        foreach (var ar in args)
        {
          // -c must match exactly, while -i and -f take the rest of the argument with quotes
          // trimmed from both ends. Anything else is reported and skipped, and parsing continues.
          if (ar == "-c")
            doClip = true;
          else if (ar.StartsWith("-i"))
            indexes.Add(ar.Substring(2).Trim('"'));
          else if (ar.StartsWith("-f"))
            files.Add(ar.Substring(2).Trim('"'));
          else
            System.Console.WriteLine("Unknown option " + ar);
        }
        try
        {

          dw.EasyUploadToFileCabinet(indexes, files, doClip);
          Console.WriteLine("success");
          Environment.Exit(0);
        }
        catch (Exception e)
        {
          Console.WriteLine("error");
          Console.WriteLine("Exception: " + e);
          Environment.Exit(1);
        }
      }
    }
  }
}
