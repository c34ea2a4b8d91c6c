using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;

namespace JalbeNix.PdfValidation.PdfHandling
{
    /// <summary>
    /// To handle the cleanup of opened streams and correct disposal after
    /// the network streams are retrieved and downloaded to local.
    /// </summary>
    class PDFStreamManager : IDisposable
    {
        private string m_fileName;
        private string m_tempFile;
        private Stream m_stream;

        public Stream Stream
        {
            get { return m_stream; }
        }
        /// <summary>
        /// m_tempFile stays null here, so Dispose only disposes the given stream, which the manager
        /// now owns.
        /// </summary>
        public PDFStreamManager(Stream stream, string fileName)
        {
            m_stream = stream;
            m_fileName = fileName;
        }
        public PDFStreamManager(string fileName)
        {
            string file = "file://";
            if (fileName.ToLower().StartsWith(file))
            {
                fileName = fileName.Substring(file.Length);
                if (fileName.Length > 2 && fileName[0] == '/' && char.IsLetter(fileName[1]) && fileName[2] == ':')
                    fileName = fileName.Substring(1);
            }
            m_fileName = fileName;
            Uri remote;
            // Only an absolute non-file URI such as http counts as remote. A Windows path like
            // "C:\doc.pdf" parses as a file URI, and a relative path fails to parse, so both open
            // directly.
            if(Uri.TryCreate(fileName,UriKind.Absolute,out remote)&&!remote.IsFile)
            {
                m_tempFile = Path.GetTempFileName();
                // GetTempFileName has already created the empty file. The using block closes the
                // write handle before the file is reopened for reading.
                using (FileStream outstream = File.OpenWrite(m_tempFile))
                {
                    new WebClient().OpenRead(remote).CopyTo(outstream);
                }
                m_stream = new FileStream(m_tempFile, FileMode.Open, FileAccess.Read);
            }
            else
            {
                m_stream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                m_tempFile = null;
            }
        }
        /// <summary>
        /// For clean up of file streams
        /// </summary>
        public void Dispose()
        {
            m_stream?.Dispose();
            if (m_tempFile != null)
                File.Delete(m_tempFile);//Clean up temporary file from FileStream
        }
    }
}
