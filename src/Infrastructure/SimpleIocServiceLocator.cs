using System;
using System.Collections.Generic;
using CommonServiceLocator;
using GalaSoft.MvvmLight.Ioc;

namespace TORDARIX.Infrastructure
{
    /// <summary>
    /// Serves ServiceLocator from a SimpleIoc container: the .NET Standard build of MVVM Light's
    /// SimpleIoc has the locator's methods but does not implement IServiceLocator.
    /// </summary>
    public class SimpleIocServiceLocator : ServiceLocatorImplBase
    {
        readonly SimpleIoc _container;

        public SimpleIocServiceLocator(SimpleIoc container)
        {
            _container = container;
        }

        protected override object DoGetInstance(Type serviceType, string key)
        {
            return _container.GetInstance(serviceType, key);
        }

        protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
        {
            return _container.GetAllInstances(serviceType);
        }
    }
}
