// Stand-in for the PropertyGridEx helper, an outside PropertyGrid add-on that can't be had here: a
// PropertyBag whose PropertySpecs a PropertyGrid shows as properties, with the members 012 calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace PropertyGridEx
{
    public class PropertySpec
    {
        public string Name, Category, Description;
        public Type Type;
        public object DefaultValue;
        public bool ReadOnly, Password;

        public PropertySpec(string name, Type type, string category, string description, object defaultValue)
        {
            Name = name; Type = type; Category = category; Description = description; DefaultValue = defaultValue;
        }
    }

    public class PropertySpecEventArgs : EventArgs
    {
        public PropertySpecEventArgs(PropertySpec property, object value) { Property = property; Value = value; }
        public PropertySpec Property { get; private set; }
        public object Value { get; set; }
    }

    public class PropertyBag : ICustomTypeDescriptor
    {
        public List<PropertySpec> Properties = new List<PropertySpec>();

        public event EventHandler<PropertySpecEventArgs> SetValue;

        /// <summary>
        /// Empty here, so a grid always shows the spec's DefaultValue and a value passed to
        /// SetValue is never read back, unlike a bag that raises a GetValue event.
        /// </summary>
        protected virtual void OnGetValue(PropertySpecEventArgs e) { }
        protected virtual void OnSetValue(PropertySpecEventArgs e) { if (null != SetValue) SetValue(this, e); }

        class SpecDescriptor : PropertyDescriptor
        {
            PropertyBag mBag; PropertySpec mSpec;
            public SpecDescriptor(PropertyBag bag, PropertySpec spec, Attribute[] attrs) : base(spec.Name, attrs) { mBag = bag; mSpec = spec; }
            public override Type ComponentType { get { return mBag.GetType(); } }
            public override bool IsReadOnly { get { return mSpec.ReadOnly; } }
            public override Type PropertyType { get { return mSpec.Type; } }
            public override bool CanResetValue(object component) { return false; }
            public override void ResetValue(object component) { }
            public override bool ShouldSerializeValue(object component) { return false; }
            public override object GetValue(object component)
            {
                PropertySpecEventArgs e = new PropertySpecEventArgs(mSpec, mSpec.DefaultValue);
                mBag.OnGetValue(e);
                return e.Value;
            }
            public override void SetValue(object component, object value)
            {
                mBag.OnSetValue(new PropertySpecEventArgs(mSpec, value));
            }
        }

        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            List<PropertyDescriptor> list = new List<PropertyDescriptor>();
            foreach (PropertySpec spec in Properties)
            {
                list.Add(new SpecDescriptor(this, spec, new Attribute[] { new CategoryAttribute(spec.Category), new DescriptionAttribute(spec.Description), new PasswordPropertyTextAttribute(spec.Password), new ReadOnlyAttribute(spec.ReadOnly) }));
            }
            return new PropertyDescriptorCollection(list.ToArray());
        }

        public PropertyDescriptorCollection GetProperties() { return GetProperties(null); }
        public AttributeCollection GetAttributes() { return TypeDescriptor.GetAttributes(this, true); }
        public string GetClassName() { return TypeDescriptor.GetClassName(this, true); }
        public string GetComponentName() { return TypeDescriptor.GetComponentName(this, true); }
        public TypeConverter GetConverter() { return TypeDescriptor.GetConverter(this, true); }
        public EventDescriptor GetDefaultEvent() { return null; }
        public PropertyDescriptor GetDefaultProperty() { return null; }
        public object GetEditor(Type editorBaseType) { return null; }
        public EventDescriptorCollection GetEvents(Attribute[] attributes) { return EventDescriptorCollection.Empty; }
        public EventDescriptorCollection GetEvents() { return EventDescriptorCollection.Empty; }
        public object GetPropertyOwner(PropertyDescriptor pd) { return this; }
    }
}
