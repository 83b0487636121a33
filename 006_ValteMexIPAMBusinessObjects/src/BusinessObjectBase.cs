using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace ValteMex.IPAM.BusinessObjects
{
    /// <summary>
    /// Base for objects that record the first original value of each changed property and raise
    /// change notifications.
    /// </summary>
    [DataContract]
    public abstract class BusinessObjectBase : INotifyPropertyChanging, INotifyPropertyChanged
    {
        private bool _trackChanges;

        /// <summary>
        /// Gets or sets whether or not changes made to properties in this instance should be tracked.
        /// </summary>
        [DataMember]
        public bool TrackChanges
        {
            get { return _trackChanges; }
            set { _trackChanges = value; }
        }

        /// <summary>
        /// Gets whether any properties on this instance have changed since object creation or last call to AcceptChanges.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                // Both dictionaries are created lazily, so null simply means nothing has changed.
                bool builtinProps = (PropertyChanges != null && PropertyChanges.Count > 0);
                bool customProps = (CustomPropertyChanges != null && CustomPropertyChanges.Count > 0);
                return (builtinProps || customProps);
            }
        }

        /// <summary>
        /// Marked as DataMember so that dirty state and original values survive serialization.
        /// </summary>
        [DataMember]
        protected Dictionary<string, object> PropertyChanges { get; set; }

        [DataMember]
        protected Dictionary<string, object> CustomPropertyChanges { get; set; }

        /// <summary>
        /// Change tracking is on by default.
        /// </summary>
        public BusinessObjectBase()
            : this(true)
        {
        }

        public BusinessObjectBase(bool trackChanges)
        {
            TrackChanges = trackChanges;
        }

        /// <summary>
        /// Reset the change tracking on this business object instance, effectivily calling this method indicates 
        /// the object instance is now "clean".
        /// </summary>
        public void AcceptChanges()
        {
            // Clears the dictionaries rather than nulling them, so the object becomes clean.
            if (PropertyChanges != null)
            {
                PropertyChanges.Clear();
            }

            if (CustomPropertyChanges != null)
            {
                CustomPropertyChanges.Clear();
            }
        }
        
        /// <summary>
        /// Gets the original value of a property, prior to changes being made.
        /// </summary>
        /// <typeparam name="TObject">The type of the object</typeparam>
        /// <typeparam name="TProperty">The type of the property</typeparam>
        /// <param name="property">A lambda expression indicating the property name to check.</param>
        /// <returns>The original value of the property, or default (null) if the value of the property has not changed.</returns>
        public TProperty GetOriginalPropertyValue<TObject, TProperty>(Expression<Func<TObject, object>> property)
        {
            if (property == null) throw new ArgumentNullException("property");

            if (PropertyChanges == null)
                return default(TProperty);

            string name = ValteMex.IPAM.Common.LambdaHelper.GetPropertyName(property);
            object originalVal;
            if (PropertyChanges.TryGetValue(name, out originalVal))
            {
                // Throws InvalidCastException if TProperty does not match the stored type. An
                // original value of null looks the same as "not changed".
                return (TProperty)originalVal;
            }

            return default(TProperty);
        }
        
        /// <summary>
        /// Determine whether or not a specific property has changed.
        /// </summary>
        /// <typeparam name="TObject">The type of the object</typeparam>
        /// <param name="property">A lambda expression indicating the property name to check.</param>
        /// <returns>true if the property has changed, otherwise false to indicate the value is unchanged.</returns>
        public bool IsPropertyDirty<TObject>(Expression<Func<TObject, object>> property)
        {
            if (property == null) throw new ArgumentNullException("property");

            if (PropertyChanges == null)
                return false;

            string name = ValteMex.IPAM.Common.LambdaHelper.GetPropertyName(property);
            return PropertyChanges.ContainsKey(name);
        }

        public bool IsStringPropertyDifferent<TObject>(Expression<Func<TObject, object>> property, string currentValue)
        {
            bool propertyIsDifferentThanCurrentValue = false;

            if (property == null) throw new ArgumentNullException("property");

            if (PropertyChanges == null)
                return false;

            string name = ValteMex.IPAM.Common.LambdaHelper.GetPropertyName(property);

            if (PropertyChanges.ContainsKey(name))
            {
                object originalVal;
                // Null and empty strings count as equal, so original null with current "" is not
                // different. The original value must be a string or the cast throws.
                if (PropertyChanges.TryGetValue(name, out originalVal) && (!((string.IsNullOrEmpty((string)originalVal) && string.IsNullOrEmpty(currentValue)) || string.Equals((string)originalVal, currentValue))))
                {
                    propertyIsDifferentThanCurrentValue = true;
                }
            }

            return propertyIsDifferentThanCurrentValue;
        }

        /// <summary>
        /// For setters that assign the field themselves. PropertyChanging is not raised here, only
        /// PropertyChanged.
        /// </summary>
        protected void HandlePropertyValueChange<TObject>(Expression<Func<TObject, object>> property, object orgValue)
        {
            var propertyName = ValteMex.IPAM.Common.LambdaHelper.GetPropertyName(property);

            if (TrackChanges)
            {
                AddChangeRecord(propertyName, orgValue);
            }
            OnPropertyChanged(propertyName);
        }

        protected void ChangePropertyValue<TObject, TProperty>(ref TProperty field, Expression<Func<TObject, object>> property, TProperty value)
        {
            // We don't want to change and raise the event if we're setting a property to what it already is
            if (field == null && value == null)
                return;

            // A null field going to a non-null value counts as a change. Otherwise the field's own
            // Equals decides.
            if (field == null || !field.Equals(value))
            {
                var propertyName = ValteMex.IPAM.Common.LambdaHelper.GetPropertyName(property);

                // Changing is raised before the assignment and Changed after it, so handlers see
                // the old value and then the new one.
                OnPropertyChanging(propertyName);
                var originalValue = field;
                field = value;
                if (TrackChanges)
                {
                    AddChangeRecord(propertyName, originalValue);
                }
                OnPropertyChanged(propertyName);
            }
        }

        private void AddChangeRecord(string propertyName, object originalValue)
        {
            if (PropertyChanges == null)
                PropertyChanges = new Dictionary<string, object>();

            // Only the first original value is kept. A to B to C records A, and setting the value
            // back to A still leaves the property dirty.
            if (!PropertyChanges.ContainsKey(propertyName))
            {
                PropertyChanges[propertyName] = originalValue;
            }
        }

        /// <summary>
        /// Custom properties are tracked only while TrackChanges is on, and they raise no change
        /// events.
        /// </summary>
        protected void CustomPropertyChanged(string customPropertyName, string originalValue)
        {
            if (TrackChanges)
            {
                if (CustomPropertyChanges == null)
                    CustomPropertyChanges = new Dictionary<string, object>();

                if (!CustomPropertyChanges.ContainsKey(customPropertyName))
                {
                    CustomPropertyChanges[customPropertyName] = originalValue;
                }
            }
        }

        public List<string> GetChangesProperties()
        {
            var changes = new List<string>();
            if (PropertyChanges != null)
            {
                changes.AddRange(PropertyChanges.Keys);
            }
            return changes;
        }

        public List<string> GetChangesCustomProperties()
        {
            var changes = new List<string>();
            if (CustomPropertyChanges != null)
            {
                changes.AddRange(CustomPropertyChanges.Keys);
            }
            return changes;
        }

        public int TotalChangeCount
        {
            // The total of built-in and custom changed properties; each name counts once.
            get { return GetChangesProperties().Count + GetChangesCustomProperties().Count; }
        }

        #region INotifyPropertyChanged and INotifyPropertyChanging

        public event PropertyChangedEventHandler PropertyChanged;

        public event PropertyChangingEventHandler PropertyChanging;

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        private void OnPropertyChanging(string propertyName)
        {
            if (PropertyChanging != null)
                PropertyChanging(this, new PropertyChangingEventArgs(propertyName));
        }

        #endregion


    }
}
