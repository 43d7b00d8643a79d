/*
 * Creates, reads, overwrites and deletes text files while holding a named system mutex, so that
 * callers using the same mutex name take turns on the file. Each public method gets the mutex
 * through LockResource, does its file work in a try block, and releases the mutex in finally
 * through UnlockResource. Write and delete failures are caught and reported as false. A load that
 * fails gives an empty string, and a load of the same path as the last successful load gives null.
 */
using System;
using System.IO;
using System.Threading;
using System.Diagnostics;

namespace Welsavex.Autobahn.IO
{
	/// <summary>
	/// Summary description for AutobahnFile.
	/// </summary>
	public class AutobahnFile
	{
		/// <summary>
		/// Path of the last file LoadTextFile read successfully on this instance; it starts empty.
		/// </summary>
		private string CurrentFileName = string.Empty;

		public AutobahnFile()
		{
		}
		/// <summary>
		/// FileMode.Create makes a new file or empties an existing one. If setting the attribute
		/// throws after the content is written, the result is still false.
		/// </summary>
		public bool CreateFile( string mutexName, string filePath, string fileContent )
		{
			bool bSuccess = false;
			Mutex	resLocker = LockResource( mutexName );
			try
			{
				using( FileStream fileStream = File.Open( filePath, FileMode.Create ) )
				{
					Debug.Assert( null != fileStream );
					using( StreamWriter fileHandle = new StreamWriter( fileStream ) )
					{
						Debug.Assert( null != fileHandle );
						fileHandle.Write( fileContent );
						fileHandle.Close();
						bSuccess = true;

					}
					fileStream.Close();
				}
				File.SetAttributes( filePath, FileAttributes.NotContentIndexed );
			}catch( Exception )
			{
				bSuccess = false;
			}finally{
				UnlockResource( resLocker );
			}
			return bSuccess;
		}

		public string	LoadTextFile( string mutexName, string filePath )
		{
			string	fileContent = string.Empty;

			// Asking again for the path that was last loaded returns null without locking or
			// reading. Loading a different path in between clears this.
			if( CurrentFileName == filePath )
			{
				return null;
			}
			Mutex	resLocker = LockResource( mutexName );
			try
			{
				using( FileStream	fileStream = File.Open( filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite ) )
				{
					Debug.Assert( null != fileStream );
					using( StreamReader fileHandle = new StreamReader( fileStream ) )
					{
						Debug.Assert( null != fileHandle );
						fileContent = fileHandle.ReadToEnd();
						fileHandle.Close();
					}
					fileStream.Close();
					// Set only after the read finishes, so a failed read can be tried again.
					CurrentFileName = filePath;
				}
			}catch( Exception e )
			{
				// The error message, mutex name and stack trace are appended to a fixed log file,
				// and the empty string is returned.
				using( FileStream	fileStream = new FileStream("C:/dxlog",FileMode.Append, FileAccess.Write, FileShare.ReadWrite ) )
				{
					Debug.Assert( null != fileStream );
					using( StreamWriter	fileHandle = new StreamWriter( fileStream) )
					{
						Debug.Assert( null != fileHandle );
						fileHandle.WriteLine(e.Message+"["+mutexName+"]:"+e.StackTrace );
						fileHandle.Close();
					}
				}
			}
			finally
			{
				UnlockResource( resLocker );
			}
				
			return fileContent;
		}

		public bool	UpdateFile( string mutexName, string filePath, string fileContent )
		{
			bool bSuccess = false;
			Mutex	resLocker = LockResource( mutexName );
			try
			{
				// Truncate needs an existing file, so a missing path throws and gives false.
				using( FileStream	fileStream = File.Open( filePath, FileMode.Truncate , FileAccess.Write, FileShare.ReadWrite ) )
				{
					Debug.Assert( null != fileStream );
					using( StreamWriter fileHandle = new StreamWriter( fileStream ) )
					{
						Debug.Assert( null != fileHandle );
						fileHandle.Write( fileContent );
						fileHandle.Close();
						bSuccess = true;

					}
					fileStream.Close();
				}
			}catch( Exception )
			{
				bSuccess = false;
			}finally{
				UnlockResource( resLocker );
			}
			return bSuccess;
		}


		/// <summary>
		/// Delete a file.
		/// </summary>
		/// <param name="mutexName"></param>
		/// <param name="filePath"></param>
		/// <returns></returns>
		public bool	DeleteFile( string mutexName, string filePath )
		{
			bool bSuccess = false;
			Mutex	resLocker = LockResource( mutexName );
			try
			{
				// A missing file gives false rather than an error.
				if( File.Exists( filePath ) )
				{
					File.Delete( filePath );
					bSuccess = true;
				}
			}catch( Exception )
			{
				bSuccess = false;
			}finally{
				UnlockResource( resLocker );
			}
			return bSuccess;
		}
		private Mutex LockResource( string mutexName )
		{
			Mutex resLocker = null;

			// An abandoned mutex is then held. Any other error opening or waiting on the mutex
			// returns null, so the file operation goes on without the lock instead of retrying
			// without end.
			while( true )
			{
				try
				{
					// The mutex is not owned at creation. WaitOne then blocks until the named
					// mutex is free.
					resLocker = new Mutex( false, mutexName );
					Debug.Assert( null != resLocker );
					resLocker.WaitOne();
				}catch( AbandonedMutexException )
				{
					// The wait still acquired the mutex.
				}catch( ApplicationException )
				{
					return null;
				}catch( Exception )
				{
					return null;
				}
				break;
			}
			return resLocker;
		}
		private void UnlockResource( Mutex mutex )
		{
			// LockResource returns null when it failed, and then there is nothing to release.
			if( null != mutex )
			{
				mutex.ReleaseMutex();
			}
		}
	}
}
