// Stand-in for the host application's dependency-injection bindings, which can't be had: the
// [Binding] attribute and one registration call that scans assemblies for it.
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;

namespace DalleRio.Application;

public enum BindingTypes
{
    Multiple,
    Transient
}

/// <summary>
/// Registers the class under the given service type; transient unless Lifetime says otherwise.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class BindingAttribute : Attribute
{
    public BindingAttribute(Type serviceType)
    {
        ServiceType = serviceType;
    }

    public Type ServiceType { get; }

    public ServiceLifetime Lifetime { get; set; } = ServiceLifetime.Transient;

    public BindingTypes BindingType { get; set; }
}

public static class BindingServiceCollectionExtensions
{
    /// <summary>
    /// Adds every [Binding] class of the assemblies under its service type. Every implementation
    /// is kept, so a service with several bindings resolves as IEnumerable of all of them.
    /// </summary>
    public static IServiceCollection AddBindings(this IServiceCollection services, params Assembly[] assemblies)
    {
        foreach (var type in assemblies.SelectMany(i => i.GetTypes()).Where(i => i.IsClass && !i.IsAbstract))
        {
            var binding = type.GetCustomAttribute<BindingAttribute>();

            if (binding is not null)
            {
                services.Add(new ServiceDescriptor(binding.ServiceType, type, binding.Lifetime));
            }
        }

        return services;
    }
}
