using System;
using System.Runtime.Serialization;

namespace zSpace.zView
{
    /// <summary>
    /// Defines a class that derives from Exception.
    /// This class specifies information about an exception in the plugin.
    /// </summary>
    [Serializable]
    public class PluginException : Exception
    {
        #region Constructors

        /// <summary>
        /// PluginException constructor.
        /// </summary>
        /// <param name="pluginError">
        /// The PluginError that indicates the underlying error that caused the exception to be thrown.
        /// </param>
        public PluginException(ZView.PluginError pluginError)
        {
            PluginError = pluginError;
        }

        /// <summary>
        /// PluginException constructor.
        /// </summary>
        /// <param name="pluginError">
        /// The PluginError that indicates the underlying error that caused the exception to be thrown.
        /// </param>
        /// <param name="message">The description for this PluginException.</param>
        public PluginException(ZView.PluginError pluginError, string message)
            : base(message)
        {
            PluginError = pluginError;
        }

        /// <summary>
        /// PluginException protected constructor.
        /// </summary>
        /// <param name="pluginError">
        /// The PluginError that indicates the underlying error that caused the exception to be thrown.
        /// </param>
        /// <param name="info">
        /// The SerializationInfo that holds the serialized object data for this PluginException.
        /// </param>
        /// <param name="context">
        /// The StreamingContext that contains contextual information about the source or destination.
        /// </param>
        protected PluginException(ZView.PluginError pluginError, SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            PluginError = pluginError;
        }

        #endregion

        #region Properties
        /// <summary>
        /// Gets the PluginError that indicates the underlying error that caused the exception to be thrown.
        /// </summary>
        public ZView.PluginError PluginError { get; private set; }

        #endregion
    }
}
