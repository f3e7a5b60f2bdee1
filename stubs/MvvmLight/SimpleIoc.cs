// Stand-in for MVVM Light's GalaSoft.MvvmLight.Ioc.SimpleIoc (not served by NuGet here):
// registered types, each made once on its first request, served through CommonServiceLocator.
using System;
using System.Collections.Generic;
using CommonServiceLocator;

namespace GalaSoft.MvvmLight.Ioc
{
    public class SimpleIoc : ServiceLocatorImplBase
    {
        public static SimpleIoc Default { get; } = new SimpleIoc();

        private readonly Dictionary<Type, object> _instances = new Dictionary<Type, object>();

        public void Register<TClass>() where TClass : class
        {
            if (!_instances.ContainsKey(typeof(TClass)))
            {
                _instances.Add(typeof(TClass), null);
            }
        }

        // An unregistered type throws here; ServiceLocatorImplBase reports it as an ActivationException.
        protected override object DoGetInstance(Type serviceType, string key)
        {
            return _instances[serviceType] ?? (_instances[serviceType] = Activator.CreateInstance(serviceType));
        }

        protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
        {
            return _instances.ContainsKey(serviceType) ? new[] { DoGetInstance(serviceType, null) } : new object[0];
        }
    }
}
