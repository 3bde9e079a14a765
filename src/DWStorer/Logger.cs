/*
 * Appends timestamped, level-tagged lines to text log files and can also echo them to the console.
 * Each write opens the file in append mode, writes, flushes and closes it, so no handle is kept
 * between calls and the line is on disk when the call returns. The level tag comes from
 * getErrorString, which has one overload for the errorLevel enum and one for the matching byte
 * constants. Overloads without a file argument use the static logFileName, which setLogFile
 * changes for all later calls. Write failures are caught and reported on the console instead of
 * thrown, except for the delete step in writeFileReplace.
 */
using System;
using System.IO;
using System.Collections;

namespace ioLib
{
  public static class Logger
  {
    /// <summary>
    /// This is a relative name, so it resolves against the current working directory, unlike
    /// WriteErrorLog, which builds its path from the application base directory.
    /// </summary>
    public static string logFileName = "application.log";

    /// <summary>
    /// These byte levels use the same numbers as errorLevel, so both getErrorString overloads map a
    /// given value to the same tag.
    /// </summary>
    public const byte SYSTEM = 0;
    public const byte INFO = 1;
    public const byte WARNING = 2;
    public const byte ERROR = 3;
    public const byte FATAL = 4;
    public const byte CRITICAL = 5;
    public const byte DEBUG = 6;
    public enum errorLevel : byte
    {
      SYSTEM = 0,
      INFO = 1,
      WARNING = 2,
      ERROR = 3,
      FATAL = 4,
      CRITICAL = 5,
      DEBUG = 6
    }

    /// <summary>
    /// Holds the formatted line between printing and writing in the writeAndPrintLine overloads; it
    /// is shared by all callers and reset to null at the end of each call.
    /// </summary>
    private static string tempString;

    /// <summary>
    /// Writes next to the executable instead of to logFileName, adds no level tag, and ignores
    /// every failure without printing anything.
    /// </summary>
    public static void WriteErrorLog(string message)
    {
      try
      {
        StreamWriter streamWriter = new StreamWriter(AppDomain.CurrentDomain.BaseDirectory + "\\" + logFileName, true);
        // The line is a two-digit-year timestamp, a space, then the message.
        streamWriter.WriteLine(DateTime.Now.ToString("MM/dd/yy HH:mm:ss") + " " + message);
        streamWriter.Flush();
        streamWriter.Close();
      }
      catch { }
    }

    public static void writeLine(string message, string file)
    {
      try
      {
        StreamWriter streamWriter = new StreamWriter(file, true);
        streamWriter.WriteLine(DateTime.Now.ToString("MM/dd/yy HH:mm:ss") + " " + message);
        streamWriter.Flush();
        streamWriter.Close();
      }
      catch (Exception)
      {
        Console.WriteLine("Failed to write file - access denied or out of space?");
        return;
      }
    }

    /// <summary>
    /// The level tag is padded to 12 characters and placed directly before the message, with no
    /// extra separator.
    /// </summary>
    public static void writeLine(string message, string file, errorLevel el)
    {
      try
      {
        StreamWriter streamWriter = new StreamWriter(file, true);
        streamWriter.WriteLine(DateTime.Now.ToString("MM/dd/yy HH:mm:ss") + " " + getErrorString(el) + message);
        streamWriter.Flush();
        streamWriter.Close();
      }
      catch (Exception)
      {
        Console.WriteLine("Failed to write file - access denied or out of space?");
        return;
      }
    }
    public static void writeLine(string message, string file, byte el)
    {
      try
      {
        StreamWriter streamWriter = new StreamWriter(file, true);
        streamWriter.WriteLine(DateTime.Now.ToString("MM/dd/yy HH:mm:ss") + " " + getErrorString(el) + message);
        streamWriter.Flush();
        streamWriter.Close();
      }
      catch (Exception)
      {
        Console.WriteLine("Failed to write file - access denied or out of space?");
        return;
      }
    }

