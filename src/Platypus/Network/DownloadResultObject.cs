/*
 * Wraps a finished download's payload as an asset bundle, text, texture or audio clip, tagged with
 * its FileType so callers know which getter holds data. The WWW constructor reads the WWW property
 * that matches the type, while the other constructors wrap an object that is already loaded.
 */
using UnityEngine;
using System;

namespace JalvaNor.Platypus.Network
{
	public class DownloadResultObject
	{
		private FileType _fileType = FileType.DEFAULT;
		private AssetBundle _assetBundle;
		private string _textAsset;
		private Texture2D _image;
		private AudioClip _audio;
		
		public DownloadResultObject(WWW www, FileType fileType)
		{
			_fileType = fileType;

			try
			{
				switch (this.FileType)
				{
				    case FileType.ASSETBUNDLE:
				        _assetBundle = www.assetBundle;
				        break;
				    case FileType.TEXTASSET:
				        _textAsset = www.text;
				        break;
				    case FileType.IMAGE:
				        _image = www.texture;
				        break;
				    case FileType.VIDEO:
				        // VIDEO keeps its FileType but stores no payload, so every getter returns
				        // null.
				        break;
				    case FileType.AUDIO:
				        _audio = www.GetAudioClip();
				        break;
				    default:
				        throw new Exception("Trying to create download result object from unknown file type.");
				}
			}
			catch(Exception e)
			{
				// Errors are logged, not rethrown, so the object still exists with its FileType
				// set and a null payload.
				Debug.LogException(e);
			}
		}
		
		public DownloadResultObject(AssetBundle assetBundle)
		{
			_fileType = FileType.ASSETBUNDLE;
			_assetBundle = assetBundle;
		}
		
		public DownloadResultObject(TextAsset textAsset)
		{
			_fileType = FileType.TEXTASSET;
			_textAsset = textAsset.text;
		}
		
		public DownloadResultObject(Texture2D image)
		{
			_fileType = FileType.IMAGE;
			_image = image;
		}

		public DownloadResultObject(AudioClip audio)
		{
			_fileType = FileType.AUDIO;
			_audio = audio;
		}

		public AssetBundle AssetBundle { get { return this._assetBundle; } }
		public string TextAsset { get { return this._textAsset; } }
		public Texture2D Image { get { return this._image; } }
		public AudioClip Audio { get { return this._audio; } }
		public FileType FileType { get { return this._fileType; } }
	}
}
