/*
 * Gives a data class JSON save and load to a .sav file, named after a key, under the app's
 * internal storage path.
 */
using System;
using System.IO;
using Hive;
using Hive.IO.DataProviders;
using Hive.Serializers;
using UnityEngine;

namespace PolyArtbook.Serialization
{
	public class Serializable<T> where T : class
	{
		public Serializable()
		{
		}

		public void Save( string name )
		{
			var provider   = new CommonFileSystemDataProvider();
			var serializer = new NewtonsoftJsonSerializer();

			using ( Stream stream = provider.CreateFile( HiveFoundation.Instance.InternalStoragePath + "/" + name + ".sav" ) )
			{
				serializer.Serialize( stream, this );
			}
		}

		/// <summary>
		/// Returns null when the file is missing, when reading fails (the exception is logged, not
		/// thrown), or when the result is not a T.
		/// </summary>
		public static T Load( string name )
		{
			var provider = new CommonFileSystemDataProvider();
			var path     = HiveFoundation.Instance.InternalStoragePath + "/" + name + ".sav";

			if ( !provider.FileExists( path ) )
			{
				return null;
			}

			T data = null;

			try
			{
				using ( Stream stream = provider.OpenFile( path ) )
				{
					var serializer = new NewtonsoftJsonSerializer();
					data = serializer.Deserialize( stream, typeof( T ) ) as T;
				}
			}
			catch ( Exception exception )
			{
				Debug.LogException( exception );
			}

			return data;
		}

		/// <summary>
		/// Checks only that the file exists, not that it can be read.
		/// </summary>
		public static bool IsExists( string name )
		{
			var provider = new CommonFileSystemDataProvider();
			var path     = HiveFoundation.Instance.InternalStoragePath + "/" + name + ".sav";

			return provider.FileExists( path );
		}
	}
}