    /// <summary>
    /// Writes to logFileName; Program calls the byte overload below to record its command line.
    /// </summary>
    public static void writeLine(string message)
    {
      try
      {
        StreamWriter streamWriter = new StreamWriter(logFileName, true);
        streamWriter.WriteLine(DateTime.Now.ToString("MM/dd/yy HH:mm:ss") + " " + message);
        streamWriter.Flush();
        streamWriter.Close();
      }
      catch (Exception)
      {
        Console.WriteLine("Failed to write file - access denied or out of space?");
        return;
      }
    }

    public static void writeLine(string message, errorLevel el)
    {
      try
      {
        StreamWriter streamWriter = new StreamWriter(logFileName, true);
        streamWriter.WriteLine(DateTime.Now.ToString("MM/dd/yy HH:mm:ss") + " " + getErrorString(el) + message);
        streamWriter.Flush();
        streamWriter.Close();
      }
      catch (Exception)
      {
        Console.WriteLine("Failed to write file - access denied or out of space?");
        return;
      }
    }
    public static void writeLine(string message, byte el)
    {
      try
      {
        StreamWriter streamWriter = new StreamWriter(logFileName, true);
        streamWriter.WriteLine(DateTime.Now.ToString("MM/dd/yy HH:mm:ss") + " " + getErrorString(el) + message);
        streamWriter.Flush();
        streamWriter.Close();
      }
      catch (Exception)
      {
        Console.WriteLine("Failed to write file - access denied or out of space?");
        return;
      }
    }

    /// <summary>
    /// Builds the line once so the console and the file get the same text and timestamp; if the
    /// file write fails, the console line has already been printed and a failure notice follows it.
    /// </summary>
    public static void writeAndPrintLine(string message, byte el)
    {
      tempString = DateTime.Now.ToString("MM/dd/yy HH:mm:ss") + " " + getErrorString(el) + message;
      Console.WriteLine(tempString);
      try
      {
        StreamWriter streamWriter = new StreamWriter(logFileName, true);
        streamWriter.WriteLine(tempString);
        streamWriter.Flush();
        streamWriter.Close();
      }
      catch (Exception)
      {
        Console.WriteLine("Failed to write file - access denied or out of space?");
      }
      tempString = null;
    }
    public static void writeAndPrintLine(string message, errorLevel el)
    {
      tempString = DateTime.Now.ToString("MM/dd/yy HH:mm:ss") + " " + getErrorString(el) + message;
      Console.WriteLine(tempString);
      try
      {
        StreamWriter streamWriter = new StreamWriter(logFileName, true);
        streamWriter.WriteLine(tempString);
        streamWriter.Flush();
        streamWriter.Close();
      }
      catch (Exception)
      {
        Console.WriteLine("Failed to write file - access denied or out of space?");
      }
      tempString = null;
    }

    public static void writeAndPrintLine(string message, string errorLog, errorLevel el)
    {
      tempString = DateTime.Now.ToString("MM/dd/yy HH:mm:ss") + " " + getErrorString(el) + message;
      Console.WriteLine(tempString);
      try
      {
        StreamWriter streamWriter = new StreamWriter(errorLog, true);
        streamWriter.WriteLine(tempString);
        streamWriter.Flush();
        streamWriter.Close();
      }
      catch (Exception)
      {
        Console.WriteLine("Failed to write file - access denied or out of space?");
      }
      tempString = null;
    }

    public static void writeAndPrintLine(string message, string errorLog, byte el)
    {
      tempString = DateTime.Now.ToString("MM/dd/yy HH:mm:ss") + " " + getErrorString(el) + message;
      Console.WriteLine(tempString);
      try
      {
        StreamWriter streamWriter = new StreamWriter(errorLog, true);
        streamWriter.WriteLine(tempString);
        streamWriter.Flush();
        streamWriter.Close();
      }
      catch (Exception)
      {
        Console.WriteLine("Failed to write file - access denied or out of space?");
      }
      tempString = null;
    }

