// Stand-in for Prism (Prism.Core, Prism.Wpf, Prism.Unity), which is not served here: the members
// that the program calls, over the real Unity container.
namespace Prism {
    using System;

    public interface IActiveAware {
        bool IsActive { get; set; }
        event EventHandler IsActiveChanged;
    }
}

namespace Prism.Events {
    using System;
    using System.Collections.Generic;

    public interface IEventAggregator {
        TEvent GetEvent<TEvent>() where TEvent : new();
    }

    public class EventAggregator : IEventAggregator {
        private readonly Dictionary<Type, object> _events = new Dictionary<Type, object>();

        public TEvent GetEvent<TEvent>() where TEvent : new() {
            // There is no lock here, unlike Prism's EventAggregator, which guards its event table.
            // Call it from one thread.
            if(!_events.TryGetValue(typeof(TEvent), out var pubSubEvent))
                _events[typeof(TEvent)] = pubSubEvent = new TEvent();
            return (TEvent)pubSubEvent;
        }
    }

    public class PubSubEvent<TPayload> {
        private readonly List<Action<TPayload>> _subscribers = new List<Action<TPayload>>();

        /// <summary>
        /// Subscribers are held strongly and can never be removed, unlike Prism, which by default
        /// keeps only a weak reference.
        /// </summary>
        public void Subscribe(Action<TPayload> action) => _subscribers.Add(action);

        public void Publish(TPayload payload) => _subscribers.ForEach(s => s(payload));
    }
}

namespace Prism.Ioc {
    using System;

    public interface IContainerProvider {
        object Resolve(Type type);
        T Resolve<T>();
    }

    public interface IContainerRegistry {
        void Register<TFrom, TTo>() where TTo : TFrom;
        void RegisterSingleton<TFrom, TTo>() where TTo : TFrom;
        void RegisterInstance<T>(T instance);
        void Register(Type type, Func<object> factory);
        void Register<T>(Func<object> factory);
        void RegisterSingleton<T>(Func<object> factory);
    }

    public interface IContainerExtension : IContainerProvider, IContainerRegistry {
    }
}

namespace Prism.Modularity {
    using System;
    using System.Collections.Generic;
    using Prism.Ioc;

    public interface IModule {
        void RegisterTypes(IContainerRegistry containerRegistry);
        void OnInitialized(IContainerProvider containerProvider);
    }

    public interface IModuleCatalog {
        IEnumerable<Type> Modules { get; }
        void AddModule(Type moduleType);
    }

    public class ModuleCatalog : IModuleCatalog {
        private readonly List<Type> _modules = new List<Type>();

        public IEnumerable<Type> Modules => _modules;

        public void AddModule(Type moduleType) => _modules.Add(moduleType);
    }
}

namespace Prism.Regions {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;

    public class Region {
        private readonly List<object> _views = new List<object>();
        private readonly List<object> _activeViews = new List<object>();

        public string Name { get; set; }
        public IEnumerable<object> Views => _views.ToList();
        public IEnumerable<object> ActiveViews => _activeViews.ToList();

        public void Add(object view) => _views.Add(view);

        public void Activate(object view) {
            foreach(var active in ActiveViews.Where(v => v != view))
                Deactivate(active);
            if(!_activeViews.Contains(view))
                _activeViews.Add(view);
            if(view is IActiveAware activeAware)
                activeAware.IsActive = true;
        }

        public void Remove(object view) {
            Deactivate(view);
            _views.Remove(view);
        }

        private void Deactivate(object view) {
            if(_activeViews.Remove(view) && view is IActiveAware activeAware)
                activeAware.IsActive = false;
        }
    }

    public class RegionCollection : IEnumerable<Region> {
        private readonly List<Region> _regions = new List<Region>();

        public Region this[string regionName] =>
            _regions.FirstOrDefault(r => r.Name == regionName) ?? throw new KeyNotFoundException($"Region '{regionName}' nie istnieje.");

        public Region GetOrAdd(string regionName) {
            if(!_regions.Any(r => r.Name == regionName))
                _regions.Add(new Region { Name = regionName });
            return this[regionName];
        }

        public IEnumerator<Region> GetEnumerator() => _regions.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class RegionManager {
        public static readonly DependencyProperty RegionNameProperty =
            DependencyProperty.RegisterAttached("RegionName", typeof(string), typeof(RegionManager));

        public RegionCollection Regions { get; } = new RegionCollection();

        public void AddToRegion(string regionName, object view) => Regions[regionName].Add(view);

        /// <summary>Activates the view of the region whose type has the given name.</summary>
        public void RequestNavigate(string regionName, string viewName) {
            var region = Regions[regionName];
            var view = region.Views.FirstOrDefault(v => v.GetType().Name == viewName);
            // A view not yet in the region is skipped silently. Prism instead creates the
            // navigation target through the container.
            if(view != null)
                region.Activate(view);
        }

        /// <summary>The region is made when it does not exist yet, so the view waits there for it.</summary>
        public void RegisterViewWithRegion(string regionName, Func<object> getContentDelegate) =>
            Regions.GetOrAdd(regionName).Add(getContentDelegate());
    }
}

namespace Prism.Unity {
    using System;
    using System.Windows;
    using Prism.Events;
    using Prism.Ioc;
    using Prism.Modularity;
    using global::Unity;
    using global::Unity.Lifetime;

    public class UnityContainerExtension : IContainerExtension {
        public UnityContainerExtension(IUnityContainer container) {
            Instance = container;
        }

        public IUnityContainer Instance { get; }

        public object Resolve(Type type) => Instance.Resolve(type);
        public T Resolve<T>() => Instance.Resolve<T>();
        public void Register<TFrom, TTo>() where TTo : TFrom => Instance.RegisterType<TFrom, TTo>();
        public void RegisterSingleton<TFrom, TTo>() where TTo : TFrom => Instance.RegisterSingleton<TFrom, TTo>();
        public void RegisterInstance<T>(T instance) => Instance.RegisterInstance(instance);
        public void Register(Type type, Func<object> factory) => Instance.RegisterFactory(type, c => factory());
        public void Register<T>(Func<object> factory) => Register(typeof(T), factory);
        public void RegisterSingleton<T>(Func<object> factory) =>
            Instance.RegisterFactory(typeof(T), c => factory(), new ContainerControlledLifetimeManager());
    }

    public static class PrismIocExtensions {
        public static IUnityContainer GetContainer(this IContainerRegistry containerRegistry) =>
            ((UnityContainerExtension)containerRegistry).Instance;
    }

    public abstract class PrismBootstrapper {
        public IContainerProvider Container { get; private set; }

        protected abstract DependencyObject CreateShell();

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected virtual IModuleCatalog CreateModuleCatalog() => new ModuleCatalog();

        public void Run() {
            var container = new UnityContainerExtension(new UnityContainer());
            Container = container;
            container.RegisterInstance<IContainerExtension>(container);
            container.RegisterInstance<IContainerProvider>(container);
            container.RegisterInstance<IEventAggregator>(new EventAggregator());
            var moduleCatalog = CreateModuleCatalog();
            container.RegisterInstance(moduleCatalog);
            RegisterTypes(container);

            var shell = CreateShell() as Window;
            if(shell != null)
                System.Windows.Application.Current.MainWindow = shell;
            foreach(var moduleType in moduleCatalog.Modules) {
                var module = (IModule)container.Resolve(moduleType);
                module.RegisterTypes(container);
                module.OnInitialized(container);
            }
            shell?.Show();
        }
    }
}
