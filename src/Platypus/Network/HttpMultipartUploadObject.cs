/*
 * Sends the form fields and the file as a single multipart/form-data POST through HttpWebRequest,
 * running inside a Unity coroutine. The full body length is computed up front by the base
 * GetTotalContentLength. The body is then written in the same order: each field after a separator,
 * one more separator, the file header, the file in 4 KB chunks, and the closing boundary. One
 * chunk goes out per frame, with a progress callback after each and a cancellation check before
 * the next. When the body is finished, the response text is stored in UploadResult and the error
 * or complete callbacks are raised.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using UnityEngine;

namespace JalvaNor.Platypus.Network
{
    public class HttpMultipartUploadObject : BaseUploadObject
    {
        public HttpMultipartUploadObject( string url, NameValueCollection nameValueCollection, string filePath, string fileParamName, string fileContentType ) : base( url, nameValueCollection, filePath, fileParamName, fileContentType )
        {

        }

        public override IEnumerator Upload()
        {
            // The boundary is built from the current tick count in hex, so each call gets a fresh
            // one; it must not occur anywhere inside the body.
            string boundary = "---------------------------" + DateTime.Now.Ticks.ToString( "x" );

            byte[] boundaryBytes = System.Text.Encoding.ASCII.GetBytes( "\r\n--" + boundary + "\r\n" );

            // This must be given the same boundary string that is written below, or the counted
            // length will differ from what is sent.
            long contentLength = GetTotalContentLength( boundary );

            HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create( Url );
            httpWebRequest.ContentType = "multipart/form-data; boundary=" + boundary;
            httpWebRequest.ContentLength = contentLength;
            httpWebRequest.Method = "POST";
            httpWebRequest.KeepAlive = true;
            httpWebRequest.Credentials = System.Net.CredentialCache.DefaultCredentials;
            // With buffering off, bytes are sent as they are written, so the total written has to
            // equal ContentLength exactly.
            httpWebRequest.AllowWriteStreamBuffering = false;

            Stream requestStream = httpWebRequest.GetRequestStream();

            string formDataTemplate = "Content-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}";
            foreach( string key in NameValueCollection.Keys )
            {
                requestStream.Write( boundaryBytes, 0, boundaryBytes.Length );

                string formItem = string.Format( formDataTemplate, key, NameValueCollection[key] );

                byte[] formItemBytes = System.Text.Encoding.UTF8.GetBytes( formItem );

                requestStream.Write( formItemBytes, 0, formItemBytes.Length );
            }

            requestStream.Write( boundaryBytes, 0, boundaryBytes.Length );

            string headerTemplate = "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: {2}\r\n\r\n";

            string header = string.Format( headerTemplate, FileParamName, FilePath, FileContentType );

            byte[] byteHeader = System.Text.Encoding.UTF8.GetBytes( header );

            requestStream.Write( byteHeader, 0, byteHeader.Length );

            FileStream readStream = new FileStream( FilePath, FileMode.Open, FileAccess.Read );

            byte[] buffer = new byte[4 * 1024];

            int bytesRead = 0;

            long totalBytes = readStream.Length;
            long totalBytesWritten = 0;

            // Stops at end of file or when a cancel is seen at the top of a frame. Example: a
            // 10,000-byte file goes out as 4096, 4096 and 1808 bytes over three frames, reporting
            // progress of about 0.41, 0.82 and 1.0. An empty file never enters the loop, so there
            // is no division by zero.
            while( ( bytesRead = readStream.Read( buffer, 0, buffer.Length ) ) != 0 && UploadCancelled == false )
            {
                requestStream.Write( buffer, 0, bytesRead );
                totalBytesWritten += bytesRead;

                requestStream.Flush();

                if( onUploadProgressUpdate != null )
                {
                    onUploadProgressUpdate( this, 1.0f * totalBytesWritten / totalBytes );
                }

                yield return null;
            }

            readStream.Close();

            // When cancelled, the stream is closed without the trailer and no response is read;
            // _uploadComplete stays false.
            if( UploadCancelled == true )
            {
                requestStream.Close();

                if( onUploadCancelled != null )
                {
                    onUploadCancelled( this );
                }
            }

            else
            {
                // This closing boundary is the last item counted by GetTotalContentLength.
                byte[] trailer = System.Text.Encoding.ASCII.GetBytes( "\r\n--" + boundary + "--\r\n" );

                requestStream.Write( trailer, 0, trailer.Length );
                requestStream.Close();

                WebResponse webResponse = null;
                string error = null;

                // An error status or a failed read is logged and raised as an upload error. The
                // upload is still marked complete, and UploadResult stays empty.
                try
                {
                    // GetResponse throws a WebException on an error status, which sends control to
                    // the catch block below.
                    webResponse = httpWebRequest.GetResponse();

                    Stream responseStream = webResponse.GetResponseStream();
                    StreamReader streamReader = new StreamReader( responseStream );

                    _uploadResult = streamReader.ReadToEnd();

                    streamReader.Close();
                    webResponse.Close();
                }

                catch( Exception exception )
                {
                    Debug.LogError( "Upload file exception" );
                    Debug.LogException( exception );
                    error = exception.Message;

                    if( webResponse != null )
                    {
                        webResponse.Close();
                        webResponse = null;
                    }
                }

                httpWebRequest = null;

                // Set before the callbacks run, so handlers already see UploadComplete as true.
                _uploadComplete = true;

                if( error != null && onUploadError != null )
                {
                    onUploadError( this, error );
                }

                // The final 1.0 progress update is sent only on success, even if the chunk loop
                // has already reported 1.0.
                if( error == null && onUploadProgressUpdate != null )
                {
                    onUploadProgressUpdate( this, 1.0f );
                }

                if( error == null && onUploadComplete != null )
                {
                    onUploadComplete( this );
                }
            }
        }
    }
}
