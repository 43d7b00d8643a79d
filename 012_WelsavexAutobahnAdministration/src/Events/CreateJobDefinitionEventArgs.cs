/*
 * Declares the delegate signatures that carry administration UI events between controls, such as
 * job and step selection, scheduling, folder selection and user menu requests. It also declares an
 * event args class for creating a job definition.
 */
using System;

namespace Welsavex.Autobahn.Administration.Events
{

	public delegate void jobDoubleEvent(object sender, jobDoubleEventArgs args);
	public delegate void RunJobEvent(object sender, RunJobEventArgs args);
	public delegate void ReturnToJobManagerEvent(object sender, ReturnToJobManagerEventArgs args);
	public delegate void CreateJobDefinitionEvent(object sender, CreateJobDefinitionEventArgs args);
	public delegate void EditJobScheduleEvent(object sender, JobScheduleEventArgs args);
	public delegate void EditJobDefinitionEvent(object sender, EventArgs args);
	public delegate void JobScheduleEvent(object sender, JobScheduleEventArgs args);
	public delegate void StepDeletedEvent(object sender, StepDeletedEventArgs args);
	public delegate void JobSelectedEvent(object sender, JobSelectedEventArgs args);
	public delegate void SelectFolderEvent(object sender, SelectPathEventArgs args);

	public delegate void UserRequestEvent(object sender, UserRequestEventArgs args);
	public delegate void StepSelectedEvent(object sender, StepSelectedEventArgs args);
	/// <summary>
	/// Unlike the other delegates, this one passes only the log text, with no sender or args
	/// object.
	/// </summary>
	public delegate void JobLogChanged(string logText);

	/// <summary>
	/// Carries no fields, so a handler learns only that the event was raised.
	/// </summary>
	public class CreateJobDefinitionEventArgs : System.EventArgs
	{
		public CreateJobDefinitionEventArgs()
		{
		}
	}
}
