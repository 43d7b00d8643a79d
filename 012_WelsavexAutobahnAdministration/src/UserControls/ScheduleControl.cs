using System;
using System.Drawing;
using System.Windows.Forms;
using Welsavex.Autobahn.Common;

namespace Welsavex.Autobahn.Administration.UserControls
{
	/// <summary>
	/// Shows and edits the schedule of the job being edited and its e-mail on error.
	/// </summary>
	public class ScheduleControl : System.Windows.Forms.UserControl
	{
		private RadioButton rbAdHoc = new RadioButton();
		private RadioButton rbOncePerDay = new RadioButton();
		private RadioButton rbContinuous = new RadioButton();
		private DateTimePicker dtpAt = new DateTimePicker();
		private NumericUpDown nudEvery = new NumericUpDown();
		private ComboBox cmbUnit = new ComboBox();
		private DateTimePicker dtpFrom = new DateTimePicker();
		private DateTimePicker dtpTo = new DateTimePicker();
		private CheckBox ckbStopOnError = new CheckBox();
		private CheckBox ckbSendEmail = new CheckBox();
		private TextBox txtFrom = new TextBox();
		private TextBox txtTo = new TextBox();
		private TextBox txtTitle = new TextBox();
		private TextBox txtMessage = new TextBox();

		public ScheduleControl()
		{
			cmbUnit.DropDownStyle = ComboBoxStyle.DropDownList;
			cmbUnit.Items.AddRange(new object[] { "Hours", "Minutes", "Seconds" });
			// Every accepts 0 to Int16.MaxValue; the setter throws for a value outside that range.
			nudEvery.Maximum = Int16.MaxValue;
			txtMessage.Multiline = true;
			txtMessage.Height = 60;
			foreach (DateTimePicker dtp in new DateTimePicker[] { dtpAt, dtpFrom, dtpTo })
			{
				dtp.Format = DateTimePickerFormat.Custom;
				// All three pickers show only a time; the getters drop the date part.
				dtp.CustomFormat = "HH:mm:ss";
				dtp.ShowUpDown = true;
			}
			// Rows stack downward, each 6 pixels below the control above it.
			int y = 10;
			AddRow("", rbAdHoc, "Ad-Hoc", ref y);
			AddRow("", rbOncePerDay, "Once Per Day", ref y);
			AddRow("Run at", dtpAt, null, ref y);
			AddRow("", rbContinuous, "Continuous", ref y);
			AddRow("Every", nudEvery, null, ref y);
			AddRow("Unit", cmbUnit, null, ref y);
			AddRow("From", dtpFrom, null, ref y);
			AddRow("To", dtpTo, null, ref y);
			AddRow("", ckbStopOnError, "Stop on error", ref y);
			AddRow("", ckbSendEmail, "Send e-mail on error", ref y);
			AddRow("From e-mail", txtFrom, null, ref y);
			AddRow("To e-mail", txtTo, null, ref y);
			AddRow("E-mail title", txtTitle, null, ref y);
			AddRow("E-mail message", txtMessage, null, ref y);
			this.Name = "ScheduleControl";
		}

		private void AddRow(string label, Control control, string text, ref int y)
		{
			Controls.Add(new Label { Text = label, Location = new Point(10, y), Size = new Size(110, 20) });
			if (null != text) control.Text = text;
			control.Location = new Point(120, y);
			control.Width = 300;
			Controls.Add(control);
			// Example: a 20-pixel control at y 10 puts the next row at 36; the message box takes
			// its full 60 pixels.
			y += control.Height + 6;
		}

		public string ScheduleTypeValue
		{
			// Continuous wins over OncePerDay; with neither checked the type is AdHoc.
			get { return rbContinuous.Checked ? JobScheduleTypes.Continuous : (rbOncePerDay.Checked ? JobScheduleTypes.OncePerDay : JobScheduleTypes.AdHoc); }
			set
			{
				rbContinuous.Checked = JobScheduleTypes.Continuous.ToUpper() == value.ToUpper();
				rbOncePerDay.Checked = JobScheduleTypes.OncePerDay.ToUpper() == value.ToUpper();
				// Any unknown type falls back to AdHoc; a null value throws.
				rbAdHoc.Checked = !rbContinuous.Checked && !rbOncePerDay.Checked;
			}
		}

		public int ContinuousScheduleEvery
		{
			get { return (int)nudEvery.Value; }
			set { nudEvery.Value = value; }
		}

		public string ContinuousScheduleEveryUnit
		{
			get { return cmbUnit.Text; }
			set
			{
				// A unit that matches no item keeps the previous choice; the getter returns empty
				// when none was ever chosen.
				foreach (string unit in cmbUnit.Items)
				{
					if (unit.ToUpper() == value.ToUpper()) cmbUnit.SelectedItem = unit;
				}
			}
		}

		public string ScheduleFrom
		{
			get { return dtpFrom.Value.ToString("HH:mm:ss"); }
			// Convert.ToDateTime reads the text in the current culture; the getter always writes
			// HH:mm:ss.
			set { dtpFrom.Value = Convert.ToDateTime(value); }
		}

		public string ScheduleTo
		{
			get { return dtpTo.Value.ToString("HH:mm:ss"); }
			set { dtpTo.Value = Convert.ToDateTime(value); }
		}

		public string ScheduleAtTime
		{
			get { return dtpAt.Value.ToString("HH:mm:ss"); }
			set { dtpAt.Value = Convert.ToDateTime(value); }
		}

		public string StopOnError
		{
			// Written as True or False; the setter takes true in any casing and reads everything
			// else as false.
			get { return ckbStopOnError.Checked.ToString(); }
			set { ckbStopOnError.Checked = "TRUE" == value.ToUpper(); }
		}

		public string SendEmailOnError
		{
			get { return ckbSendEmail.Checked.ToString(); }
			set { ckbSendEmail.Checked = "TRUE" == value.ToUpper(); }
		}

		public string FromEmail
		{
			get { return txtFrom.Text; }
			set { txtFrom.Text = value; }
		}

		public string ToEmail
		{
			get { return txtTo.Text; }
			set { txtTo.Text = value; }
		}

		public string EmailTitle
		{
			get { return txtTitle.Text; }
			set { txtTitle.Text = value; }
		}

		public string EmailMessage
		{
			get { return txtMessage.Text; }
			set { txtMessage.Text = value; }
		}
	}
}
