/*
 * Holds one file upload's target URL, extra form fields, and the file with its form field name and
 * content type, along with its progress flags, response text and four callback delegates.
 * Subclasses override Upload as a coroutine, call the protected delegates, and set the protected
 * complete and result fields; the base Upload only logs when UploadManager.DEBUG is on.
 * GetTotalContentLength sizes a multipart/form-data body from the same fields and file, so its
 * byte layout must match what a subclass writes. Cancel only raises a flag, and a running Upload
 * has to check UploadCancelled itself to stop.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using UnityEngine;

namespace JalvaNor.Platypus.Network
{
    public class BaseUploadObject : IUploadObject
    {
        private string _url = string.Empty;
        /// <summary>
        /// The constructor replaces this with the caller's collection as given; if that argument is
        /// null, GetTotalContentLength throws when it reads Keys.
        /// </summary>
        private NameValueCollection _nameValueCollection = new NameValueCollection();

        private string _filePath = string.Empty;
        private string _fileParamName = string.Empty;
        private string _fileContentType = string.Empty;

        private int _instances = 0;

        /// <summary>
        /// Set from outside by whoever starts Upload; UploadSequencer treats a non-null value as
        /// "already started" and does not start the upload a second time.
        /// </summary>
        private Coroutine _uploadCoroutine = null;

        /// <summary>
        /// Protected so a subclass can set it once the request has ended; HttpMultipartUploadObject
        /// sets it after both a success and a failed response.
        /// </summary>
        protected bool _uploadComplete = false;
        private bool _uploadCancelled = false;

        protected string _uploadResult = string.Empty;

        public BaseUploadObject( string url, NameValueCollection nameValueCollection, string filePath, string fileParamName, string fileContentType )
        {
            _url = url;
            _nameValueCollection = nameValueCollection;
            _filePath = filePath;
            _fileParamName = fileParamName;
            _fileContentType = fileContentType;
        }

        public virtual IEnumerator Upload()
        {
            if( UploadManager.DEBUG )
            {
                Debug.Log( "BaseUploadObject::Upload -> Nothing implemented here." );
            }

            yield return null;
        }

        /// <summary>
        /// Returns the exact byte size of the body that HttpMultipartUploadObject.Upload writes, so
        /// that size can go out as ContentLength while write buffering is off. Sizes are counted in
        /// encoded bytes, not characters, so non-ASCII field values count at their full UTF-8
        /// length. Example with boundary "b": each separator is 7 bytes and the trailer is 9, and a
        /// field k=v adds 7 + 45 = 52 bytes.
        /// </summary>
        protected long GetTotalContentLength( string boundary )
        {
            long contentLength = 0;

            byte[] boundaryBytes = Encoding.ASCII.GetBytes( "\r\n--" + boundary + "\r\n" );

            string formDataTemplate = "Content-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}";
            foreach( string key in NameValueCollection.Keys )
            {
                contentLength += boundaryBytes.Length;

                string formItem = string.Format( formDataTemplate, key, NameValueCollection[key] );

                byte[] formItemBytes = Encoding.UTF8.GetBytes( formItem );

                contentLength += formItemBytes.Length;
            }

            // This separator opens the file part; when there are no fields, it is the only
            // separator before the file header.
            contentLength += boundaryBytes.Length;

            string headerTemplate = "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: {2}\r\n\r\n";

            // FilePath is placed in the filename attribute exactly as given, including any
            // directories.
            string header = string.Format( headerTemplate, FileParamName, FilePath, FileContentType );

            byte[] headerBytes = Encoding.UTF8.GetBytes( header );

            contentLength += headerBytes.Length;

            // The file is opened only to read its Length. A missing file throws here, before any
            // request is made. The file must keep this size until it is uploaded, or the body will
            // not match the declared length.
            FileStream fileStream = new FileStream( FilePath, FileMode.Open, FileAccess.Read );

            contentLength += fileStream.Length;

            fileStream.Close();

            byte[] trailer = System.Text.Encoding.ASCII.GetBytes( "\r\n--" + boundary + "--\r\n" );

            contentLength += trailer.Length;

            return contentLength;
        }

        /// <summary>
        /// Only sets a flag. Nothing stops until the running Upload coroutine checks
        /// UploadCancelled.
        /// </summary>
        public virtual void Cancel()
        {
            _uploadCancelled = true;
        }

        /// <summary>
        /// Adds all four handlers in a single call; combining a null delegate leaves that chain
        /// unchanged. The call also bumps the instance count.
        /// </summary>
        public void Subscribe( UploadProgressUpdate progressUpdate,
                               UploadCancelled uploadCancelled,
                               UploadError uploadError,
                               UploadComplete uploadComplete )
        {
            onUploadProgressUpdate += progressUpdate;
            onUploadCancelled += uploadCancelled;
            onUploadError += uploadError;
            onUploadComplete += uploadComplete;

            CreateInstance();
        }

        public void Unsubscribe( UploadProgressUpdate progressUpdate,
                                 UploadCancelled uploadCancelled,
                                 UploadError uploadError,
                                 UploadComplete uploadComplete )
        {
            onUploadProgressUpdate -= progressUpdate;
            onUploadCancelled -= uploadCancelled;
            onUploadError -= uploadError;
            onUploadComplete -= uploadComplete;

            DestroyInstance();
        }

        private void CreateInstance()
        {
            _instances ++;
        }

        private void DestroyInstance()
        {
            _instances --;
        }

        public string                   Url                 { get { return _url; } }
        public NameValueCollection      NameValueCollection { get { return _nameValueCollection; } }
        public string                   FilePath            { get { return _filePath; } }
        public string                   FileParamName       { get { return _fileParamName; } }
        public string                   FileContentType     { get { return _fileContentType; } }

        public Coroutine                UploadCoroutine     { get { return _uploadCoroutine; } set { _uploadCoroutine = value; } }

        public bool                     UploadComplete      { get { return _uploadComplete; } }
        public bool                     UploadCancelled     { get { return _uploadCancelled; } }

        public string                   UploadResult        { get { return _uploadResult; } }

        /// <summary>
        /// Each property returns the current delegate chain, which is null while no handler is
        /// attached.
        /// </summary>
        public UploadProgressUpdate     UploadProgressUpdateEvent   { get { return onUploadProgressUpdate; } }
        public UploadCancelled          UploadCancelledEvent        { get { return onUploadCancelled; } }
        public UploadError              UploadErrorEvent            { get { return onUploadError; } }
        public UploadComplete           UploadCompleteEvent         { get { return onUploadComplete; } }

        /// <summary>
        /// Kept as protected fields rather than field-like events so that subclasses can invoke
        /// them directly.
        /// </summary>
        protected UploadProgressUpdate  onUploadProgressUpdate;
        protected UploadCancelled       onUploadCancelled;
        protected UploadError           onUploadError;
        protected UploadComplete        onUploadComplete;

        /// <summary>
        /// These accessors write the same fields that Subscribe uses, so a handler added one way
        /// can be removed the other way. Unlike Subscribe, they leave the instance count unchanged.
        /// </summary>
        public event    UploadProgressUpdate    OnUploadProgressUpdate  { add { onUploadProgressUpdate += value; } remove { onUploadProgressUpdate -= value; } }
        public event    UploadCancelled         OnUploadCancelled       { add { onUploadCancelled += value; } remove { onUploadCancelled -= value; } }
        public event    UploadError             OnUploadError           { add { onUploadError += value; } remove { onUploadError -= value; } }
        public event    UploadComplete          OnUploadComplete        { add { onUploadComplete += value; } remove { onUploadComplete -= value; } }
    }
}
