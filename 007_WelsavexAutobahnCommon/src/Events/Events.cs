/*
 * Declares the callback signature for file change notifications, carrying a sender and the change
 * arguments.
 */
namespace Welsavex.Autobahn.Common.Events
{
	public delegate void FileChangeEvent(object sender, FileChangeEventArgs args);
}
