/*
 * Carries a property change as its name and new value, plus an optional old value.
 */
namespace MELLETRA.Utility.Office
{
    public class PropertyChangedArgs
    {
        /// <summary>
        /// 属性名称
        /// </summary>
        public string PropertyName { get; set; }
        public object NewValue { get; set; }

        /// <summary>
        /// Stays null when the two-argument constructor is used.
        /// </summary>
        public object OldValue { get; set; }

        public PropertyChangedArgs(string propertyName, object newValue)
        {
            this.PropertyName = propertyName;
            this.NewValue = newValue;

        }

        /// <summary>
        /// Chains to the two-argument constructor for the name and new value, then sets the old
        /// value.
        /// </summary>
        public PropertyChangedArgs(string propertyName, object newValue, object oldValue)
            : this(propertyName, newValue)
        {

            this.OldValue = oldValue;

        }
    }
}
