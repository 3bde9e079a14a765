// Stand-in for DocuWare's .NET client (DocuWare.Platform.ServerClient) and its platform server.
// No package registry serves that client, so this small replacement lets DWStorer run on this machine.
// The platform is the folder named by the environment variable DOCUWARE_PLATFORM_ROOT: each subfolder is
// an organization, each subfolder of that a file cabinet, and each stored document a numbered folder in
// its cabinet holding a copy of its files and index.txt (one NAME=value line per index field).
// Only the members that DWStorer calls are here. Windows sign-in is not rebuilt: user and password are
// not checked.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DocuWare.Platform.ServerClient
{
  public class ServiceConnection
  {
    private string root;

    public static ServiceConnection CreateWithWindowsAuthentication(Uri serviceUri, string user, string password)
    {
      string root = Environment.GetEnvironmentVariable("DOCUWARE_PLATFORM_ROOT");
      if (string.IsNullOrEmpty(root) || !Directory.Exists(root))
        throw new InvalidOperationException("No DocuWare platform for " + serviceUri + ": DOCUWARE_PLATFORM_ROOT names no folder");
      ServiceConnection conn = new ServiceConnection();
      conn.root = root;
      return conn;
    }

    public Organization[] Organizations
    {
      get { return SubFolders(root).Select(d => new Organization(d)).ToArray(); }
    }

    public void Disconnect()
    {
      root = null;
    }

    internal static IEnumerable<string> SubFolders(string folder)
    {
      return Directory.GetDirectories(folder).OrderBy(d => d, StringComparer.Ordinal);
    }
  }

  public class Organization
  {
    private string folder;

    internal Organization(string folder)
    {
      this.folder = folder;
    }

    public FileCabinets GetFileCabinetsFromFilecabinetsRelation()
    {
      FileCabinets cabinets = new FileCabinets();
      cabinets.FileCabinet = ServiceConnection.SubFolders(folder).Select(d => new FileCabinet(d)).ToList();
      return cabinets;
    }
  }

  public class FileCabinets
  {
    public List<FileCabinet> FileCabinet { get; set; }
  }

  public class FileCabinet
  {
    private string folder;

    internal FileCabinet(string folder)
    {
      this.folder = folder;
    }

    public string Name
    {
      get { return Path.GetFileName(folder); }
    }

    public void EasyUploadDocument(FileInfo[] files, Document document)
    {
      UploadDocument(document, files);
    }

    public void UploadDocument(Document document, FileInfo[] files)
    {
      // read every file first, so that a missing one fails the upload before a document is made
      List<byte[]> contents = files.Select(f => File.ReadAllBytes(f.FullName)).ToList();
      int number = 1;
      while (Directory.Exists(Path.Combine(folder, number.ToString())))
        number++;
      string target = Directory.CreateDirectory(Path.Combine(folder, number.ToString())).FullName;
      for (int i = 0; i < files.Length; i++)
        File.WriteAllBytes(Path.Combine(target, files[i].Name), contents[i]);
      File.WriteAllLines(Path.Combine(target, "index.txt"), document.Fields.Select(f => f.Name + "=" + f.Value));
    }
  }

  public class Document
  {
    public List<DocumentIndexField> Fields { get; set; }
  }

  public class DocumentIndexField
  {
    internal string Name;
    internal string Value;

    public static DocumentIndexField Create(string name, string value)
    {
      DocumentIndexField field = new DocumentIndexField();
      field.Name = name;
      field.Value = value;
      return field;
    }
  }
}
