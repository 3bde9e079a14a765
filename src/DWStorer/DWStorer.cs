/*
 * Stores files in a DocuWare file cabinet through the platform client. The constructor only keeps
 * the credentials, cabinet name and server URL. Each public upload method opens its own connection
 * with connect, builds a Document from its arguments plus a DOCUMENTDATE timestamp, uploads it and
 * then calls disconnect. connect and disconnect share the conn and cabinet fields, so an upload
 * method must call connect before it touches cabinet.
 */
using System;
using System.Collections.Generic;
using DocuWare.Platform.ServerClient;
using System.Linq;
using System.IO;
namespace DWStorer
{
  class DWStorer
  {
    private string dwUser;
    private string dwPassword;
    private string dwCabinet;
    private string dwURL;
    private ServiceConnection conn;
    private DocuWare.Platform.ServerClient.FileCabinet cabinet;

    public DWStorer(string dwUser, string dwPassword, string dwCabinet, string dwURL)
    {
      this.dwUser = dwUser;
      this.dwPassword = dwPassword;
      this.dwCabinet = dwCabinet;
      this.dwURL = dwURL;
    }

    /// <summary>
    /// Logs in with Windows authentication, takes the first organization and picks the cabinet
    /// whose name equals dwCabinet exactly. First() throws when no cabinet matches; that failure,
    /// like any login failure, is logged as an error and turned into false.
    /// </summary>
    private bool connect()
    {
      try
      {
        conn = ServiceConnection.CreateWithWindowsAuthentication(new Uri(dwURL), dwUser, dwPassword);
        cabinet = conn.Organizations[0].GetFileCabinetsFromFilecabinetsRelation().FileCabinet.Where(f => f.Name == dwCabinet).First();
        return true;
      }
      catch(Exception ex)
      {
        ioLib.Logger.writeAndPrintLine("Could not connect to Docuware API: " + ex, ioLib.Logger.ERROR);
        return false;
      }
    }

    private void disconnect()
    {
      cabinet = null;
      conn.Disconnect();
    }

    public void EasyUploadToFileCabinet(List<string> indexes, List<string> files, bool doClip)
    {
      if(!connect())
      {
        throw new InvalidOperationException("Could not connect to Docuware API");
      }
      DocuWare.Platform.ServerClient.Document document = new DocuWare.Platform.ServerClient.Document();  
      FileInfo[] fileInfo = new FileInfo[files.Count];
      for (int i = 0; i < files.Count; i++)
        fileInfo[i] = new FileInfo(files[i].Trim('"'));
      document.Fields = new List<DocumentIndexField>();
      // Each index string has the form NAME:VALUE and is split at the first colon only, so a value
      // may itself contain colons, and quotes are trimmed from both parts. Example:
      // CASE_ID:"243441 gives field CASE_ID with value 243441. A string with no colon yields a
      // single part, and str[1] then throws.
      foreach (var i in indexes)
      {
        string[] str = i.Split(new char[] { ':' }, 2);
        str[0] = str[0].Trim('"');
        str[1] = str[1].Trim('"');
        document.Fields.Add(DocuWare.Platform.ServerClient.DocumentIndexField.Create(str[0], str[1]));
      }

      // The timestamp is added after the caller's indexes and uses local time in yyyy-MM-dd
      // HH:mm:ss form.
      document.Fields.Add(DocumentIndexField.Create("DOCUMENTDATE", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));

      // With doClip all files go into one document; otherwise the same index set is uploaded once
      // per file, giving one document per file.
      if (doClip)
      {
        cabinet.EasyUploadDocument(fileInfo, document);
      }
      else
      {
        foreach(var fileName in files)
          cabinet.UploadDocument(document, new FileInfo[] { new FileInfo(fileName) });
      }
      disconnect();
    }

    /// <summary>
    /// Uploads one file with a fixed set of index fields built from the arguments, with STATUS set
    /// to NEW and STOREDBY set to DWStorer.
    /// </summary>
    public void EasyUploadToFileCabinet(string casenum, string name, string category, string doctype, string provider, string filename)
    {
      if (!connect())
      {
        throw new InvalidOperationException("Could not connect to Docuware API");
      }
      FileInfo fileInfo = new FileInfo(filename);
      DocuWare.Platform.ServerClient.Document document = new DocuWare.Platform.ServerClient.Document();
      document.Fields = new List<DocumentIndexField>();
      document.Fields.Add(DocumentIndexField.Create("CASE_ID", casenum));
      document.Fields.Add(DocumentIndexField.Create("LAST_NAME", name));
      document.Fields.Add(DocumentIndexField.Create("CATEGORY", category));
      document.Fields.Add(DocumentIndexField.Create("DOCUMENT_TYPE", doctype));
      document.Fields.Add(DocumentIndexField.Create("CASE_ID", casenum));
      document.Fields.Add(DocumentIndexField.Create("PROVIDER", provider));
      document.Fields.Add(DocumentIndexField.Create("STATUS", "NEW"));
      document.Fields.Add(DocumentIndexField.Create("STOREDBY", "DWStorer"));
      document.Fields.Add(DocumentIndexField.Create("DOCUMENTDATE", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));

      cabinet.UploadDocument(document, new FileInfo[] { fileInfo });
      disconnect();
    }
  }
}
