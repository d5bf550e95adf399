// Stand-in for MvvmCross (IoC container): Mvx.IoCProvider with singleton/type registration, constructor
// injection, and the CreatableTypes().EndingWith().AsInterfaces().RegisterAsLazySingleton() chain.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using MvvmCross.IoC;

namespace MvvmCross
{
    /// <summary>Static entry point to the app-wide container.</summary>
    public static class Mvx
    {
        private static IMvxIoCProvider _ioCProvider;
        private static readonly object _lock = new object();

        /// <summary>The container; created on first use. A host or test may replace it.</summary>
        public static IMvxIoCProvider IoCProvider
        {
            get { lock (_lock) return _ioCProvider ??= new MvxIoCContainer(); }
            set { lock (_lock) _ioCProvider = value; }
        }
    }
}

namespace MvvmCross.IoC
{
    public interface IMvxIoCProvider
    {
        T Resolve<T>();
        object Resolve(Type type);
        bool CanResolve<T>();
        bool CanResolve(Type type);
        void RegisterSingleton<T>(T instance);
        /// <summary>Lazy: the factory runs once, on the first resolve.</summary>
        void RegisterSingleton<T>(Func<T> factory);
        /// <summary>Registers <paramref name="type"/> to a lazily created shared instance.</summary>
        void RegisterSingleton(Type type, Func<object> factory);
        /// <summary>Every resolve constructs a new <typeparamref name="TTo"/>.</summary>
        void RegisterType<TFrom, TTo>() where TTo : TFrom;
        void ConstructAndRegisterSingleton<TInterface, TType>() where TType : TInterface;
        void LazyConstructAndRegisterSingleton<TInterface, TType>() where TType : TInterface;
        T IoCConstruct<T>();
        object IoCConstruct(Type type);
    }

    /// <summary>A dictionary of type → factory, guarded by a lock.</summary>
    public class MvxIoCContainer : IMvxIoCProvider
    {
        private readonly Dictionary<Type, Func<object>> _factories = new Dictionary<Type, Func<object>>();
        private readonly object _lock = new object();

        public T Resolve<T>() => (T)Resolve(typeof(T));

        public object Resolve(Type type)
        {
            Func<object> factory;
            lock (_lock)
                if (!_factories.TryGetValue(type, out factory))
                    throw new InvalidOperationException($"IoC: nothing is registered for {type.FullName}.");
            return factory();
        }

        public bool CanResolve<T>() => CanResolve(typeof(T));

        public bool CanResolve(Type type)
        {
            lock (_lock) return _factories.ContainsKey(type);
        }

        public void RegisterSingleton<T>(T instance) => Register(typeof(T), () => instance);

        public void RegisterSingleton<T>(Func<T> factory) => RegisterSingleton(typeof(T), () => factory());

        public void RegisterSingleton(Type type, Func<object> factory)
        {
            var lazy = new Lazy<object>(factory);
            Register(type, () => lazy.Value);
        }

        public void RegisterType<TFrom, TTo>() where TTo : TFrom => Register(typeof(TFrom), () => IoCConstruct(typeof(TTo)));

        public void ConstructAndRegisterSingleton<TInterface, TType>() where TType : TInterface
        {
            var instance = IoCConstruct(typeof(TType));
            Register(typeof(TInterface), () => instance);
        }

        public void LazyConstructAndRegisterSingleton<TInterface, TType>() where TType : TInterface =>
            RegisterSingleton(typeof(TInterface), () => IoCConstruct(typeof(TType)));

        public T IoCConstruct<T>() => (T)IoCConstruct(typeof(T));

        /// <summary>
        /// Calls the public constructor with the most parameters; each parameter is resolved from the container,
        /// else takes its default value, else (a concrete class) is constructed the same way.
        /// </summary>
        public object IoCConstruct(Type type)
        {
            var ctor = type.IsAbstract || type.IsInterface ? null
                : type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
            if (ctor == null)
                throw new InvalidOperationException($"IoC: {type.FullName} has no public constructor to call.");
            var args = ctor.GetParameters().Select(p => ResolveParameter(type, p)).ToArray();
            try
            {
                return ctor.Invoke(args);
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }

        private object ResolveParameter(Type owner, ParameterInfo p)
        {
            var t = p.ParameterType;
            if (CanResolve(t))
                return Resolve(t);
            if (p.HasDefaultValue)
                return p.DefaultValue;
            if (t.IsClass && !t.IsAbstract && t != typeof(string) && t.GetConstructors().Length > 0)
                return IoCConstruct(t);
            throw new InvalidOperationException($"IoC: cannot resolve parameter '{p.Name}' ({t.FullName}) of {owner.FullName}; nothing is registered for it.");
        }

        private void Register(Type type, Func<object> factory)
        {
            lock (_lock) _factories[type] = factory;
        }
    }

    /// <summary>A creatable type and the interfaces it is registered under.</summary>
    public sealed record MvxTypeInterfaces(Type ImplementationType, Type[] ServiceTypes);

    public static class MvxTypeExtensions
    {
        public static IEnumerable<Type> EndingWith(this IEnumerable<Type> types, string suffix) =>
            types.Where(t => t.Name.EndsWith(suffix, StringComparison.Ordinal));

        public static IEnumerable<MvxTypeInterfaces> AsInterfaces(this IEnumerable<Type> types) =>
            types.Select(t => new MvxTypeInterfaces(t, t.GetInterfaces()));

        /// <summary>Each type is constructed once, on the first resolve of any of its interfaces, and shared by all of them.</summary>
        public static void RegisterAsLazySingleton(this IEnumerable<MvxTypeInterfaces> pairs)
        {
            foreach (var pair in pairs.ToList())
            {
                var shared = new Lazy<object>(() => Mvx.IoCProvider.IoCConstruct(pair.ImplementationType));
                foreach (var service in pair.ServiceTypes)
                    Mvx.IoCProvider.RegisterSingleton(service, () => shared.Value);
            }
        }
    }
}
