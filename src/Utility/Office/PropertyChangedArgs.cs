namespace MELLETRA.Utility.Office
{
    /// <summary>
    /// Carries the name of a changed property together with its new and, optionally, old value.
    /// </summary>
    public class PropertyChangedArgs
    {
        /// <summary>
        /// 属性名称
        /// </summary>
        public string PropertyName { get; set; }
        public object NewlValue { get; set; }

        public object OldValue { get; set; }

        public PropertyChangedArgs(string propertyName, object newlValue)
        {
            this.PropertyName = propertyName;
            this.NewlValue = newlValue;

        }

        /// <summary>
        /// Delegates to the two-argument constructor and then sets the old value.
        /// </summary>
        public PropertyChangedArgs(string propertyName, object newlValue, object oldValue)
            : this(propertyName, newlValue)
        {

            this.OldValue = oldValue;

        }
    }
}
