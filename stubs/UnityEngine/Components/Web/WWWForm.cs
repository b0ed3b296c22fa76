// Stand-in for UnityEngine's WWWForm (engine not available): builds a url-encoded or multipart form body.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>Form fields for a POST: url-encoded, or multipart once binary data is added.</summary>
    public class WWWForm
    {
        private readonly List<Field> m_Fields = new List<Field>();
        private readonly string m_Boundary = "----form" + Guid.NewGuid().ToString("N");
        private bool m_Multipart;

        public void AddField(string fieldName, string value)
        {
            m_Fields.Add(new Field(fieldName, Encoding.UTF8.GetBytes(value ?? ""), null, null));
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            m_Multipart = true;
            m_Fields.Add(new Field(fieldName, contents ?? new byte[0], fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
        }

        /// <summary>The request headers for this body (a new dictionary on each read).</summary>
        public Dictionary<string, string> headers
        {
            get
            {
                Dictionary<string, string> result = new Dictionary<string, string>();
                result["Content-Type"] = m_Multipart ? "multipart/form-data; boundary=\"" + m_Boundary + "\"" : "application/x-www-form-urlencoded";
                return result;
            }
        }

        public byte[] data
        {
            get
            {
                if (!m_Multipart)
                {
                    StringBuilder text = new StringBuilder();
                    foreach (Field field in m_Fields)
                    {
                        if (text.Length > 0)
                        {
                            text.Append('&');
                        }
                        text.Append(Uri.EscapeDataString(field.Name)).Append('=').Append(Uri.EscapeDataString(Encoding.UTF8.GetString(field.Data)));
                    }
                    return Encoding.UTF8.GetBytes(text.ToString());
                }
                using (MemoryStream body = new MemoryStream())
                {
                    foreach (Field field in m_Fields)
                    {
                        StringBuilder head = new StringBuilder();
                        head.Append("--").Append(m_Boundary).Append("\r\n");
                        head.Append("Content-Disposition: form-data; name=\"").Append(field.Name).Append('"');
                        if (field.FileName != null)
                        {
                            head.Append("; filename=\"").Append(field.FileName).Append("\"\r\nContent-Type: ").Append(field.MimeType);
                        }
                        else
                        {
                            head.Append("\r\nContent-Type: text/plain; charset=\"utf-8\"");
                        }
                        head.Append("\r\n\r\n");
                        byte[] headBytes = Encoding.UTF8.GetBytes(head.ToString());
                        body.Write(headBytes, 0, headBytes.Length);
                        body.Write(field.Data, 0, field.Data.Length);
                        body.Write(new byte[] { 13, 10 }, 0, 2);
                    }
                    byte[] tail = Encoding.UTF8.GetBytes("--" + m_Boundary + "--\r\n");
                    body.Write(tail, 0, tail.Length);
                    return body.ToArray();
                }
            }
        }

        /// <summary>One form field.</summary>
        private sealed class Field
        {
            public readonly string Name;
            public readonly byte[] Data;
            public readonly string FileName;
            public readonly string MimeType;

            public Field(string name, byte[] data, string fileName, string mimeType)
            {
                Name = name;
                Data = data;
                FileName = fileName;
                MimeType = mimeType;
            }
        }
    }
}
