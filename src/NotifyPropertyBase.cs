/*
 * Base for bindable view models that raises PropertyChanged from either a property name or a
 * lambda naming the property. It reuses one PropertyChangedEventArgs per name through a static
 * cache shared by all instances. Each constructor call replaces that cache with an empty
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Threading;

namespace ISFSUtilities
{
    public class NotifyPropertyBase : INotifyPropertyChanged
    {
        private static Dictionary<string, PropertyChangedEventArgs> eventArgCache;

        public NotifyPropertyBase()
        {
            eventArgCache = new Dictionary<string, PropertyChangedEventArgs>();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                var uiDispatcher = Dispatcher.CurrentDispatcher;
                // CheckAccess decides between raising the event directly and queuing this same
                // method through BeginInvoke to run later.
                if (uiDispatcher.CheckAccess())
                    PropertyChanged(this, GetPropertyChangedEventArgs(propertyName));
                else
                    uiDispatcher.BeginInvoke(new Action<string>(RaisePropertyChanged), propertyName);
            }
        }

        /// <summary>
        /// The name is taken from the lambda body, so () =&gt; FilePath yields "FilePath". A body
        /// that is not a member access, such as a method call, raises nothing.
        /// </summary>
        protected virtual void RaisePropertyChanged<TValue>(Expression<System.Func<TValue>> propertySelector)
        {
            var body = propertySelector.Body as MemberExpression;
            if (body != null)
                RaisePropertyChanged(body.Member.Name);
        }

        private static PropertyChangedEventArgs GetPropertyChangedEventArgs(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName))
                throw new ArgumentException("propertyName cannot be null or empty.");

            PropertyChangedEventArgs propArgs;

            // Locks on the type object because the cache is static and shared across instances.
            lock (typeof(NotifyPropertyBase))
            {
                if (!eventArgCache.ContainsKey(propertyName))
                    eventArgCache.Add(propertyName, new PropertyChangedEventArgs(propertyName));

                propArgs = eventArgCache[propertyName];
            }

            return propArgs;
        }
    }
}
