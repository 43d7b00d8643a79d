/*
 * Wraps a FileSystemWatcher over one directory and re-raises its create, change and delete
 * notifications as FileChangeEvent events that carry only the full path of the affected file. The
 * constructor builds and starts the watcher, so events can arrive as soon as it returns. Each
 * handler builds a fresh FileChangeEventArgs and passes the watcher along as the sender.
 */
using System.IO;
using Welsavex.Autobahn.Common.Events;

namespace Welsavex.Autobahn.Common
{
	/// <summary>
	/// Monitors file system changes and raises events when changes occur
	/// </summary>
	public class FileChangesListener
	{
		public event FileChangeEvent Created;
		public event FileChangeEvent Changed;
		public event FileChangeEvent Deleted;

		public FileChangesListener(string watchedDirectory, bool includeSubdirectories, string filter)
		{
			FileSystemWatcher watcher = new FileSystemWatcher();
		
			watcher.Path = watchedDirectory;
			watcher.IncludeSubdirectories = includeSubdirectories;
			watcher.Filter = filter;
			watcher.Created += new FileSystemEventHandler(FileCreated);
			watcher.Changed += new FileSystemEventHandler(FileChanged);
			watcher.Deleted += new FileSystemEventHandler(FileDeleted);
		
			// Raising is switched on last, so nothing fires before the path, filter and all three
			// handlers are in place.
			watcher.EnableRaisingEvents = true;
		}

		private void FileCreated(object sender, FileSystemEventArgs args)
		{
			if(null != this.Created)
			{
				FileChangeEventArgs ev = new FileChangeEventArgs();
				ev.FilePath = args.FullPath;
				this.Created(sender, ev);
			}
		}

		private void FileChanged(object sender, FileSystemEventArgs args)
		{
			if(null != this.Changed)
			{
				FileChangeEventArgs ev = new FileChangeEventArgs();
				ev.FilePath = args.FullPath;
				this.Changed(sender, ev);
			}
		}

		private void FileDeleted(object sender, FileSystemEventArgs args)
		{
			if(null != this.Deleted)
			{
				FileChangeEventArgs ev = new FileChangeEventArgs();
				ev.FilePath = args.FullPath;
				this.Deleted(sender, ev);
			}
		}

	}
}
