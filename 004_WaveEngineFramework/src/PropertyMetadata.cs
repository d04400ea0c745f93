namespace WaveEngine.Framework
{
    /// <summary>
    /// Defines a class to metadata (default value and change callback) of the DepedencyProperties
    /// </summary>
    public class PropertyMetadata
    {
        /// <summary>
        /// Gets the default value.
        /// </summary>
        /// <value>
        /// The default value.
        /// </value>
        public object DefaultValue { get; internal set; }

        /// <summary>
        /// Gets or sets the callback.
        /// </summary>
        /// <value>
        /// The callback.
        /// </value>
        internal PropertyChangedCallback Callback { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyMetadata"/> class.
        /// </summary>
        public PropertyMetadata()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyMetadata"/> class.
        /// </summary>
        /// <param name="defaultValue">The default value.</param>
        public PropertyMetadata(object defaultValue)
        {
            this.DefaultValue = defaultValue;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyMetadata"/> class.
        /// </summary>
        /// <param name="defaultValue">The default value.</param>
        /// <param name="callback">The callback.</param>
        public PropertyMetadata(object defaultValue, PropertyChangedCallback callback)
        {
            this.DefaultValue = defaultValue;
            this.Callback = callback;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyMetadata"/> class.
        /// </summary>
        /// <param name="callback">The callback.</param>
        public PropertyMetadata(PropertyChangedCallback callback)
        {
            this.Callback = callback;
        }
    }

    /// <summary>
    /// Defines a class to metadata(inherit the default value and notifies of parent property changed) of the DepedencyProperties
    /// </summary>
    public class ParentNotificationPropertyMetadata : PropertyMetadata
    {
        /// <summary>
        /// Gets the inherit property.
        /// </summary>
        /// <value>
        /// The inherit property.
        /// </value>
        public bool ListenParentNotification { get; private set; }

        /// <summary>
        /// Gets the type of the operation.
        /// </summary>
        /// <value>
        /// The type of the operation.
        /// </value>
        public OperationType OperationType { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParentNotificationPropertyMetadata"/> class.
        /// </summary>
        /// <param name="listenParentNotification">if set to <c>true</c> [listen parent notification].</param>
        public ParentNotificationPropertyMetadata(bool listenParentNotification)
        {
            this.ListenParentNotification = listenParentNotification;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParentNotificationPropertyMetadata"/> class.
        /// </summary>
        /// <param name="listenParentNotification">if set to <c>true</c> [listen parent notification].</param>
        /// <param name="operationType">Type of the operation.</param>
        /// <param name="defaultValue">The default value.</param>
        public ParentNotificationPropertyMetadata(bool listenParentNotification, OperationType operationType, object defaultValue)
        {
            this.DefaultValue = defaultValue;
            this.ListenParentNotification = listenParentNotification;
            this.OperationType = operationType;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParentNotificationPropertyMetadata"/> class.
        /// </summary>
        /// <param name="listenParentNotification">if set to <c>true</c> [inherit property].</param>
        /// <param name="defaultValue">The default value.</param>
        /// <param name="callback">The callback.</param>
        public ParentNotificationPropertyMetadata(bool listenParentNotification, object defaultValue, PropertyChangedCallback callback)
        {
            this.DefaultValue = defaultValue;
            this.Callback = callback;
            this.ListenParentNotification = listenParentNotification;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParentNotificationPropertyMetadata"/> class.
        /// </summary>
        /// <param name="listenParentNotification">if set to <c>true</c> [listen parent notification].</param>
        /// <param name="callback">The callback.</param>
        public ParentNotificationPropertyMetadata(bool listenParentNotification, PropertyChangedCallback callback)
        {
            this.Callback = callback;
            this.ListenParentNotification = listenParentNotification;
        }
    }
}