    /// <summary>
    /// Writes the message exactly as given, with no timestamp, tag or line break.
    /// </summary>
    public static void writeRaw(string message, string file)
    {
      try
      {
        StreamWriter streamWriter = new StreamWriter(file, true);
        streamWriter.Write(message);
        streamWriter.Flush();
        streamWriter.Close();
      }
      catch (Exception)
      {
        Console.WriteLine("Failed to write file - access denied or out of space?");
        return;
      }
    }

    /// <summary>
    /// Like writeRaw but ends the line; it still adds no timestamp or tag.
    /// </summary>
    public static void writeLineRaw(string message, string file)
    {
      try
      {
        StreamWriter streamWriter = new StreamWriter(file, true);
        streamWriter.WriteLine(message);
        streamWriter.Flush();
        streamWriter.Close();
      }
      catch (Exception)
      {
        Console.WriteLine("Failed to write file - access denied or out of space?");
        return;
      }
    }

    /// <summary>
    /// Replaces the file's contents with the given lines by deleting the old file and then
    /// appending to a new one. File.Delete sits outside the try, so its exceptions reach the
    /// caller, while a missing file is not an error for it. Each element is cast to string, so a
    /// non-string element throws InvalidCastException, which the catch reports.
    /// </summary>
    public static void writeFileReplace(ArrayList lines, string file)
    {
      File.Delete(file);

      StreamWriter sw = null;
      try
      {
        sw = new StreamWriter(file, true);
        foreach (string s in lines)
        {
          sw.WriteLine(s);
        }
        sw.Flush();
        sw.Close();
      }
      catch (Exception)
      {
        Console.WriteLine("Failed to write file - access denied or out of space?");
        return;
      }
    }

    /// <summary>
    /// Returns a bracketed tag padded with spaces to 12 characters so that messages line up.
    /// Example: INFO gives "[INFO]:" (7 characters) plus 5 spaces, and CRITICAL gives "[CRITICAL]:"
    /// (11) plus 1. A value outside the enum's members falls to [WHAT]:.
    /// </summary>
    public static string getErrorString(errorLevel el)
    {
      string s = "";
      switch (el)
      {
        case errorLevel.SYSTEM:
          s = "[SYSTEM]:";
          break;
        case errorLevel.INFO:
          s = "[INFO]:";
          break;
        case errorLevel.WARNING:
          s = "[WARNING]:";
          break;
        case errorLevel.ERROR:
          s = "[ERROR]:";
          break;
        case errorLevel.FATAL:
          s = "[FATAL]:";
          break;
        case errorLevel.CRITICAL:
          s = "[CRITICAL]:";
          break;
        case errorLevel.DEBUG:
          s = "[DEBUG]:";
          break;
        default:
          s = "[WHAT]:";
          break;
      }
      s = s.PadRight(12);
      return s;
    }

    /// <summary>
    /// Uses the same mapping for the byte constants, so any byte above 6 gives [WHAT]:.
    /// </summary>
    public static string getErrorString(byte el)
    {
      string s = "";
      switch (el)
      {
        case SYSTEM:
          s = "[SYSTEM]:";
          break;
        case INFO:
          s = "[INFO]:";
          break;
        case WARNING:
          s = "[WARNING]:";
          break;
        case ERROR:
          s = "[ERROR]:";
          break;
        case FATAL:
          s = "[FATAL]:";
          break;
        case CRITICAL:
          s = "[CRITICAL]:";
          break;
        case DEBUG:
          s = "[DEBUG]:";
          break;
        default:
          s = "[WHAT]:";
          break;
      }
      s = s.PadRight(12);
      return s;
    }

    /// <summary>
    /// Changes the target of every overload that has no file argument, including the
    /// writeAndPrintLine call used by DWStorer.
    /// </summary>
    public static void setLogFile(string logFile)
    {
      logFileName = logFile;
    }
  }
}
