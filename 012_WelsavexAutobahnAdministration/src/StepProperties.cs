using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using PropertyGridEx;
using Welsavex.Autobahn.Common;

namespace Welsavex.Autobahn.Administration
{
	/// <summary>
	/// Edits the attributes of one step in a property grid, through a PropertyTable.
	/// </summary>
	public class StepProperties : UserControl
	{
		private PropertyGrid mGrid = new PropertyGrid();
		private PropertyTable mTable;
		/// <summary>
		/// Never null: empty before a step type or states are set and after Reset.
		/// </summary>
		private StepPropertyState[] mStates = new StepPropertyState[0];
		private StepType mStepType;
		private bool mChanged = false;

		public StepProperties()
		{
			mGrid.Dock = DockStyle.Fill;
			mGrid.ToolbarVisible = false;
			Controls.Add(mGrid);
		}

		public bool Changed
		{
			get { return mChanged; }
			set { mChanged = value; }
		}

		public StepPropertyState[] PropertyStates
		{
			get { return mStates; }
			set
			{
				mStates = value;
				// A new table on every assignment; the grid then edits this table and the states
				// it was built from.
				mTable = new PropertyTable();
				mTable.SetValue += new EventHandler<PropertySpecEventArgs>(mTable_SetValue);
				foreach (StepPropertyState state in mStates)
				{
					// The property name is also the description and the key mTable_SetValue looks
					// up, so states sharing a name are all updated together.
					PropertySpec spec = new PropertySpec(state.PropertyName, state.ValueType, state.Category, state.PropertyName, state.DefaultValue);
					spec.ReadOnly = state.IsReadOnly;
					spec.Password = StepPropertyState.PropertyValueTypes.PasswordValue == state.PropertyValueType;
					mTable.Properties.Add(spec);
					// The grid starts at the current value, not at the default.
					mTable[state.PropertyName] = state.CurrentValue;
				}
				mGrid.SelectedObject = mTable;
			}
		}

		/// <summary>
		/// Setting it builds the default states of the step type's attributes.
		/// </summary>
		public StepType StepTypeDefinition
		{
			get { return mStepType; }
			set
			{
				mStepType = value;
				ArrayList states = new ArrayList();
				// Attributes must be an ArrayList of StepTypeAttribute; the cast throws otherwise.
				foreach (StepTypeAttribute attribute in (ArrayList)mStepType[StepType.Attributes])
				{
					StepPropertyState state = new StepPropertyState();
					state.StepTypeAttributeId = (string)attribute[StepTypeAttribute.AttributeId];
					state.PropertyName = (string)attribute[StepTypeAttribute.AttributeName];
					state.Category = (string)attribute[StepTypeAttribute.AttributeCategory];
					state.Tag = attribute;
					// Types are compared without case.
					string type = ((string)attribute[StepTypeAttribute.AttributeType]).ToUpper();
					string defaultValue = attribute[StepTypeAttribute.AttributeDefaultValue] as string;
					if (StepTypeAttribute.Option.ToUpper() == type)
					{
						state.PropertyValueType = StepPropertyState.PropertyValueTypes.OptionalValue;
						AutobahnPropertyGridColl coll = new AutobahnPropertyGridColl();
						foreach (StepTypeAttributeOption option in (ArrayList)attribute[StepTypeAttribute.AttributeOptions])
						{
							// Empty and non-string option values are left out of the list.
							if (!string.IsNullOrEmpty(option[StepTypeAttributeOption.Value] as string))
								coll.Add(option[StepTypeAttributeOption.Value]);
						}
						// The chosen value is the attribute default, else the first option, else
						// empty. Example: options A and B with no default give A.
						coll.DefaultValue = null != defaultValue ? defaultValue : (coll.Count > 0 ? (string)coll[0] : string.Empty);
						state.ValueType = typeof(AutobahnPropertyGridColl);
						// Default and current share one collection, so a later choice changes
						// both.
						state.DefaultValue = coll;
						state.CurrentValue = coll;
					}
					else
					{
						// Every type other than option and password is edited as plain text.
						if (StepTypeAttribute.Password.ToUpper() == type)
							state.PropertyValueType = StepPropertyState.PropertyValueTypes.PasswordValue;
						state.DefaultValue = null != defaultValue ? defaultValue : string.Empty;
						state.CurrentValue = state.DefaultValue;
					}
					states.Add(state);
				}
				PropertyStates = (StepPropertyState[])states.ToArray(typeof(StepPropertyState));
			}
		}

		public void Reset()
		{
			mStates = new StepPropertyState[0];
			mTable = null;
			mGrid.SelectedObject = null;
		}

		private void mTable_SetValue(object sender, PropertySpecEventArgs e)
		{
			foreach (StepPropertyState state in mStates)
			{
				if (state.PropertyName == e.Property.Name)
				{
					// An option edit arrives as text; it becomes the collection's chosen value so
					// the list of options is kept.
					if (state.CurrentValue is AutobahnPropertyGridColl && e.Value is string)
					{
						((AutobahnPropertyGridColl)state.CurrentValue).DefaultValue = (string)e.Value;
						mTable[state.PropertyName] = state.CurrentValue;
					}
					else
					{
						state.CurrentValue = e.Value;
					}
				}
			}
			// Set even when no state matches the edited name.
			mChanged = true;
		}
	}

	/// <summary>
	/// The value of one step attribute as the property grid shows and edits it.
	/// </summary>
	public class StepPropertyState
	{
		public enum PropertyValueTypes { StringValue, OptionalValue, PasswordValue }

		public string StepTypeAttributeId = string.Empty;
		public string PropertyName = string.Empty;
		public string Category = string.Empty;
		public PropertyValueTypes PropertyValueType = PropertyValueTypes.StringValue;
		public object DefaultValue = string.Empty;
		public object CurrentValue = string.Empty;
		public object Tag = null;
		public Type ValueType = typeof(string);
		public bool IsReadOnly = false;
	}

	/// <summary>
	/// The values a property offers in the grid; DefaultValue holds the one chosen.
	/// </summary>
	[TypeConverter(typeof(AutobahnPropertyGridCollConverter))]
	public class AutobahnPropertyGridColl : ArrayList
	{
		/// <summary>
		/// This is the property's shown text; empty means nothing is chosen.
		/// </summary>
		public string DefaultValue = string.Empty;

		public override string ToString()
		{
			return DefaultValue;
		}
	}

	/// <summary>
	/// Shows the collection as its chosen value, with its values as the drop-down list.
	/// </summary>
	public class AutobahnPropertyGridCollConverter : StringConverter
	{
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context) { return true; }
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) { return true; }

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			// The drop-down lists the values of the collection the property holds at that moment.
			return new StandardValuesCollection((AutobahnPropertyGridColl)context.PropertyDescriptor.GetValue(context.Instance));
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// The picked text becomes the chosen value of the same collection, not of a new one; a
			// value that is not a string throws.
			AutobahnPropertyGridColl coll = (AutobahnPropertyGridColl)context.PropertyDescriptor.GetValue(context.Instance);
			coll.DefaultValue = (string)value;
			return coll;
		}
	}
}
