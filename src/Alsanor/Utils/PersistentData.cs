/*
 * Keeps one object of type T in memory, tied to a file path. Load replaces it with the JSON read
 * from that file, and Write saves it back as JSON. Failures are logged, not thrown, so callers
 * always keep some object, created fresh with new T when nothing else is available.
 */
using UnityEngine;
using System;

using Alsanor.Foundation.Json;
using Alsanor.Hex4;

namespace Alsanor.Utils
{
	public class PersistentData<T>
		where T : class , new()
	{
		private T _data;
		private string _path;
		public PersistentData( string path )
		{
			_path = path;
			_data = new T();
		}
		public PersistentData( string path, T data )
		{
			_path = path;
			_data = data;
		}

		public T data
		{
			get
			{
				// A null left behind by Load is replaced here with a fresh object, and the path is
				// logged.
				if ( _data == null )
				{
					Reset();
					Log.Error( "get persistent data null " + _path, string.Empty  );
				}
				return _data;
			}
		}

		public void Load()
		{
			if ( !System.IO.File.Exists( _path ) )
			{
				// With no file, the current object stays as it is, normally the new T from the
				// constructor.
				return;
			}
			try
			{
				string data = System.IO.File.ReadAllText( _path );
				_data = JSON.Deserialize<T>( data );
				// A null result is kept until the next access to data resets it.
				if ( _data == null )
				{
					Log.Error( "JSON.Deserialize persistent data null " + _path, string.Empty );
				}
			}
			catch( System.Exception e )
			{
				// If reading or parsing throws, _data is not assigned and keeps its previous
				// value.
				Log.Error( "Failed to load persistent data path " + _path, e.Message );
			}
		}

		public void Write()
		{
			try
			{
				string data = JSON.Serialize( _data );
				// The ".tmp" argument is passed to the project's File.SafeWriteAllText along with
				// the path and the JSON text.
				File.SafeWriteAllText( _path, data, ".tmp");
			}
			catch( Exception e )
			{
				Log.Error( "Failed to save persistent data path " + _path, e.Message );
			}
		}

		public void Reset()
		{
			_data = new T();
		}
	}
}
